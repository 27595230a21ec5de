using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ProfileTests : GameTest
{
	static PlayerProfile Profile { get { return ProfileManager.GetCurrentProfile(); } }

	static Product ProductNamed(string name)
	{
		return Settings<ProductSettings>.Instance.GetProductByName(name);
	}

	/// <summary>
	/// The active object of the name (the menu's and dialogs' objects have unique names).
	/// </summary>
	static GameObject Named(string name)
	{
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
		{
			if (t.name == name) return t.gameObject;
		}
		Assert.Fail("No active object " + name);
		return null;
	}

	/// <summary>
	/// Moves the menu cursor onto the object, as the mouse would, and clicks.
	/// </summary>
	static void Click(string name)
	{
		PointAt(Named(name).transform.position);
		Engine.ClickMouse(0);
		Run(1f);
	}

	static void PointAt(Vector3 position)
	{
		Transform cursor = Settings<GlobalHudSettings>.Instance.cursorSettings.cursor.transform;
		cursor.position = new Vector3(position.x, position.y, cursor.position.z);
		Engine.Step(Program.FrameTime);
	}

	/// <summary>
	/// Presses on the slider and drags the cursor to the fraction of its length, then lets go.
	/// </summary>
	static void Drag(string name, float fraction)
	{
		Slider slider = Named(name).GetComponent<Slider>();
		PointAt(slider.background.transform.TransformPoint(new Vector3((fraction - 0.5f) * slider.background.size.x, 0f, 0f)));
		Engine.ClickMouse(0);
		Engine.SetMouseButton(0, true);
		Run(0.2f);
		Engine.SetMouseButton(0, false);
		Run(0.2f);
	}

	static void Open(string page)
	{
		Click("MenuButton");
		Click(page + "Button");
	}

	static string Xml(PlayerProfile profile)
	{
		StringWriter text = new StringWriter();
		new XmlSerializer(typeof(PlayerProfile)).Serialize(text, profile);
		return text.ToString();
	}

	/// <summary>
	/// A finished game's record as the score manager hands it to the profile.
	/// </summary>
	static ScoreData Played(ulong points, int level, int same, int different, int misses, int highCombo, int averageCombo, int mg, PowerupType favorite, params PowerupType[] powerups)
	{
		ScoreData score = new ScoreData(level, 0);
		score.currentScore = score.finalScore = points;
		score.numSameColorEnemiesHit = same;
		score.numDifferentColorEnemiesHit = different;
		score.misses = misses;
		score.highCombo = highCombo;
		score.averageCombo = averageCombo;
		score.mgEarned = mg;
		foreach (PowerupType p in powerups)
		{
			score.powerupsUsed++;
			score.powerupTracker.Add(p);
			score.powerupCounts[p] = score.powerupCounts.ContainsKey(p) ? score.powerupCounts[p] + 1 : 1;
		}
		score.favoritePowerup = favorite;
		return score;
	}

	/// <summary>
	/// Job: the profile across starts. The first start creates it with the free products, equipped; each change saves
	/// it to PlayerPrefs, and the next start loads it back whole (balance, counters, start level and track, settings,
	/// products with levels and equipped flags, achievements with progress, scores, best and lifetime data, challenge
	/// data).
	/// </summary>
	[Fact]
	public void FirstStartCreatesTheProfileAndTheNextStartLoadsItBackWhole()
	{
		StartAtMenu();
		PlayerProfile first = Profile;
		Assert.Equal("0", first.id);
		Product[] free = Settings<ProductSettings>.Instance.GetFreeProducts();
		Assert.NotEmpty(free);
		Assert.Equal(free.Length, first.inventory.Count);
		foreach (Product p in free)
		{
			ProductInfo info = first.GetProductInfo(p);
			Assert.True(info.enabled);
			Assert.Equal(0, info.currentUpgradeLevel);
		}
		string prefs = Path.Combine(Engine.dataPath, "PlayerPrefs.txt");
		Assert.Contains("PP_0_InventoryCount", File.ReadAllText(prefs));

		first.AddToBalance(20000);
		Assert.Contains("PP_0_Balance\t20000\n", File.ReadAllText(prefs));
		first.PurchaseProduct(ProductNamed("Lives"));
		first.PurchaseProductUpgrade(ProductNamed("Lives"));
		first.PurchaseProduct(ProductNamed("Slow Mo"));
		first.GetProductInfo(ProductNamed("Bomb")).Disable();
		first.Save();
		first.UpdateAchievementProgress(Settings<AchievementSettings>.Instance.GetAchievementByGuid("achievement-veteran"), 0.4f, 10f);
		first.AddScore(Played(5000, 12, 30, 4, 2, 9, 5, 300, PowerupType.Bomb, PowerupType.Bomb, PowerupType.Clear));
		first.AddScore(Played(2000, 6, 10, 1, 5, 4, 3, 100, PowerupType.SlowMo, PowerupType.SlowMo));
		first.AddChallengeScore(Played(800, 3, 5, 0, 0, 3, 2, 40, PowerupType.ExtraLife));
		first.SetBonusLevelDatum(LevelType.Flood, 4);
		first.SetBonusLevelViewedByType(LevelType.Flood);
		first.AddToTotalPillsKilled(40);
		first.AddToTotalColorSwitches(7);
		first.AddToTotalPowerupsDropped(3);
		first.AddToTotalFlashbangKills(2);
		first.UpdateLastStoreBalance();
		first.mouseSensitivity = 1.5f;
		first.musicVolume = 0.3f;
		first.sfxVolume = 0.6f;
		first.showTutorial = false;
		first.showVideoPanels = false;
		first.isQuickTransitionMode = true;
		first.vsync = 2;
		first.SetStartTrack(1);
		first.SetHighestLevelReached(30);
		first.SetStartLevel(25);
		first.ChangeColorblindnessSetting(COLORBLINDNESS_SETTING.TRITANOPIA);
		string saved = Xml(first);

		Restart();
		StartAtMenu();
		PlayerProfile second = Profile;
		Assert.NotSame(first, second);
		Assert.Single(ProfileManager.profiles);
		second.guid = first.guid;
		Assert.Equal(saved, Xml(second));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: clearing the progress. On a later start, the settings dialog's Clear Progress asks first; confirming
	/// replaces the profile with a new one holding only the free products, resets the local boards (back to their
	/// seeded rows) and says so; the start after that loads the new profile.
	/// </summary>
	[Fact]
	public void ClearProgressResetsProfileAndBoardsAfterAConfirmation()
	{
		StartAtMenu();
		Profile.AddToBalance(3000);
		Profile.PurchaseProduct(ProductNamed("Music"));
		Profile.AddScore(Played(5000, 12, 30, 4, 2, 9, 5, 300, PowerupType.Bomb, PowerupType.Bomb));
		Settings<LeaderboardSettings>.Instance.SetBoardsToLoad(LevelType.Normal);
		string board = Settings<LeaderboardSettings>.Instance.GetBoardId(SCOREBOARD_TYPE.LOCAL);
		new LocalScore(900000, board, "ACE", "900,000", System.DateTime.Now).ReportScore(null);
		string boardFile = Path.Combine(Application.dataPath, board + ".xml");
		Assert.Contains("ACE", File.ReadAllText(boardFile));

		Restart();
		StartAtMenu();
		Assert.Equal(2500, Profile.balance);
		Open("Settings");
		Click("Clear ProgressButton");
		ConfirmationModalContent confirm = Object.FindObjectOfType<ConfirmationModalContent>();
		Assert.NotNull(confirm);
		Assert.Equal("0", Profile.id);
		Click("ConfirmButton");

		Assert.Equal("Progress cleared.", confirm.message.text);
		Assert.False(confirm.confirmButton.activeSelf);
		PlayerProfile cleared = Profile;
		Assert.Equal("1", cleared.id);
		Assert.Single(ProfileManager.profiles);
		Assert.Equal(0, cleared.balance);
		Assert.Equal(0, cleared.lifetimeBalance);
		Assert.Empty(cleared.scores);
		Assert.Equal(0, cleared.totalScores);
		Assert.Equal(Settings<ProductSettings>.Instance.GetFreeProducts().Length, cleared.inventory.Count);
		Assert.Null(cleared.GetProductInfo(ProductNamed("Music")));
		Assert.DoesNotContain("ACE", File.ReadAllText(boardFile));
		LocalLeaderboard reloaded = new LocalLeaderboard(board, 1000, "score");
		reloaded.LoadScores(null);
		Assert.Equal(20, reloaded.scores.Length);
		Assert.Empty(Engine.errors);

		Restart();
		StartAtMenu();
		Assert.Equal("1", Profile.id);
		Assert.Equal(0, Profile.balance);
		Assert.Empty(Profile.scores);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the settings dialog. Each control, used with the cursor, puts its value into the profile (or its
	/// PlayerPrefs key), which takes effect at once: music and sound volume, mouse sensitivity, the tutorial, vsync,
	/// quick transitions, the video panels, the start track, the colour-blind palettes. After quitting, the next
	/// start applies the saved values and the dialog shows them again.
	/// </summary>
	[Fact]
	public void SettingsDialogValuesTakeEffectAreSavedAndComeBackOnTheNextStart()
	{
		StartAtMenu();
		Profile.AddToBalance(5000);
		Profile.PurchaseProduct(ProductNamed("Music"));
		Profile.PurchaseProductUpgrade(ProductNamed("Music"));
		Open("Settings");
		AudioSource music = Settings<MusicSettings>.Instance.GetComponent<AudioSource>();
		LockedCursorMover cursor = Settings<GlobalHudSettings>.Instance.cursorSettings.cursor;
		LetterboxRenderController panels = Object.FindObjectOfType<LetterboxRenderController>();

		Drag("MusicVolumeSlider", 0.25f);
		Assert.Equal(0.25f, Profile.musicVolume, 2);
		Assert.Equal(0.25f, music.volume, 2);
		Drag("SfxVolumeSlider", 0.5f);
		Assert.Equal(0.5f, Profile.sfxVolume, 2);
		Assert.Equal(0.5f, Settings<SfxSettings>.Instance.PlaySound("ModalHover").audio.volume, 2);
		Drag("SensitivitySlider", 0.75f);
		Assert.Equal(1.5f, Profile.mouseSensitivity, 2);
		Assert.Equal(1.5f, cursor.sensitivity, 2);

		Assert.True(Profile.showTutorial);
		Click("TutorialSwitch");
		Assert.False(Profile.showTutorial);
		Click("VSyncSwitch");
		Assert.Equal(2, Profile.vsync);
		Assert.Equal(2, QualitySettings.vSyncCount);
		Click("QuickTransitionsSwitch");
		Assert.True(Settings<GameplaySettings>.Instance.isQuickTransitionMode);
		Assert.True(panels.letterboxRenderLeft.renderer.enabled);
		Click("VideoPanelsSwitch");
		Assert.False(Profile.showVideoPanels);
		Assert.False(panels.letterboxRenderLeft.renderer.enabled);

		Click("Track3Label");
		Assert.Equal(2, Profile.startTrack);
		Assert.Equal("Track3", music.clip.name);
		Assert.Equal(1f, Named("Track3Label").GetComponent<TextMesh>().color.a, 2);
		Click("Track4Label");
		Assert.Equal(2, Profile.startTrack);
		Click("Track2Label");
		Assert.Equal(1, Profile.startTrack);
		Click("Track3Label");
		Assert.Equal(2, Profile.startTrack);

		Click("Protanopia");
		Assert.Equal(COLORBLINDNESS_SETTING.PROTANOPIA, Profile.colorblindnessSetting);
		Assert.Contains(ColorManager.instance.GetPaletteId(), Game.guiManager.protanopiaColorPalettes);

		Click("FullScreenSwitch");
		Assert.Equal(0, PlayerPrefs.GetInt("FullScreen"));
		Drag("BrightnessSlider", 0.5f);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Brightness"), 2);

		Click("BackButton");
		Click("QuitButton");
		Assert.True(Engine.quitRequested);
		Assert.Empty(Engine.errors);

		Restart();
		StartAtMenu();
		Run(2f);
		Assert.Equal(2, QualitySettings.vSyncCount);
		Assert.Equal(0.25f, Settings<MusicSettings>.Instance.GetComponent<AudioSource>().volume, 2);
		Assert.Equal("Track3", Settings<MusicSettings>.Instance.GetComponent<AudioSource>().clip.name);
		Assert.Equal(1.5f, Settings<GlobalHudSettings>.Instance.cursorSettings.cursor.sensitivity, 2);
		Assert.Contains(ColorManager.instance.GetPaletteId(), Game.guiManager.protanopiaColorPalettes);
		Assert.False(Object.FindObjectOfType<LetterboxRenderController>().letterboxRenderLeft.renderer.enabled);
		Assert.True(Settings<GameplaySettings>.Instance.isQuickTransitionMode);

		Open("Settings");
		Assert.Equal(0.25f, Named("MusicVolumeSlider").GetComponent<Slider>().currentValue, 2);
		Assert.Equal(0.5f, Named("SfxVolumeSlider").GetComponent<Slider>().currentValue, 2);
		Assert.Equal(1.5f, Named("SensitivitySlider").GetComponent<Slider>().currentValue, 2);
		Assert.False(Named("TutorialSwitch").GetComponent<Switch>().isActivated);
		Assert.True(Named("VSyncSwitch").GetComponent<Switch>().isActivated);
		Assert.True(Named("QuickTransitionsSwitch").GetComponent<Switch>().isActivated);
		Assert.False(Named("VideoPanelsSwitch").GetComponent<Switch>().isActivated);
		Assert.True(Named("Track3Marker").GetComponent<Renderer>().enabled);
		Assert.False(Named("Track1Marker").GetComponent<Renderer>().enabled);
		ColorBlindnessSettings colours = Object.FindObjectOfType<ColorBlindnessSettings>();
		Assert.Equal(Named("Protanopia").transform.Find("Icon").position.y, colours.selector.position.y, 3);
		Assert.False(Named("FullScreenSwitch").GetComponent<Switch>().isActivated);
		Assert.Equal(0.5f, Named("BrightnessSlider").GetComponent<Slider>().currentValue, 2);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the progress dialog. It counts the items unlocked; without a game played it shows a message instead of
	/// the stats; after games the page buttons step through last play, best play and lifetime (wrapping round); the
	/// checkpoint picker offers the levels reached, and the chosen one is where the next game starts.
	/// </summary>
	[Fact]
	public void ProgressDialogShowsItemsStatPagesAndSetsTheStartCheckpoint()
	{
		StartAtMenu();
		Open("Progress");
		ProgressModalContent page = Object.FindObjectOfType<ProgressModalContent>();
		int total = Settings<ProductSettings>.Instance.GetTotalItems();
		Assert.Equal("1/" + total + " items unlocked", page.subtitle.text);
		Assert.True(page.noStatMessage.activeSelf);
		Assert.False(page.stats.gameObject.activeSelf);
		Click("BackButton");
		Click("CloseButton");

		Profile.AddToBalance(5000);
		Profile.PurchaseProduct(ProductNamed("Music"));
		Profile.PurchaseProductUpgrade(ProductNamed("Music"));
		Profile.AddScore(Played(5000, 30, 8, 1, 1, 20, 10, 100, PowerupType.Bomb, PowerupType.Bomb, PowerupType.Bomb));
		Profile.SetHighestLevelReached(30);
		Profile.AddScore(Played(3000, 3, 0, 0, 0, 12, 14, 50, PowerupType.SlowMo, PowerupType.SlowMo));
		Open("Progress");
		page = Object.FindObjectOfType<ProgressModalContent>();
		Assert.Equal("3/" + total + " items unlocked", page.subtitle.text);
		Assert.False(page.noStatMessage.activeSelf);
		ProgressStatDisplay stats = page.stats;
		Assert.Equal("LAST PLAY", stats.statRangeTitle.text);
		Assert.Equal("3,000", Stat(stats, "Score"));
		Assert.Equal("0.00%", Stat(stats, "Accuracy"));
		Assert.Equal("SLOW MO", Stat(stats, "FavoritePowerup"));
		Click("NextRange");
		Assert.Equal("BEST PLAY", stats.statRangeTitle.text);
		Assert.Equal("5,000", Stat(stats, "Score"));
		Assert.Equal("30", Stat(stats, "Level"));
		Assert.Equal("80.00%", Stat(stats, "Accuracy"));
		Click("NextRange");
		Assert.Equal("LIFETIME", stats.statRangeTitle.text);
		Assert.Equal("4,000", Stat(stats, "Score"));
		Assert.Equal("BOMB SWEEP", Stat(stats, "FavoritePowerup"));
		Click("NextRange");
		Assert.Equal("LAST PLAY", stats.statRangeTitle.text);
		Click("PreviousRange");
		Assert.Equal("LIFETIME", stats.statRangeTitle.text);

		Assert.True(Named("Checkpoint1Marker").GetComponent<Renderer>().enabled);
		Click("Checkpoint50Label");
		Assert.Equal(1, Profile.startLevel);
		Click("Checkpoint25Label");
		Assert.Equal(25, Profile.startLevel);
		Assert.True(Named("Checkpoint25Marker").GetComponent<Renderer>().enabled);
		Assert.False(Named("Checkpoint1Marker").GetComponent<Renderer>().enabled);
		Assert.True(Profile.CheckIfAchievementEarned(Settings<AchievementSettings>.Instance.GetAchievementByGuid("achievement-checkpoint")));
		Click("BackButton");
		Click("CloseButton");
		Assert.Empty(Engine.errors);

		Profile.showTutorial = false;
		Click("PlayButton");
		Assert.True(RunUntil(() => !Game.CheckIfAttractMode() && Settings<ProgressionSettings>.Instance.currentLevel == 25, 10f));
	}

	static string Stat(ProgressStatDisplay stats, string name)
	{
		foreach (ProgressStatPositionInfo info in stats.statInfos)
		{
			if (info.name == name) return info.display.valueText.text;
		}
		return null;
	}

	/// <summary>
	/// Job: the rank shield on the title. It names the rank of the MG earned over all time and the MG still needed
	/// for the next one, plays its rank-up animation when the rank changes, does not drop when MG is spent, and shows
	/// no count-down at the top rank.
	/// </summary>
	[Fact]
	public void RankShieldShowsTheRankAndTheMGToTheNext()
	{
		StartAtMenu();
		RankShield shield = Object.FindObjectOfType<RankShield>();
		Assert.Equal("Intern", shield.title.text);
		Assert.Equal("  Next Rank in 5,000 MG", shield.next.text);
		Run(1f);
		Assert.False(shield.animation.isPlaying);

		Profile.AddToBalance(6000);
		Engine.Step(Program.FrameTime);
		Assert.Equal("Resident", shield.title.text);
		Assert.Equal("  Next Rank in 19,000 MG", shield.next.text);
		Assert.True(shield.animation.isPlaying);

		Profile.PurchaseProduct(ProductNamed("Colors"));
		Run(1f);
		Assert.Equal(5000, Profile.balance);
		Assert.Equal("Resident", shield.title.text);
		Assert.Equal("  Next Rank in 19,000 MG", shield.next.text);
		Assert.False(shield.animation.isPlaying);

		Profile.AddToBalance(500000);
		Engine.Step(Program.FrameTime);
		Assert.Equal("Chief", shield.title.text);
		Assert.Equal("", shield.next.text);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// The best and lifetime data a finished game updates: best play keeps each figure's maximum over the games, and
	/// its accuracy from one game (the most accurate); lifetime keeps running means (integer ones truncate) and the
	/// powerup used most over all games; the game count grows by one.
	/// </summary>
	[Fact]
	public void BestPlayKeepsMaximaAndLifetimeKeepsMeansOverGames()
	{
		StartAtMenu();
		PlayerProfile profile = Profile;
		profile.AddScore(Played(1000, 5, 8, 1, 1, 20, 10, 100, PowerupType.Bomb, PowerupType.Bomb, PowerupType.Bomb, PowerupType.Bomb));
		profile.AddScore(Played(3000, 3, 3, 0, 1, 12, 14, 50, PowerupType.SlowMo, PowerupType.SlowMo));
		profile.AddScore(Played(500, 4, 2, 2, 2, 2, 1, 11, PowerupType.ExtraLife));

		ScoreData best = profile.bestScoreData;
		Assert.Equal(3000UL, best.finalScore);
		Assert.Equal(5, best.levelReached);
		Assert.Equal(20, best.highCombo);
		Assert.Equal(14, best.averageCombo);
		Assert.Equal(100, best.mgEarned);
		Assert.Equal(0.8f, best.GetAccuracy(), 3);
		Assert.Equal(8, best.numSameColorEnemiesHit);
		Assert.Equal(PowerupType.Bomb, best.favoritePowerup);

		ScoreData lifetime = profile.lifetimeScoreData;
		Assert.Equal(3, profile.totalScores);
		Assert.Equal(1500UL, lifetime.finalScore);
		Assert.Equal(4, lifetime.levelReached);
		Assert.Equal(11, lifetime.highCombo);
		Assert.Equal(8, lifetime.averageCombo);
		Assert.Equal(53, lifetime.mgEarned);
		Assert.Equal(PowerupType.Bomb, lifetime.favoritePowerup);
		Assert.Equal(3, profile.scores.Count);
		Assert.Equal(500UL, profile.GetMostRecentScoreData().finalScore);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Best play keeps the most inputs, shield impacts and shield impact kills of any game, each from its own count.
	/// </summary>
	[Fact]
	public void BestPlayKeepsTheMostInputsAndShieldImpactsOfAnyGame()
	{
		StartAtMenu();
		ScoreData first = Played(1000, 5, 8, 1, 1, 20, 10, 100, PowerupType.Bomb);
		first.numPrimaryInputs = 120;
		first.numShieldImpacts = 30;
		first.numShieldImpactKills = 25;
		ScoreData second = Played(3000, 3, 3, 0, 1, 12, 14, 50, PowerupType.SlowMo);
		second.numPrimaryInputs = 90;
		second.numShieldImpacts = 40;
		second.numShieldImpactKills = 5;
		Profile.AddScore(first);
		Profile.AddScore(second);

		ScoreData best = Profile.bestScoreData;
		Assert.Equal(120, best.numPrimaryInputs);
		Assert.Equal(40, best.numShieldImpacts);
		Assert.Equal(25, best.numShieldImpactKills);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// The start level rules: the chosen start level holds while it is within the levels and the last mode played was
	/// not Pro (those start at 1); the highest level reached only rises, unless overridden, which moves the start
	/// level with it.
	/// </summary>
	[Fact]
	public void StartLevelFollowsTheCheckpointWithinTheLevelsAndNotAfterPro()
	{
		StartAtMenu();
		PlayerProfile profile = Profile;
		Assert.Equal(1, profile.GetStartLevel());
		profile.SetHighestLevelReached(30);
		profile.SetHighestLevelReached(10);
		Assert.Equal(30, profile.highestLevelReached);
		profile.SetStartLevel(25);
		Assert.Equal(25, profile.GetStartLevel());

		profile.SetLastChallengeModePlayed(LevelType.Pro);
		Assert.Equal(1, profile.GetStartLevel());
		profile.SetLastChallengeModePlayed(LevelType.Flood);
		Assert.Equal(25, profile.GetStartLevel());

		profile.SetStartLevel(Settings<ProgressionSettings>.Instance.numLevels + 1);
		Assert.Equal(1, profile.GetStartLevel());
		profile.SetStartLevel(Settings<ProgressionSettings>.Instance.numLevels);
		Assert.Equal(Settings<ProgressionSettings>.Instance.numLevels, profile.GetStartLevel());

		profile.OverrideHighestLevelReached(5);
		Assert.Equal(5, profile.highestLevelReached);
		Assert.Equal(5, profile.GetStartLevel());
		Assert.Empty(Engine.errors);
	}
}
