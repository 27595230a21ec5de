using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using Object = UnityEngine.Object;
using Range = UnityEngine.SocialPlatforms.Range;

public class BoardTests : GameTest
{
	static void Trigger(string menu, string action)
	{
		Settings<MenuSettings>.Instance.Trigger(Scenes.Pair(menu, action));
		Run(1.5f);
	}

	/// <summary>
	/// Plays a game from the title, scores the points and ends it; runs until the game-over dialog is up.
	/// </summary>
	static GameOverModalContent PlayToGameOver(int points)
	{
		ProfileManager.GetCurrentProfile().showTutorial = false;
		Trigger("Title", "Play");
		Run(1f);
		Game.scoreManager.ReportPointGain(points);
		Game.StopGameImmediately();
		Assert.True(RunUntil(() => Object.FindObjectOfType<GameOverModalContent>() != null, 20f));
		return Object.FindObjectOfType<GameOverModalContent>();
	}

	/// <summary>
	/// Opens the scoreboard dialog of a mode from the title menu and runs until its rows are in.
	/// </summary>
	static ScoreboardModalContent OpenBoard(string mode)
	{
		Trigger("Title", "Menu");
		Trigger("Main", "Scoreboards");
		Trigger("Scoreboard Select", mode);
		ScoreboardModalContent page = Object.FindObjectOfType<ScoreboardModalContent>();
		Assert.NotNull(page);
		Assert.True(RunUntil(() => !page.loadingDisplay.activeSelf, 5f));
		return page;
	}

	static LeaderboardScrollableListItem Row(ScoreboardModalContent page, int index)
	{
		return (LeaderboardScrollableListItem)page.scoreList.list[index];
	}

	/// <summary>
	/// Reports a result to a board the way the game-over dialog does.
	/// </summary>
	static void Report(SCOREBOARD_TYPE board, long value, string name, DateTime date)
	{
		string id = Settings<LeaderboardSettings>.Instance.GetBoardId(board);
		new LocalScore(value, id, name, string.Format("{0:n0}", value), date).ReportScore(null);
	}

	static long[] Values(ILeaderboard board)
	{
		List<long> values = new List<long>();
		foreach (IScore s in board.scores) values.Add(s.value);
		return values.ToArray();
	}

