using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class GameTests : GameTest
{
	readonly ScriptedUser user = new ScriptedUser { PauseLevel = 0 };

	/// <summary>
	/// From the menu (started here unless it is already on) the user clicks Play (and clicks the tutorial away); runs
	/// until the game is in play.
	/// </summary>
	GameManager StartPlaying(int startLevel = 1)
	{
		if (Game == null) StartAtMenu();
		ProfileManager.GetCurrentProfile().SetStartLevel(startLevel);
		Assert.True(PlayUntil(user, () => Game.CheckIfGameRunning(), 20f));
		return Game;
	}

	/// <summary>
	/// Moves the menu cursor onto the button and clicks it.
	/// </summary>
	void Click(string button)
	{
		Assert.True(RunUntil(() => user.Click(button), 10f), "no button " + button);
		Engine.Step(Program.FrameTime);
	}

	static string Text(string name)
	{
		GameObject go = GameObject.Find(name);
		return go == null ? null : go.GetComponent<TextMesh>().text;
	}

	/// <summary>
	/// Whether some text on the screen reads so.
	/// </summary>
	static bool Shows(string text)
	{
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			if (t.text == text && (t.renderer == null || t.renderer.enabled)) return true;
		}
		return false;
	}

	/// <summary>
	/// The pills of the levels fall four times as fast as the scene has them, so lives go in seconds.
	/// </summary>
	static void FastPills()
	{
		foreach (LevelValues level in Settings<ProgressionSettings>.Instance.levelTables[0].levels)
		{
			level.pillSpeed *= 4f;
		}
	}

	// ---- Jobs ----

	/// <summary>
	/// Job: play and score. Play on the menu leads through the transition and the level-up banner into Setup and
	/// Play; pills fall, the user aims with the mouse and fires; each hit of its colour scores with a growing combo,
	/// which the HUD shows; "Color Change" switches the player's colour.
	/// </summary>
	[Fact]
	public void PlayAimsFiresAndScoresWithCombos()
	{
		GameManager game = StartPlaying();
		Assert.Equal(1, game.currentLevel);
		Assert.Equal(3, game.currentLives);
		Assert.False(Settings<GlobalHudSettings>.Instance.cursorSettings.cursor.gameObject.activeSelf);

		Assert.True(PlayUntil(user, () => game.currentPills >= 5, 30f));
		Assert.True(game.combos.currentComboLength > 0);
		Assert.True(game.scoreManager.currentScore >= 10000 * 5);
		Assert.True(RunUntil(() => game.guiManager.score.text == game.scoreManager.currentScore.ToString("n0"), 5f));

		int colour = game.player.colorId;
		Engine.PressButton("Color Change");
		Run(0.1f);
		Assert.Equal(1 - colour, game.player.colorId);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the stripe transition. From the scene's empty stripe lists, as a loaded scene holds them, the stripes are
	/// built at the start, and Play wipes through them into the game.
	/// </summary>
	[Fact]
	public void TransitionBuildsItsStripesAndPlayWipesThrough()
	{
		StartAtMenu();
		Assert.Equal(18, UnityEngine.Object.FindObjectOfType<ScreenStripeTransition>().GetComponentsInChildren<BorderedQuad>().Length);
		StartPlaying();
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: a level cleared. With its pills shot, the level's tally shows the score, the level bonus and the perfect
	/// bonus and adds them into the score; after the reprieve the next level starts with its own palette, and the
	/// third level, a Power level, is announced by its warning.
	/// </summary>
	[Fact]
	public void ClearedLevelShowsItsTallyAndTheNextLevelStarts()
	{
		GameManager game = StartPlaying();
		int palette = ColorManager.instance.GetPaletteId();
		Assert.True(PlayUntil(user, () => game.currentLevel == 2, 40f));
		int score = game.scoreManager.currentScore;
		Assert.True(game.CheckIfGameReprieve());

		LevelStatDisplay tally = null;
		Assert.True(PlayUntil(user, () => (tally = UnityEngine.Object.FindObjectOfType<LevelStatDisplay>()) != null, 5f));
		Assert.Equal("Score", tally.score.label);
		Assert.Equal(2, tally.stats.Count);
		Assert.Equal("Level 1 Complete", tally.stats[0].label);
		Assert.Equal(100000UL, tally.stats[0].number);
		Assert.Equal("Perfect Bonus", tally.stats[1].label);
		Assert.Equal(200000UL, tally.stats[1].number);
		Assert.True(PlayUntil(user, () => tally == null, 20f));
		Assert.True(game.scoreManager.currentScore >= score + 300000);

		Assert.True(PlayUntil(user, () => game.CheckIfGameRunning(), 10f));
		Assert.NotEqual(palette, ColorManager.instance.GetPaletteId());

		Assert.True(PlayUntil(user, () => game.currentLevel == 3, 40f));
		Assert.True(PlayUntil(user, () => Text("WarningTitle") == "Power imminent", 10f));
		Assert.Equal(LevelType.Power, game.levels.levelType);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: lives lost to game over. After a combo of three the user lets the pills through; those of the other
	/// colour pass the shield into the kill zone: each costs a life (LIFE LOST); with none left from level 2 on, the
	/// tablet frenzy runs (its warning, MG for the tablets shot), then the game is over and the game-over dialog
	/// shows the run; every figure shown at game over, on the game-over screen and the dialog, is the run's final
	/// score or max combo.
	/// </summary>
	[Fact]
	public void LivesLostLeadThroughTheFrenzyToGameOver()
	{
		StartAtMenu();
		FastPills();
		GameManager game = StartPlaying(2);
		Assert.True(PlayUntil(user, () => game.combos.currentComboLength == 3, 20f));
		user.LastLevel = 0;
		List<int> lives = new List<int>();
		bool lifeLostShown = false;
		Assert.True(PlayUntil(user, () =>
		{
			if (lives.Count == 0 || lives[lives.Count - 1] != game.currentLives) lives.Add(game.currentLives);
			lifeLostShown |= Shows("LIFE LOST");
			return game.CheckIfGameEnd();
		}, 40f));
		Assert.Equal(new List<int> { 3, 2, 1, 0 }, lives);
		Assert.True(lifeLostShown);
		Assert.True(Shows("TABLET FRENZY"));
		bool warned = false;
		List<string> figures = new List<string>();
		Assert.True(PlayUntil(user, () =>
		{
			warned |= Shows("Tablet Frenzy imminent");
			foreach (TextMesh t in game.guiManager.gameOverAnimation.GetComponentsInChildren<TextMesh>())
			{
				if (t.text.Length > 0 && char.IsDigit(t.text[0])) figures.Add(t.text);
			}
			return game.CheckIfGameOver();
		}, 30f));
		Assert.True(warned);
		GameOverModalContent dialog = null;
		Assert.True(PlayUntil(user, () => (dialog = UnityEngine.Object.FindObjectOfType<GameOverModalContent>()) != null, 10f));
		ScoreData run = ProfileManager.GetCurrentProfile().GetMostRecentScoreData();
		Assert.Equal(2, run.levelReached);
		Assert.Equal(3, run.numKillZoneCollisions);
		Assert.True(PlayUntil(user, () => dialog.finalScoreMesh.GetComponent<TextMesh>().text == run.finalScore.ToString("n0"), 10f));
		Assert.Equal(run.highCombo.ToString("n0"), dialog.maxComboMesh.GetComponent<TextMesh>().text);
		Assert.All(figures, f => Assert.Contains(f, new[] { run.finalScore.ToString("n0"), run.highCombo.ToString("n0") }));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the frenzy's MG counter. Shown when the frenzy starts, its count sits its spacing to the right of its title.
	/// </summary>
	[Fact]
	public void FrenzyCounterSetsItsCountBesideItsTitle()
	{
		StartAtMenu();
		FastPills();
		GameManager game = StartPlaying(2);
		user.LastLevel = 0;
		BonusMGCounter counter = game.guiManager.mgCounter;
		Assert.True(PlayUntil(user, () => counter.gameObject.activeSelf, 40f));
		Engine.Step(Program.FrameTime);
		Assert.Equal(counter.spacing, counter.numberText.renderer.bounds.min.x - counter.title.renderer.bounds.max.x, 3);
	}

	/// <summary>
	/// Job: the game-over dialog. It counts the run up; a score with a place on the local board flips to the name
	/// entry, where the typed name and Return submit it to the local boards; Tweet opens the share link with the
	/// score; Replay starts a new game without submitting again.
	/// </summary>
	[Fact]
	public void GameOverDialogTakesTheNameAndReplays()
	{
		GameManager game = StartPlaying();
		game.scoreManager.ReportPointGain(3000000);
		int score = game.scoreManager.currentScore;
		game.StopGameImmediately();

		Assert.True(PlayUntil(user, () => PlayerPrefs.GetInt("ScoreLogged") == 1, 30f));
		Assert.Equal("ROSE", PlayerPrefs.GetString("LastSumbmittedPlayerName"));
		LeaderboardSettings boards = Settings<LeaderboardSettings>.Instance;
		IScore[] board = boards.scoreLeaderboard.scores;
		Assert.Contains(board, s => s.userID == "ROSE" && s.value == score);
		Assert.Contains(boards.scoreTimeLeaderboard.scores, s => s.value == score && s.userID == ProfileManager.GetCurrentProfile().name);
		GameOverModalContent dialog = UnityEngine.Object.FindObjectOfType<GameOverModalContent>();
		Assert.Equal(score.ToString("n0"), dialog.finalScoreMesh.GetComponent<TextMesh>().text);
		Assert.True(dialog.scoreSection.activeSelf);

		Click("TweetButton");
		Assert.Contains("scored%20" + score.ToString("#,0") + "%20points", Engine.openedUrls[0]);

		Click("ReplayButton");
		Assert.True(RunUntil(() => game.tutorial.gameObject.activeInHierarchy, 10f));
		Engine.ClickMouse(0);
		Assert.True(RunUntil(() => game.CheckIfGameRunning(), 10f));
		Assert.Equal(0, game.scoreManager.currentScore);
		Assert.Equal(3, game.currentLives);
		Assert.Single(boards.scoreLeaderboard.scores, s => s.userID == "ROSE");
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the checkpoint offer. A run that reached level 25 for the first time ends in the checkpoint dialog
	/// instead; Set Level makes 25 the start level of the next games and goes on to the game-over dialog.
	/// </summary>
	[Fact]
	public void CheckpointReachedIsOfferedAsTheNextStartLevel()
	{
		GameManager game = StartPlaying(24);
		game.levels.AdvanceLevel();
		Assert.Equal(25, game.currentLevel);
		game.StopGameImmediately();

		Assert.True(RunUntil(() => Text("CheckpointLevel") == "25", 15f));
		Assert.Null(UnityEngine.Object.FindObjectOfType<GameOverModalContent>());
		Click("Set LevelButton");
		Assert.True(RunUntil(() => ProfileManager.GetCurrentProfile().GetStartLevel() == 25, 2f));
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<GameOverModalContent>() != null, 10f));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: pause. Escape in play opens the pause dialog and freezes the pills; Resume closes it and play goes on;
	/// Escape on the frame a popped pill is replaced freezes every pill, the new one too, and no life goes while
	/// paused; Quit leaves the game for the demo under the title menu.
	/// </summary>
	[Fact]
	public void EscapePausesResumeGoesOnQuitReturnsToTheDemo()
	{
		GameManager game = StartPlaying();
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<Enemy>() != null, 5f));
		Enemy pill = UnityEngine.Object.FindObjectOfType<Enemy>();

		Engine.PressKey(KeyCode.Escape);
		Run(0.5f);
		Assert.True(game.CheckIfGamePaused());
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<PauseMenuModalContent>());
		Vector3 held = pill.transform.position;
		Run(1f);
		Assert.Equal(held, pill.transform.position);

		Click("ResumeButton");
		Assert.True(RunUntil(() => game.CheckIfGameRunning(), 2f));
		Run(0.5f);
		Assert.NotEqual(held, pill.transform.position);
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<PauseMenuModalContent>() == null, 2f));

		int pills = game.GetAllEnemies().Count;
		Assert.True(PlayUntil(user, () => game.GetAllEnemies().Count < pills, 10f));
		Engine.PressKey(KeyCode.Escape);
		Run(0.5f);
		int lives = game.currentLives;
		List<Vector3> holds = game.GetAllEnemies().ConvertAll(e => e.transform.position);
		Run(15f);
		Assert.Equal(lives, game.currentLives);
		Assert.True(game.CheckIfGamePaused());
		Assert.Equal(holds, game.GetAllEnemies().ConvertAll(e => e.transform.position));
		Click("QuitButton");
		Assert.True(RunUntil(() => game.CheckIfAttractMode(), 5f));
		Assert.True(RunUntil(() => GameObject.Find("PlayButton") != null, 5f));
		Assert.Empty(Engine.errors);
	}

	// ---- Rules ----

	/// <summary>
	/// Rules of the combo (play and score): hits of the player's colour grow it; a miss breaks it, with a "COMBO
	/// LOST" pop-up, but not in the reprieve; a wrong colour breaks it always, costs a pill of progress and calls
	/// "COMBO BREAKER" from five on.
	/// </summary>
	[Fact]
	public void CombosBreakOnMissesAndWrongColours()
	{
		GameManager game = StartPlaying();
		Run(1f);
		Vector3 high = new Vector3(0f, 20f, 0f);
		for (int i = 0; i < 3; i++) game.ReportSameColorEnemyHit(0, high, high);
		Assert.Equal(3, game.combos.currentComboLength);
		game.ReportMiss(high);
		Assert.Equal(0, game.combos.currentComboLength);
		Assert.True(RunUntil(() => Shows("3X COMBO LOST"), 1f));

		for (int i = 0; i < 5; i++) game.ReportSameColorEnemyHit(0, high, high);
		int pills = game.currentPills;
		game.ReportDifferentColorEnemyHit(1, high, high);
		Assert.Equal(0, game.combos.currentComboLength);
		Assert.Equal(pills - 1, game.currentPills);
		Assert.True(RunUntil(() => Shows("COMBO BREAKER") && Shows("5 LOST"), 1f));

		for (int i = 0; i < 2; i++) game.ReportSameColorEnemyHit(0, high, high);
		game.DoReprieve();
		game.ReportMiss(high);
		Assert.Equal(2, game.combos.currentComboLength);
		game.ReportDifferentColorEnemyHit(1, high, high);
		Assert.Equal(0, game.combos.currentComboLength);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Scoring rules: a hit of the player's colour pays the pill value plus a tenth of it per combo step (the bonus
	/// half as much again for a pill saved below the shield line), and the full max-combo bonus from one short of the
	/// max combo; a wrong colour pays the plain pill value; the shield kills pills of its colour (a shield kill pays
	/// and rules out the perfect bonus) and lets the others pass; a level's tally pays its level bonus plus the
	/// perfect bonus, the no-miss bonus after a shield kill, or none after a life lost.
	/// </summary>
	[Fact]
	public void ScoringRules()
	{
		GameManager game = StartPlaying();
		Vector3 high = new Vector3(0f, 20f, 0f);
		Vector3 low = new Vector3(0f, -20.5f, 0f);
		Func<Action, int> points = hit =>
		{
			int before = game.scoreManager.currentScore;
			hit();
			Run(0.1f);
			return game.scoreManager.currentScore - before;
		};
		Assert.Equal(11000, points(() => game.ReportSameColorEnemyHit(0, high, high)));
		Assert.Equal(12000, points(() => game.ReportSameColorEnemyHit(0, high, high)));
		Assert.Equal(10000 + 4500, points(() => game.ReportSameColorEnemyHit(0, low, low)));
		Func<string[]> rows = () => game.scores.GetLevelStats().ConvertAll(s => s.label + " " + s.number).ToArray();
		Assert.Equal(new[] { "Score " + game.scoreManager.currentScore, "Level 1 Complete 100000", "Perfect Bonus 200000" }, rows());

		int shieldColour = game.player.colorId;
		int score = game.scoreManager.currentScore;
		Assert.NotNull(game.SpawnNewEnemy(shieldColour, new Vector3(-20f, -15f, 0f), Vector3.down * 20f, true));
		Assert.NotNull(game.SpawnNewEnemy(1 - shieldColour, new Vector3(20f, -15f, 0f), Vector3.down * 20f, true));
		Run(0.5f);
		Assert.Equal(score + 5000, game.scoreManager.currentScore);
		Assert.Equal(new[] { "Score " + game.scoreManager.currentScore, "Level 1 Complete 100000", "No Miss Bonus 150000" }, rows());
		Assert.True(RunUntil(() => game.currentLives == 2, 2f));
		Assert.Equal(new[] { "Score " + game.scoreManager.currentScore, "Level 1 Complete 100000" }, rows());

		Assert.True(RunUntil(() => game.CheckIfGameRunning(), 5f));
		Assert.Equal(1000, points(() => game.ReportDifferentColorEnemyHit(1, high, high)));
		Assert.Equal(1500, points(() => game.ReportDifferentColorEnemyHit(1, low, low)));
		game.combos.currentComboLength = 18;
		Assert.Equal(100000, points(() => game.ReportSameColorEnemyHit(0, high, high)));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Extra lives: every 30 pills of progress drop an extra-life pickup, and every 40 another; shooting one adds a
	/// life ("Extra Life"); at the most lives (5) it pays the max-lives bonus instead.
	/// </summary>
	[Fact]
	public void ExtraLivesComeEveryThirtyAndFortyPills()
	{
		GameManager game = StartPlaying();
		Func<int> pickups = () => Array.FindAll(UnityEngine.Object.FindObjectsOfType<Powerup>(), p => p.type == PowerupType.ExtraLife).Length;
		Vector3 high = new Vector3(0f, 20f, 0f);
		for (int i = 1; i <= 40; i++)
		{
			game.ReportSameColorEnemyHit(0, high, high, true, false);
			Assert.Equal(i < 30 ? 0 : i < 40 ? 1 : 2, pickups());
		}

		PowerupSettings powerups = Settings<PowerupSettings>.Instance;
		Powerup life = Array.Find(UnityEngine.Object.FindObjectsOfType<Powerup>(), p => p.type == PowerupType.ExtraLife);
		powerups.ActivatePowerup(life);
		Assert.Equal(4, game.currentLives);
		Assert.True(RunUntil(() => Shows("Extra Life"), 1f));

		game.lives.AddLife();
		Assert.Equal(5, game.currentLives);
		int score = game.scoreManager.currentScore;
		life = Array.Find(UnityEngine.Object.FindObjectsOfType<Powerup>(), p => p.type == PowerupType.ExtraLife && p != life);
		powerups.ActivatePowerup(life);
		Assert.Equal(5, game.currentLives);
		Assert.Equal(score + 500000, game.scoreManager.currentScore);
		Assert.Empty(Engine.errors);
	}
}
