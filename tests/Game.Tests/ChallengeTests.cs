using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ChallengeTests : GameTest
{
	readonly ScriptedUser user = new ScriptedUser();

	static readonly Vector3 High = new Vector3(0f, 20f, 0f);

	/// <summary>
	/// Moves the menu cursor onto the button and clicks it.
	/// </summary>
	void Click(string button)
	{
		Assert.True(RunUntil(() => user.Click(button), 10f), "no button " + button);
		Engine.Step(Program.FrameTime);
	}

	/// <summary>
	/// Opens the challenges dialog from the title through the main menu.
	/// </summary>
	ChallengeModalContent OpenChallenges()
	{
		Click("MenuButton");
		Run(1.5f);
		Click("ChallengesButton");
		ChallengeModalContent page = null;
		Assert.True(RunUntil(() => (page = Object.FindObjectOfType<ChallengeModalContent>()) != null, 5f));
		Run(1f);
		return page;
	}

	/// <summary>
	/// Goes back from the challenges dialog to the main menu and opens it again.
	/// </summary>
	ChallengeModalContent ReopenChallenges()
	{
		Click("BackButton");
		Run(1.5f);
		Click("ChallengesButton");
		ChallengeModalContent page = null;
		Assert.True(RunUntil(() => (page = Object.FindObjectOfType<ChallengeModalContent>()) != null, 5f));
		Run(1f);
		return page;
	}

	static ChallengeModeInfo Mode(ChallengeModalContent page, LevelType type)
	{
		return Array.Find(page.challengeModes, m => m.type == type);
	}

	static bool Clickable(ChallengeModeInfo mode)
	{
		return mode.menuButton.collider.enabled && mode.menuButton.text.collider.enabled;
	}

	/// <summary>
	/// The challenge's pills fall fast: nobody shoots, so they soon take the lives.
	/// </summary>
	static void FastChallengePills()
	{
		foreach (LevelValues level in Settings<ProgressionSettings>.Instance.levelTables[0].challengeLevels)
		{
			level.pillSpeed = 4000f;
		}
	}

	/// <summary>
	/// Once play is on, reports the hits the level still needs, as the absorber does for pills of the player's
	/// colour; runs until the level is left.
	/// </summary>
	static void ClearLevel(GameManager game, Func<bool> inPlay)
	{
		Assert.True(RunUntil(inPlay, 15f));
		int level = game.currentLevel;
		for (int i = game.currentPills; i < game.numFragsNeeded; i++)
		{
			game.ReportSameColorEnemyHit(game.player.colorId, High, High);
		}
		Assert.True(RunUntil(() => !inPlay() || game.currentLevel != level, 2f));
	}

	static string Text(string name)
	{
		GameObject go = GameObject.Find(name);
		return go == null ? null : go.GetComponent<TextMesh>().text;
	}

	static ChallengeOverModalContent WaitForChallengeOver(float seconds)
	{
		ChallengeOverModalContent dialog = null;
		Assert.True(RunUntil(() => (dialog = Object.FindObjectOfType<ChallengeOverModalContent>()) != null, seconds));
		return dialog;
	}

	// ---- Jobs ----

	/// <summary>
	/// Job: the tutorial, then the game. While the profile's showTutorial is set, Play hides the board and shows the
	/// tutorial: its clip events burst the pills into frags with a "100" pop-up, bring them back, let the shield take
	/// one while the warning circles the other until it is gone, and start over; a key press ends it and the game
	/// starts at level 1.
	/// </summary>
	[Fact]
	public void TutorialShowsItsStepsUntilAKeyThenTheGameStarts()
	{
		GameManager game = StartAtMenu();
		Assert.True(ProfileManager.GetCurrentProfile().showTutorial);
		Click("PlayButton");
		TutorialController tutorial = game.tutorial;
		Assert.True(RunUntil(() => tutorial.gameObject.activeInHierarchy, 5f));
		Assert.False(game.board.activeSelf);
		Assert.True(tutorial.pill1.activeSelf && tutorial.pill2.activeSelf);
		Assert.False(tutorial.frag1.activeSelf);

		Assert.True(RunUntil(() => tutorial.frag1.activeSelf && tutorial.frag2.activeSelf, 3f));
		Assert.False(tutorial.pill1.activeSelf || tutorial.pill2.activeSelf);
		Assert.Equal("100", tutorial.popup.scoreText.text);
		Assert.True(tutorial.fx1.GetComponent<ParticleSystem>().isPlaying);

		ImpactImminent warning = null;
		Assert.True(RunUntil(() => (warning = Object.FindObjectOfType<ImpactImminent>()) != null, 2f));
		Assert.False(tutorial.pill1.activeSelf);
		Assert.True(tutorial.pill2.activeSelf);
		Assert.True(tutorial.shieldCollisionFx.GetComponent<ParticleSystem>().isPlaying);
		Run(0.2f);
		Assert.Equal(tutorial.pill2.transform.position.x, warning.transform.position.x, 3);
		Assert.True(RunUntil(() => warning == null, 2f));
		Assert.False(tutorial.pill2.activeSelf);

		Assert.True(RunUntil(() => tutorial.pill1.activeSelf && tutorial.pill2.activeSelf, 3f));
		Assert.True(RunUntil(() => tutorial.frag1.activeSelf, 3f));
		Assert.False(game.CheckIfGameSetup() || game.CheckIfGameRunning());

		Engine.PressKey(KeyCode.Space);
		Run(0.1f);
		Assert.False(tutorial.gameObject.activeInHierarchy);
		Assert.True(game.board.activeSelf);
		Assert.True(RunUntil(() => game.CheckIfGameRunning(), 10f));
		Assert.Equal(1, game.currentLevel);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: a challenge failed. The challenges dialog shows the unlocked Flood with its "New!" tag and the other modes
	/// locked; choosing Flood starts its level 1 with the Flood warning; the pills that pass the shield take the
	/// lives, and with none left the challenge ends in the challenge-over dialog with the mode, the levels reached,
	/// the rating and the counted-up score; the run is kept with the profile's challenge scores. Exit returns to the
	/// title over the demo.
	/// </summary>
	[Fact]
	public void ChallengeFailsWhenTheLivesRunOut()
	{
		user.LastLevel = 0;
		GameManager game = StartAtMenu();
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		profile.SetBonusLevelDatum(LevelType.Flood, 0);
		FastChallengePills();

		ChallengeModalContent page = OpenChallenges();
		Assert.True(Clickable(Mode(page, LevelType.Flood)));
		Assert.Equal("New!", Mode(page, LevelType.Flood).infoTag.text.text);
		Assert.False(Mode(page, LevelType.Flood).progressBadge.gameObject.activeSelf);
		foreach (LevelType locked in new[] { LevelType.Acceleration, LevelType.Minefield, LevelType.Reaction, LevelType.Pro })
		{
			Assert.False(Clickable(Mode(page, locked)));
			Assert.False(Mode(page, locked).progressBadge.gameObject.activeSelf);
		}

		Click("FloodChallenge");
		Assert.True(RunUntil(() => game.CheckIfChallengeMode(), 5f));
		Assert.Equal(LevelType.Flood, profile.GetLastChallengeModePlayed());
		Assert.Equal(LevelType.Flood, game.levels.levelType);
		Assert.Equal(1, game.currentLevel);
		Assert.Equal(3, game.currentLives);
		Assert.True(RunUntil(() => Text("WarningTitle") == "Flood imminent", 5f));
		Assert.Equal(Settings<ProgressionSettings>.Instance.GetChallengeLevelValues(1, LevelType.Flood).numFragsNeeded, game.numFragsNeeded);

		Assert.True(RunUntil(() => game.currentLives == 0, 30f));
		ChallengeOverModalContent dialog = WaitForChallengeOver(15f);
		ScoreData run = profile.GetMostRecentChallengeScoreData();
		Assert.NotNull(run);
		Assert.Empty(profile.scores);
		Assert.Equal(1, run.levelReached);
		Assert.Equal("Flood mode", dialog.modeMesh.text);
		Assert.Equal("1 out of 5 levels", dialog.progressMesh.text);
		Assert.Equal("D", dialog.ratingMesh.text);
		Assert.True(RunUntil(() => dialog.finalScoreMesh.GetComponent<TextMesh>().text == run.finalScore.ToString("n0"), 10f));
		Assert.Equal(1, profile.GetHighestLevelByBonusLevelType(LevelType.Flood));

		Click("ExitButton");
		Assert.True(RunUntil(() => game.CheckIfAttractMode() && GameObject.Find("PlayButton") != null, 10f));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: a challenge met in a game, unlocked and completed. At first every mode is locked; a game that reaches
	/// level 5 unlocks Pro and its Flood level unlocks Flood, both tagged "New!" in the dialog; the Flood challenge
	/// runs its five levels, and clearing the last one shows "CHALLENGE COMPLETE" in slow motion, then the dialog with
	/// all five levels, the rating and the longest combo reached as max combo; the progress stays in the profile, whose
	/// badge shows the rank after a new start.
	/// </summary>
	[Fact]
	public void ChallengeMetInAGameIsUnlockedAndCompletedAfterItsLastLevel()
	{
		GameManager game = StartAtMenu();
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		ChallengeModalContent page = OpenChallenges();
		foreach (ChallengeModeInfo mode in page.challengeModes)
		{
			Assert.False(Clickable(mode));
		}
		Click("BackButton");
		Click("CloseButton");

		Click("PlayButton");
		Assert.True(RunUntil(() => game.tutorial.gameObject.activeInHierarchy, 5f));
		Engine.ClickMouse(0);
		while (game.levels.levelType != LevelType.Flood && game.currentLevel < 6)
		{
			ClearLevel(game, () => game.CheckIfGameRunning());
		}
		Assert.Equal(LevelType.Flood, game.levels.levelType);
		Assert.True(RunUntil(() => Text("WarningTitle") == "Flood imminent", 5f));
		Assert.True(profile.CheckIfBonusLevelUnlocked(LevelType.Flood));
		Assert.True(profile.CheckIfBonusLevelUnlocked(LevelType.Pro));
		Assert.False(profile.CheckIfBonusLevelUnlocked(LevelType.Acceleration));
		Assert.True(RunUntil(() => game.CheckIfGameRunning(), 5f));
		Engine.PressKey(KeyCode.Escape);
		Run(0.5f);
		Click("QuitButton");
		Assert.True(RunUntil(() => game.CheckIfAttractMode(), 5f));

		page = OpenChallenges();
		Assert.True(Clickable(Mode(page, LevelType.Flood)));
		Assert.True(Clickable(Mode(page, LevelType.Pro)));
		Assert.False(Clickable(Mode(page, LevelType.Acceleration)));
		Assert.Equal("New!", Mode(page, LevelType.Flood).infoTag.text.text);
		Assert.Equal("New!", Mode(page, LevelType.Pro).infoTag.text.text);
		Click("FloodChallenge");
		int longest = 0;
		for (int level = 1; level <= 5; level++)
		{
			Assert.True(RunUntil(() => game.challengeMode.CheckIfPlay(), 15f));
			Assert.Equal(level, game.currentLevel);
			ClearLevel(game, () => game.challengeMode.CheckIfPlay());
			longest = Math.Max(longest, game.combos.currentComboLength);
		}
		Assert.True(RunUntil(() => Text("WarningTitle") == "CHALLENGE COMPLETE", 2f));
		Assert.True(Time.timeScale < 0.5f);
		ChallengeOverModalContent dialog = WaitForChallengeOver(15f);
		Assert.Equal("5 out of 5 levels", dialog.progressMesh.text);
		Assert.Equal("A", dialog.ratingMesh.text);
		Assert.True(longest > 0);
		Assert.True(RunUntil(() => dialog.maxComboMesh.GetComponent<TextMesh>().text == longest.ToString("n0"), 10f));
		Assert.Equal(5, profile.GetHighestLevelByBonusLevelType(LevelType.Flood));
		Assert.Empty(Engine.errors);

		Restart();
		StartAtMenu();
		page = OpenChallenges();
		ChallengeModeInfo flood = Mode(page, LevelType.Flood);
		Assert.True(Clickable(flood));
		Assert.Equal("A", flood.progressBadge.rank.text);
		Assert.True(flood.progressBadge.gameObject.activeSelf);
		Assert.Equal("", flood.infoTag.text.text);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the challenge-over dialog's name entry, submit and replay. A first result on the Flood boards asks for a
	/// name; the typed name and Return put it on the Flood boards (not the normal ones); Replay starts the same
	/// challenge again from level 1 with full lives, without a second submit.
	/// </summary>
	[Fact]
	public void ChallengeOverSubmitsTheNameToTheModeBoardsAndReplays()
	{
		user.LastLevel = 0;
		GameManager game = StartAtMenu();
		ProfileManager.GetCurrentProfile().SetBonusLevelDatum(LevelType.Flood, 0);
		FastChallengePills();
		OpenChallenges();
		Click("FloodChallenge");
		Assert.True(RunUntil(() => game.CheckIfChallengeMode(), 5f));
		ChallengeOverModalContent dialog = WaitForChallengeOver(40f);
		int score = (int)ProfileManager.GetCurrentProfile().GetMostRecentChallengeScoreData().finalScore;

		Assert.True(RunUntil(() => dialog.submitScoreSection.activeSelf, 15f));
		Engine.SetInputString("LIL");
		Run(0.1f);
		Engine.PressKey(KeyCode.Return);
		Run(0.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("ScoreLogged"));
		Assert.True(dialog.scoreSection.activeSelf);
		LeaderboardSettings boards = Settings<LeaderboardSettings>.Instance;
		Assert.Equal("Floodscore", boards.scoreLeaderboard.id);
		Assert.Single(boards.scoreLeaderboard.scores, s => s.userID == "LIL" && s.value == score);
		Assert.Contains(boards.comboLeaderboard.scores, s => s.userID == "LIL");
		Assert.Single(boards.scoreTimeLeaderboard.scores, s => s.userID == ProfileManager.GetCurrentProfile().name && s.value == score);
		boards.SetBoardsToLoad(LevelType.Normal);
		Assert.DoesNotContain(boards.scoreLeaderboard.scores, s => s.userID == "LIL");
		boards.SetBoardsToLoad(LevelType.Flood);

		Click("ReplayButton");
		Assert.True(RunUntil(() => game.challengeMode.CheckIfPlay(), 15f));
		Assert.Equal(LevelType.Flood, game.levels.levelType);
		Assert.Equal(1, game.currentLevel);
		Assert.Equal(3, game.currentLives);
		Assert.Equal(0, game.scoreManager.currentScore);
		Assert.Single(boards.scoreLeaderboard.scores, s => s.userID == "LIL");
		Assert.Empty(Engine.errors);
	}

	// ---- Rules ----

	/// <summary>
	/// Unlocking rules: a mode is unlocked once the profile holds its bonus level datum; a locked button takes no
	/// click; the main menu counts the new modes, and the "New!" tag shows only on the first opening after the
	/// unlock; Pro, once unlocked, starts the game
	/// itself (through the tutorial while it is set) with the challenge values and the Pro boards, records the
	/// levels reached, and ends in the game-over dialog with its Pro rating.
	/// </summary>
	[Fact]
	public void UnlockingRulesAndTheProChallenge()
	{
		GameManager game = StartAtMenu();
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		ChallengeModalContent page = OpenChallenges();
		Click("ReactionChallenge");
		Run(1f);
		Assert.True(game.CheckIfAttractMode());
		Assert.NotNull(Object.FindObjectOfType<ChallengeModalContent>());

		profile.SetBonusLevelDatum(LevelType.Reaction, 0);
		profile.SetBonusLevelDatum(LevelType.Pro, 0);
		Click("BackButton");
		Run(1.5f);
		Assert.Equal("2 new!", Object.FindObjectOfType<MainMenuModal>().challengesInfoTag.text.text);
		Click("ChallengesButton");
		Assert.True(RunUntil(() => (page = Object.FindObjectOfType<ChallengeModalContent>()) != null, 5f));
		Run(1f);
		Assert.True(Clickable(Mode(page, LevelType.Reaction)));
		Assert.Equal("New!", Mode(page, LevelType.Reaction).infoTag.text.text);
		Assert.Equal("New!", Mode(page, LevelType.Pro).infoTag.text.text);
		page = ReopenChallenges();
		Assert.True(Clickable(Mode(page, LevelType.Reaction)));
		Assert.Equal("", Mode(page, LevelType.Reaction).infoTag.text.text);
		Assert.Equal("", Mode(page, LevelType.Pro).infoTag.text.text);

		Click("ProChallenge");
		Assert.Equal(LevelType.Pro, profile.GetLastChallengeModePlayed());
		Assert.Equal("Proscore", Settings<LeaderboardSettings>.Instance.scoreLeaderboard.id);
		Assert.True(RunUntil(() => game.tutorial.gameObject.activeInHierarchy, 5f));
		Engine.ClickMouse(0);
		Assert.True(RunUntil(() => game.CheckIfGameRunning(), 10f));
		Assert.False(game.CheckIfChallengeMode());
		Assert.Equal(Settings<ProgressionSettings>.Instance.GetChallengeLevelValues(1, LevelType.Normal).numFragsNeeded, game.numFragsNeeded);
		ClearLevel(game, () => game.CheckIfGameRunning());
		Assert.Equal(2, profile.GetHighestLevelByBonusLevelType(LevelType.Pro));
		game.StopGameImmediately();
		GameOverModalContent dialog = null;
		Assert.True(RunUntil(() => (dialog = Object.FindObjectOfType<GameOverModalContent>()) != null, 15f));
		Assert.Equal("Pro mode", dialog.modeMesh.text);
		Assert.Equal("2 out of 5 levels", dialog.progressMesh.text);
		Assert.Equal("D", dialog.ratingMesh.text);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Rating rules: the ratings rise with the levels of a challenge reached, by the challenge table for the four
	/// challenges and by the Pro table for Pro; the top rating needs no powerups equipped; the dialog's badge shows
	/// the rating of the mode's best level, and none for a mode unlocked but not yet played.
	/// </summary>
	[Fact]
	public void RatingsFollowTheLevelsReachedTheModeAndThePowerups()
	{
		StartAtMenu();
		ScoreSettings scores = Settings<ScoreSettings>.Instance;
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		Assert.NotEmpty(profile.GetEquippedPowerups());
		string[] challenge = new string[6];
		string[] pro = new string[6];
		for (int level = 0; level <= 5; level++)
		{
			challenge[level] = scores.GetRating(level, LevelType.Flood);
			pro[level] = scores.GetRating(level, LevelType.Pro);
		}
		Assert.Equal(new[] { "D", "D", "C", "B", "B", "A" }, challenge);
		Assert.Equal(new[] { "D", "D", "D", "C", "B", "A" }, pro);
		Assert.Equal("A", scores.GetRating(5, LevelType.Reaction));
		foreach (ProductInfo powerup in profile.GetEquippedPowerups())
		{
			powerup.enabled = false;
		}
		Assert.Equal("S", scores.GetRating(5, LevelType.Minefield));
		Assert.Equal("S", scores.GetRating(5, LevelType.Pro));
		Assert.Equal("B", scores.GetRating(3, LevelType.Flood));

		profile.SetBonusLevelDatum(LevelType.Acceleration, 3);
		profile.SetBonusLevelDatum(LevelType.Pro, 4);
		profile.SetBonusLevelDatum(LevelType.Minefield, 0);
		ChallengeModalContent page = OpenChallenges();
		Assert.Equal("B", Mode(page, LevelType.Acceleration).progressBadge.rank.text);
		Assert.Equal("B", Mode(page, LevelType.Pro).progressBadge.rank.text);
		Assert.False(Mode(page, LevelType.Minefield).progressBadge.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}
}