	/// <summary>
	/// Job: a result reaches the boards and the scoreboard dialog. A high score at game over asks for a name; the
	/// submitted row shows on the local board at its place with the new-score mark, and the recent board lists it
	/// first with how long ago it was played.
	/// </summary>
	[Fact]
	public void SubmittedScoreShowsInTheScoreboardDialog()
	{
		StartAtMenu();
		GameOverModalContent over = PlayToGameOver(5000000);
		Assert.True(RunUntil(() => over.submitScoreSection.activeSelf, 20f));
		Assert.Equal(HighScoreType.High, GameOverModalContent.lastHighScoreType);
		Engine.SetInputString("ACE");
		Run(0.2f);
		Trigger("Game Over", "Submit");
		Trigger("Game Over", "Exit");
		Assert.True(RunUntil(() => Game.CheckIfAttractMode(), 20f));

		ScoreboardModalContent page = OpenBoard("Normal");
		Assert.Equal("Normal", page.boardName.text);
		Assert.Equal("High Scores", page.switchButton.subheader.text);
		Assert.Equal(21, page.scoreList.list.Count);
		LeaderboardScrollableListItem row = Row(page, 17);
		Assert.Equal("18TH PLACE", row.rankText.text);
		Assert.Equal("ACE", row.name.text);
		Assert.Equal("5,000,000", row.hiscore.text);
		Assert.NotEqual("?", row.hicombo.text);
		Assert.True(row.newObject.activeSelf);
		Assert.False(Row(page, 16).newObject.activeSelf);
		Assert.Equal("1ST PLACE", Row(page, 0).rankText.text);
		Assert.False(page.friendsDisplay.activeSelf);

		page.switchButton.OnCursorDown(Vector3.zero);
		Run(0.5f);
		Assert.Equal("Recent", page.switchButton.subheader.text);
		Assert.Equal("High Scores", page.switchButton.switchTo.text);
		Assert.Single(page.scoreList.list);
		Assert.Matches("^([0-9]+ SECONDS|ONE SECOND|A MINUTE) AGO$", Row(page, 0).name.text);
		Assert.Equal("5,000,000", Row(page, 0).hiscore.text);
		Assert.False(Row(page, 0).newObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the boards are files in the data folder. Scores submitted in one run are on the boards of the next
	/// start, at their places.
	/// </summary>
	[Fact]
	public void BoardsAreReadBackOnTheNextStart()
	{
		StartAtMenu();
		OpenBoard("Normal");
		DateTime played = DateTime.Now.AddMinutes(-3);
		Report(SCOREBOARD_TYPE.LOCAL, 12000000, "ACE", played);
		Report(SCOREBOARD_TYPE.LOCAL_COMBO, 300, "ACE", played);
		Report(SCOREBOARD_TYPE.RECENT, 12000000, "GameOverModal(Clone)", played);
		Report(SCOREBOARD_TYPE.RECENT_COMBO, 300, "GameOverModal(Clone)", played);

		string data = Application.dataPath;
		NewProcess();
		Engine.Reset(data);
		Scenes.Register();
		StartAtMenu();

		ScoreboardModalContent page = OpenBoard("Normal");
		Assert.Equal(21, page.scoreList.list.Count);
		LeaderboardScrollableListItem row = Row(page, 11);
		Assert.Equal("ACE", row.name.text);
		Assert.Equal("12,000,000", row.hiscore.text);
		Assert.Equal("300", row.hicombo.text);
		Assert.True(row.newObject.activeSelf);

		page.switchButton.OnCursorDown(Vector3.zero);
		Run(0.5f);
		Assert.Single(page.scoreList.list);
		Assert.Equal("3 MINUTES AGO", Row(page, 0).name.text);
		Assert.Equal("300", Row(page, 0).hicombo.text);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the game-over dialog's submit posts the game to the scores server. The name typed and submitted arrives
	/// there with the game's figures, and the id the server answers is kept in the prefs.
	/// </summary>
	[Fact]
	public void SubmittedScoreIsPostedToTheScoresServerAndItsIdKept()
	{
		using (ScoreServer server = new ScoreServer())
		{
			Scenes.scoresUrl = server.Url;
			StartAtMenu();
			GameOverModalContent over = PlayToGameOver(5000000);
			Assert.True(RunUntil(() => over.submitScoreSection.activeSelf, 20f));
			Engine.SetInputString("ACE");
			Run(0.2f);
			Trigger("Game Over", "Submit");
			Dictionary<string, string> posted = Assert.Single(server.Scores);
			Assert.Equal("ACE", posted["name"]);
			Assert.Equal("5000000", posted["score"]);
			Assert.Equal("1", posted["type_id"]);
			Assert.Equal(1, PlayerPrefs.GetInt("LocalHighScoreID0"));
			Assert.Empty(Engine.errors);
		}
	}

	/// <summary>
	/// Job: a post the server turns down, or a server that cannot be reached, is reported as an error and keeps no
	/// id; the game goes on.
	/// </summary>
	[Fact]
	public void RefusedOrUnreachablePostIsReportedAndKeepsNoId()
	{
		StartAtMenu();
		Run(0.5f);
		using (ScoreServer server = new ScoreServer())
		{
			Game.scoreManager.scoresUrl = server.Url;
			Game.scoreManager.ReportScoreAs("");
			Assert.Empty(server.Scores);
		}
		Assert.Contains("Error: SUBMISSION ERROR: a name is required", Engine.log);
		Assert.False(PlayerPrefs.HasKey("LocalHighScoreID0"));

		Game.scoreManager.ReportScoreAs("ACE");
		Assert.StartsWith("Error: COULD NOT CONNECT TO INTERNET", Engine.log[Engine.log.Count - 1]);
		Assert.False(PlayerPrefs.HasKey("LocalHighScoreID0"));
		Run(0.5f);
		Assert.True(Game.CheckIfAttractMode());
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Board rules: the local boards start with 20 seeded rows high to low; a result is High only above the 20th;
	/// a new score goes in above the first one it equals or beats and the rows below move down; the recent boards
	/// list newest first; each mode picked in the select dialog has its own boards (empty at first, so any result is
	/// High); the clear-scoreboard button only saves the prefs, as its code says.
	/// </summary>
	[Fact]
	public void BoardsSeedRankAndJudgeByMode()
	{
		StartAtMenu();
		ScoreboardModalContent page = OpenBoard("Flood");
		LeaderboardSettings boards = Settings<LeaderboardSettings>.Instance;
		Assert.Equal("Flood", page.boardName.text);
		Assert.Empty(page.scoreList.list);
		Assert.Equal("Floodscore", boards.scoreLeaderboard.id);
		Assert.Equal(HighScoreType.High, boards.GetHighScoreType(1));
		Report(SCOREBOARD_TYPE.LOCAL, 700, "FLOOD", DateTime.Now);
		Assert.True(File.Exists(Path.Combine(Application.dataPath, "Floodscore.xml")));
		Trigger("Scoreboard", "Back");
		Trigger("Scoreboard Select", "Normal");
		Assert.DoesNotContain(700L, Values(boards.scoreLeaderboard));
		string prefs = Path.Combine(Application.dataPath, "PlayerPrefs.txt");
		File.Delete(prefs);
		GameObject.Find("ClearScoreboard").SendMessage("OnCursorDown");
		Assert.True(File.Exists(prefs));
		Assert.Equal(20, boards.scoreLeaderboard.scores.Length);

		foreach (ILeaderboard board in new ILeaderboard[] { boards.scoreLeaderboard, boards.comboLeaderboard })
		{
			long[] values = Values(board);
			Assert.Equal(20, values.Length);
			long[] sorted = (long[])values.Clone();
			Array.Sort(sorted, (a, b) => b.CompareTo(a));
			Assert.Equal(sorted, values);
			Assert.Equal(DateTime.MinValue, board.scores[19].date);
		}
		long twentieth = boards.scoreLeaderboard.scores[19].value;
		Assert.Equal(HighScoreType.None, boards.GetHighScoreType((ulong)twentieth));
		Assert.Equal(HighScoreType.High, boards.GetHighScoreType((ulong)twentieth + 1));

		long tenth = boards.scoreLeaderboard.scores[9].value;
		Report(SCOREBOARD_TYPE.LOCAL, tenth, "TIE", DateTime.Now);
		Assert.Equal("TIE", boards.scoreLeaderboard.scores[9].userID);
		Assert.Equal(tenth, boards.scoreLeaderboard.scores[10].value);
		for (int i = 0; i < 21; i++) Assert.Equal(i, boards.scoreLeaderboard.scores[i].rank);
		long fifthCombo = boards.comboLeaderboard.scores[4].value;
		Report(SCOREBOARD_TYPE.LOCAL_COMBO, fifthCombo + 1, "TIE", DateTime.Now);
		Assert.Equal(4, boards.comboLeaderboard.scores[4].rank);
		Assert.Equal(fifthCombo + 1, boards.comboLeaderboard.scores[4].value);
		Assert.True(boards.comboLeaderboard.scores[3].value > fifthCombo + 1);

		Report(SCOREBOARD_TYPE.RECENT, 10, "FIRST", DateTime.Now);
		Report(SCOREBOARD_TYPE.RECENT, 5, "SECOND", DateTime.Now);
		Assert.Equal(new long[] { 5, 10 }, Values(boards.scoreTimeLeaderboard));
		Assert.Equal(1, boards.scoreTimeLeaderboard.scores[1].rank);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the title screen shows the signed-in player's name, and after a game their place on the platform's
	/// high-score board.
	/// </summary>
	[Fact]
	public void TitleShowsTheSignedInNameAndBoardRank()
	{
		SignedInPlatform platform = new SignedInPlatform("@ace");
		platform.Add("HighScore", "rival", 90000000);
		platform.Add("HighScore", "@ace", 60000000);
		platform.Add("HighScore", "other", 1000);
		Social.Active = platform;
		StartAtMenu();
		Run(0.5f);
		Assert.Equal("@ace", GameObject.Find("PlayerHandle").GetComponent<TextMesh>().text);
		LeaderboardRankingLoader rank = Object.FindObjectOfType<LeaderboardRankingLoader>();
		Assert.Equal("XXXX", rank.scoreText.text);

		PlayToGameOver(2000000);
		Assert.Equal(2000000, platform.Reported["Amateur_HighScore"]);
		Assert.Equal("0002", rank.scoreText.text);
	}

	/// <summary>
	/// Job: the platform boards' ready event, on a platform whose boards load later (as an online one does): after a
	/// game each board is announced once, when the last one has loaded.
	/// </summary>
	[Fact]
	public void BoardsLoadedLaterAreEachAnnouncedOnceWhenAllHaveLoaded()
	{
		SignedInPlatform platform = new SignedInPlatform("@ace");
		platform.pending = new List<Action>();
		Social.Active = platform;
		StartAtMenu();
		List<string> ready = new List<string>();
		Game.scoreManager.LeaderboardReady += board => ready.Add(board.id);
		PlayToGameOver(2000000);
		platform.pending[0]();
		platform.pending[1]();
		Assert.Equal(4, platform.pending.Count);
		platform.pending[2]();
		Assert.Empty(ready);
		platform.pending[3]();
		Assert.Equal(new[] { "HighScore", "LongestCombo" }, ready);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// A platform whose user is signed in: reports are recorded, and each board answers the scores given to it,
	/// ranked from 1.
	/// </summary>
	sealed class SignedInPlatform : ISocialPlatform, ILocalUser
	{
		readonly Dictionary<string, List<Score>> boards = new Dictionary<string, List<Score>>();
		public readonly Dictionary<string, long> Reported = new Dictionary<string, long>();
		/// <summary>
		/// When set, reports and board loads are answered later: they wait here until the test answers them.
		/// </summary>
		public List<Action> pending;

		public SignedInPlatform(string name) { userName = name; }

		public void Add(string board, string user, long value)
		{
			if (!boards.ContainsKey(board)) boards[board] = new List<Score>();
			boards[board].Add(new Score { leaderboardID = board, userID = user, value = value, rank = boards[board].Count + 1 });
		}

		public ILocalUser localUser { get { return this; } }
		public string userName { get; private set; }
		public string id { get { return userName; } }
		public bool authenticated { get { return true; } }
		public void Authenticate(Action<bool> callback) { callback(true); }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Reported[board] = score;
			Answer(callback);
		}

		/// <summary>
		/// Answers a report or a board load at once, or later when answers are held.
		/// </summary>
		void Answer(Action<bool> callback)
		{
			if (pending != null) pending.Add(() => callback(true));
			else callback(true);
		}

		public void LoadScores(string board, Action<IScore[]> callback)
		{
			callback(boards.ContainsKey(board) ? boards[board].ToArray() : new IScore[0]);
		}

		public ILeaderboard CreateLeaderboard() { return new Board(this); }

		sealed class Score : IScore
		{
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public DateTime date { get { return DateTime.Now; } }
			public string formattedValue { get { return value.ToString(); } }
			public string userID { get; set; }
			public int rank { get; set; }
			public void ReportScore(Action<bool> callback) { callback(true); }
		}

		sealed class Board : ILeaderboard
		{
			readonly SignedInPlatform platform;
			public Board(SignedInPlatform platform) { this.platform = platform; }
			public bool loading { get { return false; } }
			public string id { get; set; }
			public UserScope userScope { get; set; }
			public Range range { get; set; }
			public TimeScope timeScope { get; set; }
			public IScore localUserScore { get { return new Score(); } }
			public uint maxRange { get { return 0; } }
			public IScore[] scores { get { return new IScore[0]; } }
			public string title { get { return id; } }
			public void SetUserFilter(string[] userIDs) { }
			public void LoadScores(Action<bool> callback) { platform.Answer(callback); }
		}
	}

	/// <summary>
	/// Dialog rules: how long ago a recent score was played reads in coarse steps.
	/// </summary>
	[Fact]
	public void RecentScoresSayHowLongAgoInCoarseSteps()
	{
		ScoreboardModalContent page = new GameObject("Board").AddComponent<ScoreboardModalContent>();
		DateTime now = DateTime.Now;
		Assert.Equal("A MINUTE AGO", page.FuzzyDate(now.AddSeconds(-90)));
		Assert.Equal("20 MINUTES AGO", page.FuzzyDate(now.AddMinutes(-20)));
		Assert.Equal("AN HOUR AGO", page.FuzzyDate(now.AddMinutes(-70)));
		Assert.Equal("5 HOURS AGO", page.FuzzyDate(now.AddHours(-5)));
		Assert.Equal("YESTERDAY", page.FuzzyDate(now.AddHours(-30)));
		Assert.Equal("3 DAYS AGO", page.FuzzyDate(now.AddDays(-3)));
		Assert.Equal("ONE MONTH AGO", page.FuzzyDate(now.AddDays(-45)));
		Assert.Equal("2 MONTHS AGO", page.FuzzyDate(now.AddDays(-75)));
		Assert.Equal("ONE YEAR AGO", page.FuzzyDate(now.AddDays(-400)));
		Assert.Equal("3 YEARS AGO", page.FuzzyDate(now.AddDays(-1100)));
		Assert.Equal("3 YEARS AGO", page.FuzzyDate(now.ToUniversalTime().AddDays(-1100)));
	}
}
