using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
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
		// Statics outside the game's assembly, as a new start of the program has them: Steam not running, the
		// boards on the local platform.
		Steamworks.Shutdown();
		Scenes.platform = LEADERBOARD_PLATFORM.LOCAL;
		Google.analytics = null;
	}

	public void Dispose()
	{
		Steamworks.Shutdown();
		Scenes.platform = LEADERBOARD_PLATFORM.LOCAL;
	}

	static PlayerProfile Profile { get { return ProfileManager.GetCurrentProfile(); } }

	static LeaderboardSettings Boards { get { return Settings<LeaderboardSettings>.Instance; } }

	/// <summary>
	/// The Steam platform with a client running beside the game, signed in as ROSE.
	/// </summary>
	static Steam RunSteam()
	{
		Scenes.platform = LEADERBOARD_PLATFORM.STEAM;
		Steamworks.runningClient = new Steam(new SteamID(1), "ROSE");
		return Steamworks.runningClient;
	}

	/// <summary>
	/// A new start of the program on the data folder, with the Steam client (or none) running beside it.
	/// </summary>
	static void Restart(string data, Steam steam)
	{
		NewProcess();
		Steamworks.Shutdown();
		Steamworks.runningClient = steam;
		Google.analytics = null;
		Directory.CreateDirectory(data);
		Engine.Reset(data);
		Scenes.Register();
		StartAtMenu();
	}

	static void Trigger(string menu, string action)
	{
		Settings<MenuSettings>.Instance.Trigger(Scenes.Pair(menu, action));
		Run(1.5f);
	}

	/// <summary>
	/// Plays a game from the title (past the tutorial): hits pills of the player's colour (a combo that a miss
	/// ends), scores the points and ends it; runs until the game-over dialog has submitted the result, which it does
	/// by itself on Steam, and leaves it for the title.
	/// </summary>
	static ScoreData PlayToGameOver(int hits, int points)
	{
		Trigger("Title", "Play");
		if (Game.tutorial.gameObject.activeInHierarchy)
		{
			Engine.PressKey(KeyCode.Space);
		}
		Assert.True(RunUntil(() => Game.CheckIfGameRunning(), 5f));
		Run(0.5f);
		for (int i = 0; i < hits; i++)
		{
			Game.ReportSameColorEnemyHit(Game.player.colorId, High, High);
		}
		Game.ReportMiss(High);
		Game.scoreManager.ReportPointGain(points);
		Game.StopGameImmediately();
		Assert.True(RunUntil(() => Object.FindObjectOfType<GameOverModalContent>() != null && PlayerPrefs.GetInt("ScoreLogged") == 1, 20f));
		Run(0.5f);
		Trigger("Game Over", "Exit");
		Assert.True(RunUntil(() => Game.CheckIfAttractMode(), 20f));
		return Profile.GetMostRecentScoreData();
	}

	static bool BoardsLoaded()
	{
		ILeaderboard friends = Boards.scoreFriendLeaderboard;
		return friends != null && !friends.loading && friends.scores != null;
	}

	/// <summary>
	/// A Steam board's rows as "rank name score combo".
	/// </summary>
	static string[] Rows(ILeaderboard board)
	{
		List<string> rows = new List<string>();
		for (int i = 0; i < board.scores.Length; i++)
		{
			IScore s = board.scores[i];
			rows.Add(s.rank + " " + s.userID + " " + s.formattedValue + " " + ((SteamLeaderboard)board).combos[i]);
		}
		return rows.ToArray();
	}

	/// <summary>
	/// The scoreboard dialog's rows as "place name score combo".
	/// </summary>
	static string[] Rows(ScoreboardModalContent page)
	{
		List<string> rows = new List<string>();
		foreach (ScrollableListItem item in page.scoreList.list)
		{
			LeaderboardScrollableListItem row = (LeaderboardScrollableListItem)item;
			rows.Add(row.rankText.text + " " + row.name.text + " " + row.hiscore.text + " " + row.hicombo.text);
		}
		return rows.ToArray();
	}

	static string Xml(PlayerProfile profile)
	{
		StringWriter text = new StringWriter();
		new XmlSerializer(typeof(PlayerProfile)).Serialize(text, profile);
		return text.ToString();
	}

	static string Prefs()
	{
		return File.ReadAllText(Path.Combine(Engine.dataPath, "PlayerPrefs.txt"));
	}

	static Achievement ComboAchievement
	{
		get { return Settings<AchievementSettings>.Instance.GetAchievementByGuid("achievement-combo"); }
	}

	// ---- Jobs ----

	/// <summary>
	/// Job: the Steam boards (the example's --steam). At the start the global board (its entries with their combos)
	/// and the friends board are downloaded, the user, not on them yet, at rank 101; the game-over dialog uploads the
	/// result with its combo by itself, and the scoreboard dialog shows it under the user's persona name on the
	/// friends board, then on the global one.
	/// </summary>
	[Fact]
	public void SteamBoardsLoadTakeTheGameOverScoreAndShowInTheScoreboardDialog()
	{
		Scenes.StartSteam();
		StartAtMenu();
		Assert.True(RunUntil(BoardsLoaded, 1f));
		Assert.Equal("SteamHighScore", Boards.scoreLeaderboard.id);
		Assert.Equal(new[] { "1 IVY 900,000 40", "2 OAK 600,000 30", "3 ELM 300,000 20" }, Rows(Boards.scoreLeaderboard));
		Assert.Equal(new[] { "1 IVY 900,000 40", "2 OAK 600,000 30" }, Rows(Boards.scoreFriendLeaderboard));
		Assert.Equal(101, Boards.scoreLeaderboard.localUserScore.rank);
		Assert.Equal("ROSE", Boards.scoreLeaderboard.localUserScore.userID);

		ScoreData run = PlayToGameOver(12, 950000);
		Assert.Equal(HighScoreType.High, GameOverModalContent.lastHighScoreType);
		Assert.Equal(12, run.highCombo);
		string score = run.finalScore.ToString("n0");
		Assert.Equal(new[] { "1 ROSE " + score + " 12", "2 IVY 900,000 40", "3 OAK 600,000 30", "4 ELM 300,000 20" }, Rows(Boards.scoreLeaderboard));
		Assert.Equal(new[] { "1 ROSE " + score + " 12", "2 IVY 900,000 40", "3 OAK 600,000 30" }, Rows(Boards.scoreFriendLeaderboard));
		Assert.Equal(1, Boards.scoreLeaderboard.localUserScore.rank);

		Trigger("Title", "Menu");
		Trigger("Main", "Scoreboards");
		Trigger("Scoreboard Select", "Normal");
		ScoreboardModalContent page = Object.FindObjectOfType<ScoreboardModalContent>();
		Assert.True(RunUntil(() => !page.loadingDisplay.activeSelf, 5f));
		Assert.Equal("Friends", page.switchButton.subheader.text);
		Assert.Equal(new[] { "1ST PLACE ROSE " + score + " 12", "2ND PLACE IVY 900,000 40", "3RD PLACE OAK 600,000 30" }, Rows(page));
		Assert.False(page.friendsDisplay.activeSelf);

		page.switchButton.OnCursorDown(Vector3.zero);
		Assert.True(RunUntil(() => page.scoreList.list.Count == 4, 2f));
		Assert.Equal("High Scores", page.switchButton.subheader.text);
		Assert.Equal("4TH PLACE ELM 300,000 20", Rows(page)[3]);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the Steam scoreboard dialog switched to the global board while the friends board it opened on is still
	/// downloading: the list holds only the global board's own rows.
	/// </summary>
	[Fact]
	public void SwitchingWhileTheFriendsBoardLoadsListsOnlyTheGlobalBoard()
	{
		Scenes.StartSteam();
		StartAtMenu();
		Assert.True(RunUntil(BoardsLoaded, 1f));
		Trigger("Title", "Menu");
		Trigger("Main", "Scoreboards");
		Settings<MenuSettings>.Instance.Trigger(Scenes.Pair("Scoreboard Select", "Normal"));
		ScoreboardModalContent page = null;
		Assert.True(RunUntil(() => (page = Object.FindObjectOfType<ScoreboardModalContent>()) != null && Boards.scoreFriendLeaderboard.loading, 5f));
		page.switchButton.OnCursorDown(Vector3.zero);
		Run(1f);
		Assert.Equal("High Scores", page.switchButton.subheader.text);
		Assert.Equal(new[] { "1ST PLACE IVY 900,000 40", "2ND PLACE OAK 600,000 30", "3RD PLACE ELM 300,000 20" }, Rows(page));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: Steam stats and achievements. At the start the stats are requested, and asked for again while Steam fails
	/// to give them; after each game the profile pushes its counters, and an achievement earned in play is set on
	/// Steam.
	/// </summary>
	[Fact]
	public void StatsAreRequestedPushedAfterEachGameAndAchievementsSetOnSteam()
	{
		Steam steam = RunSteam();
		steam.Stats.failStatsRequests = true;
		StartAtMenu();
		Run(0.5f);
		Assert.False(steam.Stats.statsReceived);
		steam.Stats.failStatsRequests = false;
		Assert.True(RunUntil(() => steam.Stats.statsReceived, 0.5f));
		Assert.Empty(steam.Stats.achievements);
		Assert.Empty(steam.Stats.statValues);

		PlayToGameOver(12, 1000);
		Assert.True(Profile.GetAchievementInfo(ComboAchievement).progress >= 1);
		Assert.Equal(new[] { "ACH_COMBO" }, steam.Stats.achievements);
		Assert.Equal(12, steam.Stats.statValues["pillskilled"]);
		Assert.Equal(1, steam.Stats.statValues["lifetimegames"]);

		PlayToGameOver(5, 1000);
		Assert.Equal(17, steam.Stats.statValues["pillskilled"]);
		Assert.Equal(Profile.totalPillsKilled, steam.Stats.statValues["pillskilled"]);
		Assert.Equal(2, steam.Stats.statValues["lifetimegames"]);
		Assert.Equal(Profile.lifetimeBalance, steam.Stats.statValues["mgearned"]);
		Assert.Equal(new[] { "ACH_COMBO" }, steam.Stats.achievements);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the profile in Steam Cloud. The first start on Steam makes the profile with the free products and keeps it
	/// as the cloud file profile0.dat (the profile's XML, in the data folder's SteamCloud), not in the prefs, which hold
	/// only the profile list (saved at the quit); the next start, with a new Steam client, loads it back whole from the
	/// cloud and sets its earned achievements on Steam again; a new install (no prefs) picks it up from the cloud.
	/// </summary>
	[Fact]
	public void ProfileIsKeptInSteamCloudAndLoadedBackOnTheNextStarts()
	{
		Steam steam = RunSteam();
		StartAtMenu();
		PlayerProfile first = Profile;
		Assert.Equal("0", first.id);
		Assert.Equal(Settings<ProductSettings>.Instance.GetFreeProducts().Length, first.inventory.Count);
		PlayToGameOver(12, 1000);
		first.AddToBalance(5000);
		first.Save();
		string saved = Xml(first);
		PlayerProfile cloud = (PlayerProfile)new XmlSerializer(typeof(PlayerProfile)).Deserialize(new MemoryStream(File.ReadAllBytes(Path.Combine(Engine.dataPath, "SteamCloud", "profile0.dat"))));
		Assert.Equal(saved, Xml(cloud));
		Trigger("Main", "Quit");
		Assert.True(Engine.quitRequested);
		Assert.Empty(Engine.errors);
		Assert.Contains("PLAYER_PROFILE_COUNT\t1\n", Prefs());
		Assert.DoesNotContain("PP_0_", Prefs());

		// A new start has a new Steam client, which knows no achievement until the load sets it again.
		steam = new Steam(new SteamID(1), "ROSE");
		Restart(Engine.dataPath, steam);
		Assert.NotSame(first, Profile);
		Assert.Single(ProfileManager.profiles);
		Assert.Equal(saved, Xml(Profile));
		Assert.Equal(new[] { "ACH_COMBO" }, steam.Stats.achievements);
		Assert.Empty(Engine.errors);

		File.Delete(Path.Combine(Engine.dataPath, "PlayerPrefs.txt"));
		Restart(Engine.dataPath, new Steam(new SteamID(1), "ROSE"));
		Assert.Equal(saved, Xml(Profile));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// A cloud profile that cannot be read (a damaged profile0.dat) is passed over: the next start on Steam makes a new
	/// profile with the free products and keeps it in the cloud, leaving the damaged file as it is.
	/// </summary>
	[Fact]
	public void ADamagedCloudProfileIsPassedOverForANewOne()
	{
		RunSteam();
		StartAtMenu();
		Trigger("Main", "Quit");
		string damaged = Path.Combine(Engine.dataPath, "SteamCloud", "profile0.dat");
		File.WriteAllText(damaged, "<?xml version=\"1.0\" encoding=\"utf-8\"?><PlayerProfile id=\"0\" balance=\"900\"><inventory><inventoryitem");

		Restart(Engine.dataPath, new Steam(new SteamID(1), "ROSE"));
		Assert.Single(ProfileManager.profiles);
		Assert.Equal("1", Profile.id);
		Assert.Equal(Settings<ProductSettings>.Instance.GetFreeProducts().Length, Profile.inventory.Count);
		Profile.AddToBalance(100);
		Assert.True(File.Exists(Path.Combine(Engine.dataPath, "SteamCloud", "profile1.dat")));
		Assert.EndsWith("<inventoryitem", File.ReadAllText(damaged));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// A cloud profile kept by a build whose products had more upgrades (Music at level 5 of the 3 here) loads with the
	/// product at its top level: the settings dialog offers every track.
	/// </summary>
	[Fact]
	public void ACloudProductBeyondItsUpgradesLoadsAtTheTopLevel()
	{
		RunSteam();
		StartAtMenu();
		Profile.AddToBalance(500);
		Assert.True(Profile.PurchaseProduct(Settings<ProductSettings>.Instance.GetProductByName("Music")));
		Trigger("Main", "Quit");
		string file = Path.Combine(Engine.dataPath, "SteamCloud", "profile0.dat");
		string xml = File.ReadAllText(file);
		Assert.Contains("guid=\"product-music\" enabled=\"true\" upgradelevel=\"0\"", xml);
		File.WriteAllText(file, xml.Replace("guid=\"product-music\" enabled=\"true\" upgradelevel=\"0\"", "guid=\"product-music\" enabled=\"true\" upgradelevel=\"5\""));

		Restart(Engine.dataPath, new Steam(new SteamID(1), "ROSE"));
		Trigger("Main", "Settings");
		Assert.True(GameObject.Find("Track4").GetComponent<RadioButton>().isAvailable);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: a Steam build without Steam. Nothing connects; a game runs to its game-over dialog and an achievement
	/// earned in play is kept; the profile is kept in the prefs and loaded from them on the next start, also when
	/// Steam then runs but the account does not allow the cloud.
	/// </summary>
	[Fact]
	public void WithoutSteamTheProfileIsKeptInThePrefs()
	{
		Scenes.platform = LEADERBOARD_PLATFORM.STEAM;
		StartAtMenu();
		Assert.Null(Steamworks.SteamInterface);
		ScoreData run = PlayToGameOver(12, 1000);
		Assert.Equal(HighScoreType.None, GameOverModalContent.lastHighScoreType);
		Assert.True(Profile.GetAchievementInfo(ComboAchievement).progress >= 1);
		Assert.Contains("PP_0_ScoreCount\t1\n", Prefs());
		Assert.Empty(Engine.errors);

		Steam steam = new Steam(new SteamID(1), "ROSE");
		steam.Cloud.enabledForAccount = false;
		Restart(Engine.dataPath, steam);
		Assert.NotNull(Steamworks.SteamInterface);
		Assert.Single(ProfileManager.profiles);
		Assert.Equal(run.finalScore, Profile.GetMostRecentScoreData().finalScore);
		Assert.True(Profile.GetAchievementInfo(ComboAchievement).progress >= 1);
		Profile.AddToBalance(100);
		Assert.Contains("PP_0_Balance\t100\n", Prefs());
		Assert.False(Directory.Exists(Path.Combine(Engine.dataPath, "SteamCloud")));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Board rules on Steam: a result is judged against the global board's top (High), then the friends' (Friends),
	/// then the user's own entry (PersonalBest), else None; uploads keep the best score; the friends board lists the
	/// user and friends with their global ranks; a challenge's result goes to its mode's board.
	/// </summary>
	[Fact]
	public void SteamResultsAreJudgedKeptAtBestAndGoToTheModeBoard()
	{
		Steam steam = RunSteam();
		steam.Friends.AddUser(new SteamID(2), "IVY", true);
		steam.Friends.AddUser(new SteamID(3), "ELM", false);
		steam.Stats.SetLeaderboardScore("HighScore", new SteamID(3), 5000000, 50);
		steam.Stats.SetLeaderboardScore("HighScore", new SteamID(2), 3000000, 40);
		steam.Stats.SetLeaderboardScore("HighScore", new SteamID(1), 1000, 1);
		StartAtMenu();
		Assert.True(RunUntil(BoardsLoaded, 1f));
		Assert.Equal("3 ROSE 1,000 1", Rows(Boards.scoreLeaderboard)[2]);
		Assert.Equal(3, Boards.scoreLeaderboard.localUserScore.rank);

		ScoreData best = PlayToGameOver(0, 2000000);
		Assert.Equal(HighScoreType.PersonalBest, GameOverModalContent.lastHighScoreType);
		string[] kept = { "1 ELM 5,000,000 50", "2 IVY 3,000,000 40", "3 ROSE " + best.finalScore.ToString("n0") + " 0" };
		Assert.Equal(kept, Rows(Boards.scoreLeaderboard));

		PlayToGameOver(0, 1000000);
		Assert.Equal(HighScoreType.None, GameOverModalContent.lastHighScoreType);
		Assert.Equal(kept, Rows(Boards.scoreLeaderboard));

		ScoreData friends = PlayToGameOver(0, 4000000);
		Assert.Equal(HighScoreType.Friends, GameOverModalContent.lastHighScoreType);
		Assert.Equal("2 ROSE " + friends.finalScore.ToString("n0") + " 0", Rows(Boards.scoreLeaderboard)[1]);
		Assert.Equal(new[] { "2 ROSE " + friends.finalScore.ToString("n0") + " 0", "3 IVY 3,000,000 40" }, Rows(Boards.scoreFriendLeaderboard));

		// The Flood challenge, chosen in its dialog; its fast pills soon take the lives.
		foreach (LevelValues level in Settings<ProgressionSettings>.Instance.levelTables[0].challengeLevels)
		{
			level.pillSpeed = 4000f;
		}
		Trigger("Title", "Menu");
		Trigger("Main", "Challenges");
		Trigger("Challenges", "Flood");
		Assert.True(RunUntil(() => Game.CheckIfChallengeMode(), 5f));
		Game.scoreManager.ReportPointGain(70000);
		Assert.True(RunUntil(() => Object.FindObjectOfType<ChallengeOverModalContent>() != null && PlayerPrefs.GetInt("ScoreLogged") == 1, 40f));
		Run(0.5f);
		Assert.Equal(HighScoreType.High, ChallengeOverModalContent.lastHighScoreType);
		Assert.Equal("SteamFloodHighScore", Boards.scoreLeaderboard.id);
		ulong challenge = Profile.GetMostRecentChallengeScoreData().finalScore;
		Assert.True(challenge >= 70000);
		Assert.Equal(new[] { "1 ROSE " + challenge.ToString("n0") + " 0" }, Rows(Boards.scoreLeaderboard));
		Assert.Empty(Engine.errors);
	}
}
