using System;
using System.Collections.Generic;
using ManagedSteam;
using ManagedSteam.SteamTypes;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using Object = UnityEngine.Object;

public class SteamTests : GameTest, IDisposable
{
	static readonly Vector3 High = new Vector3(0f, 20f, 0f);

	public SteamTests()
	{
		// Statics outside the game's assembly, as a new start of the program has them.
		Steamworks.Shutdown();
		Scenes.platform = LEADERBOARD_PLATFORM.LOCAL;
		Google.analytics = null;
	}

	public void Dispose()
	{
		Steamworks.Shutdown();
		Scenes.platform = LEADERBOARD_PLATFORM.LOCAL;
	}

	static void Trigger(string menu, string action)
	{
		Settings<MenuSettings>.Instance.Trigger(Scenes.Pair(menu, action));
		Run(1.5f);
	}

	/// <summary>
	/// Plays a game from the title: hits pills of the player's colour for a combo, scores the points and ends it;
	/// runs until the game-over dialog has submitted the score (Steam has no name form).
	/// </summary>
	static ScoreData PlayToGameOver(int hits, int points)
	{
		Trigger("Title", "Play");
		Engine.PressKey(KeyCode.Space);
		Assert.True(RunUntil(() => Game.CheckIfGameRunning(), 5f));
		Run(1f);
		for (int i = 0; i < hits; i++)
		{
			Game.ReportSameColorEnemyHit(Game.player.colorId, High, High);
		}
		Game.ReportMiss(High);
		Game.scoreManager.ReportPointGain(points);
		Game.StopGameImmediately();
		Assert.True(RunUntil(() => Object.FindObjectOfType<GameOverModalContent>() != null && PlayerPrefs.GetInt("ScoreLogged") == 1, 20f));
		Run(0.5f);
		return ProfileManager.GetCurrentProfile().GetMostRecentScoreData();
	}

	static string[] Rows(ILeaderboard board)
	{
		List<string> rows = new List<string>();
		SteamLeaderboard steam = (SteamLeaderboard)board;
		for (int i = 0; i < board.scores.Length; i++)
		{
			IScore s = board.scores[i];
			rows.Add(s.rank + " " + s.userID + " " + s.formattedValue + " " + steam.combos[i]);
		}
		return rows.ToArray();
	}

	[Fact]
	public void Probe2()
	{
		Scenes.platform = LEADERBOARD_PLATFORM.STEAM;
		StartAtMenu();
		Run(1f);
		foreach (string e in Engine.errors) Console.WriteLine("ERR0 " + e);
		ScoreData run = PlayToGameOver(12, 950000);
		Console.WriteLine("run " + run.finalScore + " combo " + run.highCombo + " type " + GameOverModalContent.lastHighScoreType);
		foreach (string e in Engine.errors) Console.WriteLine("ERR " + e);
		Console.WriteLine(System.IO.File.ReadAllText(System.IO.Path.Combine(Engine.dataPath, "PlayerPrefs.txt")));
	}

	[Fact]
	public void Probe3()
	{
		Scenes.StartSteam();
		Steam steam = Steamworks.runningClient;
		StartAtMenu();
		Run(1f);
		Object.FindObjectOfType<IntakeMenuController>().StartChallenge(LevelType.Flood);
		Assert.True(RunUntil(() => Game.CheckIfGameRunning(), 5f));
		Run(1f);
		Game.scoreManager.ReportPointGain(5000);
		Game.StopGameImmediately();
		Assert.True(RunUntil(() => Object.FindObjectOfType<ChallengeOverModalContent>() != null && PlayerPrefs.GetInt("ScoreLogged") == 1, 20f));
		Run(1f);
		LeaderboardSettings boards = Settings<LeaderboardSettings>.Instance;
		Console.WriteLine(boards.scoreLeaderboard.id + " " + ChallengeOverModalContent.lastHighScoreType);
		Console.WriteLine(string.Join("\n", Rows(boards.scoreLeaderboard)));
		Console.WriteLine(string.Join("\n", Rows(boards.scoreFriendLeaderboard)));
		foreach (string e in Engine.errors) Console.WriteLine("ERR " + e);
	}

	[Fact]
	public void Probe()
	{
		Scenes.StartSteam();
		Steam steam = Steamworks.runningClient;
		StartAtMenu();
		LeaderboardSettings boards = Settings<LeaderboardSettings>.Instance;
		Assert.True(RunUntil(() => boards.scoreFriendLeaderboard != null && !boards.scoreFriendLeaderboard.loading && boards.scoreFriendLeaderboard.scores != null, 3f));
		Console.WriteLine(string.Join("\n", Rows(boards.scoreLeaderboard)));
		Console.WriteLine(string.Join("\n", Rows(boards.scoreFriendLeaderboard)));
		Console.WriteLine(boards.scoreLeaderboard.localUserScore.rank + " " + boards.scoreLeaderboard.localUserScore.value);
		Console.WriteLine("statsReceived " + steam.Stats.statsReceived + " files " + string.Join(",", steam.Cloud.files.Keys) + " profile " + ProfileManager.GetCurrentProfile().id + " inv " + ProfileManager.GetCurrentProfile().inventory.Count);
		ScoreData run = PlayToGameOver(12, 950000);
		Console.WriteLine("run " + run.finalScore + " combo " + run.highCombo + " type " + GameOverModalContent.lastHighScoreType);
		Run(1f);
		Console.WriteLine(string.Join("\n", Rows(boards.scoreLeaderboard)));
		Console.WriteLine(string.Join("\n", Rows(boards.scoreFriendLeaderboard)));
		foreach (var kv in steam.Stats.statValues) Console.WriteLine(kv.Key + "=" + kv.Value);
		Console.WriteLine("ach " + string.Join(",", steam.Stats.achievements));
		Console.WriteLine("files " + string.Join(",", steam.Cloud.files.Keys) + " " + PlayerPrefs.GetInt("PLAYER_PROFILE_COUNT"));
		foreach (string e in Engine.errors) Console.WriteLine("ERR " + e);
		string data = Engine.dataPath;
		NewProcess();
		Engine.Reset(data);
		Scenes.Register();
		Google.analytics = null;
		steam.Stats.achievements.Clear();
		StartAtMenu();
		PlayerProfile p = ProfileManager.GetCurrentProfile();
		Console.WriteLine("second: " + p.id + " inv " + p.inventory.Count + " scores " + p.scores.Count + " ach " + p.achievements.Count + " steam ach " + string.Join(",", steam.Stats.achievements) + " count " + ProfileManager.profiles.Count);
		foreach (string e in Engine.errors) Console.WriteLine("ERR " + e);
	}
}
