using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Game scene (loaded additively by the menu's AttractModeStarter or by the GUI scene) and the gameplay
/// settings objects that live under the global "Settings" root.
/// </summary>
public static partial class Scenes
{
	// ---- Layout of the play field (world units, z = 0; the orthographic "Game Camera" sees x -53..53, y -30..30).

	const float GameScreenTop = 30f;
	const float GameScreenBottom = -30f;
	const float GameWallX = 55f;
	const float GameShieldY = -21f;

	/// <summary>
	/// Pill pools of EnemyController, in the order of gaps.md section 5: the colour pills (one per player colour),
	/// then the tablet, the anti-powerup and the finale firework.
	/// </summary>
	const int GameTabletIndex = 2;

	/// <summary>
	/// Layer of the tablets, the only layer the gunship's tablet collector takes (pills and powerups are on the
	/// default layer, the one the gunship crashes into).
	/// </summary>
	const int GameTabletLayer = 9;

	/// <summary>
	/// Powerup prefabs in the order of PowerupManager.powerupPrefabs (0 Bomb .. 6 TabletSwitch), made with the settings
	/// (PowerupSettings lists them by product name) and used again by the Game scene.
	/// </summary>
	static Powerup[] s_GamePowerups;

	/// <summary>
	/// Product names of the powerups, as ProductSettings names them (PowerupSettings looks them up by name).
	/// </summary>
	static readonly string[] GamePowerupProducts = { "Bomb", "Lightning", "Slow Mo", "Invincibility", null, "Big Head", "Tabletizer" };

	/// <summary>
	/// Set by the host: the address of the scores server on this machine, for the score manager's scoresUrl; null
	/// keeps the one the script names.
	/// </summary>
	public static string scoresUrl;

	/// <summary>
	/// The gameplay settings under the global settings root: game tuning, gameplay, progression, powerups, time,
	/// colours and input.
	/// </summary>
	internal static void GameplaySettingsObjects(Transform root)
	{
		// Points on the scale of the local boards' seeded rows (2.5 M to 30 M): a good game of a few levels earns a
		// place there, and with it the name entry.
		GameSettings game = Add<GameSettings>("GameSettings", root);
		game.pillDeathScoreValue = 1000;
		game.pillDeathComboScoreValue = 10000;
		game.shieldKillScoreValue = 5000;
		game.tabletPatternKillPointBonus = 50000;
		game.levelAdvanceBonus = 100000;
		game.maxComboBonus = 100000;
		game.maxLivesBonus = 500000;
		game.milligramsPerTablet = 10;
		game.pillSaveAddOrMul = false;
		game.pillSaveBonus = 1.5f;
		game.shouldReportPointsImmediately = true;
		game.scoreLerpSpeed = 0.2f;
		game.pointDisplayDelta = 4f;
		game.pointDisplaySeconds = 1f;
		game.levelStatDisplayDelay = 0.5f;
		game.numComboStages = 3;
		game.comboStageLengths = new int[] { 5, 5, 10 };
		game.comboMultiplier = 0.1f;
		game.overrideGameCombo = false;
		game.overrideComboLength = 0;
		game.numLives = 3;
		game.maxLives = 5;
		game.fragsToExtraLife = 30;
		game.allHitsAreFrags = false;
		game.bombsGiveFrags = false;
		game.numColors = 2;
		game.intakeRadius = 2f;
		game.reprieveDuration = 2f;
		game.shouldNotFadeToWhite = false;
		game.pillsUseGravity = false;
		game.pillMass = 1f;
		game.pillDrag = 0f;
		game.pillAngularDrag = 0.5f;
		game.pillFragmentForce = 20f;
		game.sideForceMax = 0.2f;
		game.wallBounceForce = 12f;
		game.tabletMass = 2f;
		game.tabletFlashPercentage = 8f;
		game.powerupFrequency = 10;
		game.powerupDropForce = 4f;
		game.dontUsePowerups = false;
		game.powerupClearNoCombo = false;
		game.powerupSlowMoNoCombo = false;
		game.powerupInvincibleNoCombo = false;
		game.bombChain = true;
		game.bombChainTime = 0.2f;
		game.bombRadius = 8f;
		game.levelUpPauseDuration = 0.5f;
		game.levelUpPausePosPercent = 0.3f;
		game.levelUpTweenDuration = 1f;
		game.levelUnlockProduct = GameCopyProduct(root, "Level Unlock");
		game.shakeTime = 0.5f;
		game.shakePositionMagnitude = 1f;
		game.shakeRotationMagnitude = 1f;
		game.smallShakeTime = 0.2f;
		game.smallShakePositionMagnitude = 0.3f;
		game.smallShakeRotationMagnitude = 0.3f;

		GameplaySettings gameplay = Add<GameplaySettings>("GameplaySettings", root);
		gameplay.unusedPowerupTabletCount = 6;
		gameplay.bonusLevelName = "Tablet Frenzy";
		gameplay.levelEndTabletCount = 12;
		gameplay.levelEndTabletSpeed = 6;
		gameplay.tabletsInAFountain = 5;
		gameplay.tabletFountainForce = 20f;
		gameplay.tabletFountainGravity = 10f;
		gameplay.pillRainColorChangeFrequency = 0.1f;
		gameplay.shouldAllowFragLoss = true;
		gameplay.gameOverTabletDuration = 10f;
		gameplay.gameOverTabletCount = 20;
		gameplay.maxGameOverTabletsOnScreen = 8;
		gameplay.gameOverTabletWorthDivisor = 10000f;
		gameplay.gameOverTabletSpeed = 6f;
		gameplay.beatGameCallout = "YOU WIN";
		gameplay.finaleDuration = 20f;
		gameplay.finaleBonusTabletSpawnTimeStart = 0.5f;
		gameplay.finaleBonusTabletSpawnTimeFinish = 0.1f;
		gameplay.finaleFireworkSpawnTimeStart = 3f;
		gameplay.finaleFireworkSpawnTimeFinish = 1f;
		gameplay.finaleFireworkBombRadius = 10f;
		gameplay.pillsToKillForExtraLife = 40;
		gameplay.setupDuration = 1f;
		gameplay.challengeDeathDuration = 2f;
		gameplay.playerDeathDuration = 2f;
		gameplay.reprieveDuration = 2f;
		gameplay.reprieveInputDelay = 0.5f;
		gameplay.tabletExistTimeModifier = 1.5f;
		gameplay.tabletPointValue = 5000;
		gameplay.rainbowClearLabel = "Rainbow Clear";
		gameplay.rainbowClearBonus = 200000;
		gameplay.bigHeadPercentShrinkGrowPercentage = 0.2f;
		gameplay.tabletFrenzySpeed = 600f;
		gameplay.maxComboLength = 20;
		gameplay.comboLossCalloutThreshold = 5;
		gameplay.electricityCountsToCombo = true;
		gameplay.singleColorBurstCountsToCombo = true;

		// A hundred levels (the checkpoints 25 / 50 / 75 and the limit 100 are fixed in the code), faster and fuller up
		// to level 8; the last entry of a table serves every level past it. Every third level played is special: a
		// powerup level, then each challenge type in turn (meeting one in a game unlocks that challenge).
		ProgressionSettings progression = Add<ProgressionSettings>("ProgressionSettings", root);
		progression.numLevels = 100;
		progression.numChallengeLevels = 5;
		progression.proChallengeUnlockLevel = 5;
		progression.noDeath = false;
		progression.allowSpecialGameplay = false;
		progression.levelTypeSequence = new LevelType[]
		{
			LevelType.Normal, LevelType.Normal, LevelType.Power, LevelType.Normal, LevelType.Normal, LevelType.Flood,
			LevelType.Normal, LevelType.Normal, LevelType.Acceleration, LevelType.Normal, LevelType.Normal, LevelType.Minefield,
			LevelType.Normal, LevelType.Normal, LevelType.Reaction,
		};
		ProgressionSettings.LevelTable table = new ProgressionSettings.LevelTable();
		table.type = LevelType.Normal;
		table.levels = new LevelValues[]
		{
			GameLevel(500f, 0f, 8, 4, 0),
			GameLevel(550f, 0.05f, 10, 5, 1),
			GameLevel(600f, 0.1f, 12, 6, 1),
			GameLevel(700f, 0.1f, 14, 7, 2),
			GameLevel(800f, 0.15f, 16, 8, 2),
			GameLevel(900f, 0.15f, 18, 9, 2),
			GameLevel(1000f, 0.2f, 20, 10, 3),
			GameLevel(1100f, 0.2f, 22, 12, 3),
		};
		table.challengeLevels = new LevelValues[]
		{
			GameLevel(550f, 0.05f, 10, 5, 1),
			GameLevel(650f, 0.1f, 12, 6, 1),
			GameLevel(750f, 0.15f, 14, 7, 2),
		};
		// Minefield challenges also drop anti-powerups (two at a time) among the pills.
		ProgressionSettings.LevelTable minefield = new ProgressionSettings.LevelTable();
		minefield.type = LevelType.Minefield;
		minefield.levels = table.levels;
		minefield.challengeLevels = new LevelValues[] { GameLevel(550f, 0.05f, 10, 5, 1), GameLevel(650f, 0.1f, 12, 6, 1) };
		foreach (LevelValues level in minefield.challengeLevels) level.numAntiPowerups = 2;
		progression.levelTables = new ProgressionSettings.LevelTable[] { table, minefield };

		PowerupSettings powerups = Add<PowerupSettings>("PowerupSettings", root);
		powerups.defaultPowerupFrequency = 10;
		powerups.defaultBombRadius = 8;
		powerups.bombRadiusParticleSizeModifier = 0.5f;
		powerups.logic = powerups.gameObject.AddComponent<PowerupLogic>();
		s_GamePowerups = new Powerup[]
		{
			GamePowerupPrefab("PowerupBomb", PowerupType.Bomb, 3, 0f),
			GamePowerupPrefab("PowerupClear", PowerupType.Clear, 5, 0f),
			GamePowerupPrefab("PowerupSlowMo", PowerupType.SlowMo, 0, 5f),
			GamePowerupPrefab("PowerupInvincibility", PowerupType.Invincibility, 0, 5f),
			GamePowerupPrefab("PowerupExtraLife", PowerupType.ExtraLife, 1, 0f),
			GamePowerupPrefab("PowerupBigHead", PowerupType.BigHead, 0, 8f),
			GamePowerupPrefab("PowerupTabletSwitch", PowerupType.TabletSwitch, 3, 0f),
		};
		for (int i = 0; i < s_GamePowerups.Length; i++)
		{
			if (GamePowerupProducts[i] == null) continue;
			PowerupInfo info = new PowerupInfo(GamePowerupProducts[i]);
			info.powerup = s_GamePowerups[i];
			powerups.powerups.Add(info);
		}

		Add<TimeSettings>("TimeSettings", root);

		ColorSettings colors = Add<ColorSettings>("ColorSettings", root);
		colors.defaultPaletteCount = 2;

		InputSettings input = Add<InputSettings>("InputSettings", root);
		input.mouseSensitivityScale = 8f;
	}

	static LevelValues GameLevel(float pillSpeed, float bombProbability, int fragsNeeded, int pills, int tablets)
	{
		LevelValues level = new LevelValues();
		level.startAnimationDelayTime = 1f;
		level.pillSpeed = pillSpeed;
		level.bombProbability = bombProbability;
		level.powerupEmitTime = 6f;
		level.numFragsNeeded = fragsNeeded;
		level.numPills = pills;
		level.numTablets = tablets;
		level.numAntiPowerups = 0;
		return level;
	}

	/// <summary>
	/// A copy of the catalogue entry (same name and guid), as the inspector keeps a Product value.
	/// </summary>
	static Product GameCopyProduct(Transform root, string name)
	{
		ProductSettings catalogue = root.GetComponentInChildren<ProductSettings>();
		Product copy = new Product();
		copy.name = name;
		if (catalogue == null) return copy;
		foreach (Product p in catalogue.products)
		{
			if (p.name != name) continue;
			copy.guid = p.guid;
			copy.description = p.description;
			copy.type = p.type;
			copy.cost = p.cost;
			copy.data = p.data;
			copy.upgrades = p.upgrades;
		}
		return copy;
	}

	/// <summary>
	/// Game: the "Game" object with the GameManager and the controllers that find each other on it, the board
	/// (pill pools, player, shield, kill zone, walls), the shared effects, the game camera and the tutorial.
	/// </summary>
	static void Game()
	{
		GameObject root = new GameObject("Game");
		GameManager game = root.AddComponent<GameManager>();
		ParticleSystemManager particles = root.AddComponent<ParticleSystemManager>();
		PatternManager patterns = root.AddComponent<PatternManager>();
		PlayerLives lives = root.AddComponent<PlayerLives>();
		PowerupManager powerups = root.AddComponent<PowerupManager>();
		EnemyController enemies = root.AddComponent<EnemyController>();
		GameplayController gameplay = root.AddComponent<GameplayController>();
		LevelController levels = root.AddComponent<LevelController>();
		ScoreController scores = root.AddComponent<ScoreController>();
		ComboController combos = root.AddComponent<ComboController>();
		InputController inputs = root.AddComponent<InputController>();
		AttractMode attract = root.AddComponent<AttractMode>();
		ChallengeMode challenge = root.AddComponent<ChallengeMode>();
		LevelEndSpawnPatterns endPatterns = root.AddComponent<LevelEndSpawnPatterns>();

		game.enemies = enemies;
		game.gameplay = gameplay;
		game.levels = levels;
		game.scores = scores;
		game.combos = combos;
		game.inputs = inputs;
		game.lives = lives;
		game.powerups = powerups;
		game.patternManager = patterns;
		game.attractMode = attract;
		game.challengeMode = challenge;
		enemies.game = game;
		gameplay.game = game;
		levels.game = game;
		scores.game = game;
		combos.game = game;
		patterns.game = game;
		powerups.game = game;
		attract.game = game;
		challenge.game = game;

		// Menus launched by the game (MenuSettings of the menu scene).
		game.pauseMenu = GameMenu("Pause");
		game.gameOverMenu = GameMenu("Game Over");
		game.checkpointMenu = GameMenu("Checkpoint");
		challenge.challengeOverMenu = GameMenu("Challenge Over");

		ScoreManager scoreManager = Add<ScoreManager>("ScoreManager");
		scoreManager.statsTracked = new TrackedStat[] { scoreManager.gameObject.AddComponent<HighScore>(), scoreManager.gameObject.AddComponent<HighCombo>() };
		if (scoresUrl != null) scoreManager.scoresUrl = scoresUrl;
		Engine.MakePrefab(scoreManager.gameObject);
		game.scoreManagerPrefab = scoreManager;

		// Camera: orthographic, half height 30, looking along +z at the board.
		Camera camera = Add<Camera>("Game Camera", root.transform);
		camera.tag = "MainCamera";
		camera.orthographic = true;
		camera.orthographicSize = GameScreenTop;
		camera.transform.position = new Vector3(0f, 0f, -50f);
		camera.farClipPlane = 200f;
		// The menu cursor casts through this camera too: it leaves the title's and the modal's buttons to theirs.
		camera.cullingMask = ~((1 << UiLayer) | (1 << ModalLayer));
		camera.gameObject.AddComponent<CameraEffects>();
		game.gameCamera = camera;
		Camera videoPanels = Add<Camera>("Video Panel Camera", camera.transform);
		videoPanels.orthographic = true;
		videoPanels.orthographicSize = GameScreenTop;
		videoPanels.transform.localPosition = Vector3.zero;
		videoPanels.gameObject.SetActive(false);
		game.videoPanelCamera = videoPanels;

		Transform board = UiPoint("Board", root.transform, Vector3.zero);
		game.board = board.gameObject;
		Transform effects = UiPoint("Effects", root.transform, Vector3.zero);
		game.effects = effects.gameObject;

		// Board.
		Transform container = UiPoint("Enemies", board, Vector3.zero);
		enemies.enemyContainer = container;
		powerups.pillContainer = container;
		attract.pillContainer = container;

		BoxCollider emitter = Add<BoxCollider>("TopEmitter", board);
		emitter.transform.position = new Vector3(0f, GameScreenTop + 6f, 0f);
		// Three deep, so pills and powerups fly at z = -1.5, the depth of the gunship's guns.
		emitter.size = new Vector3(90f, 10f, 3f);
		emitter.enabled = false;
		enemies.topEmitter = emitter;
		enemies.topBound = UiPoint("TopBound", board, new Vector3(0f, GameScreenTop, 0f));
		enemies.bottomBound = UiPoint("BottomBound", board, new Vector3(0f, GameScreenBottom - 2f, 0f));
		gameplay.shieldLine = UiPoint("ShieldLine", board, new Vector3(0f, GameShieldY + 1f, 0f));
		gameplay.topLine = UiPoint("TopLine", board, new Vector3(0f, GameScreenTop, 0f));

		Player player = Add<Player>("Player", board);
		player.transform.localPosition = new Vector3(0f, GameShieldY - 4f, 0f);
		player.gameManager = game;
		player.playerCamera = camera;
		player.differentColors = 2;
		player.intakeRadius = 2f;
		attract.player = player;

		Shield shield = Add<Shield>("Shield", board);
		shield.transform.localPosition = new Vector3(0f, GameShieldY, 0f);
		BoxCollider shieldBox = shield.gameObject.AddComponent<BoxCollider>();
		shieldBox.size = new Vector3(120f, 2f, 10f);
		shieldBox.isTrigger = true;
		shield.gameManager = game;
		shield.CameraForClicking = camera;
		shield.warningFlasher = GameQuad("ShieldWarning", shield.transform, new Vector2(110f, 4f), new Color(1f, 0f, 0f, 0f));
		shield.maxAlpha = 0.5f;
		shield.maxYVel = 2f;

		KillZoneController killZone = Add<KillZoneController>("KillZone", board);
		killZone.transform.localPosition = new Vector3(0f, GameScreenBottom - 3f, 0f);
		killZone.gameObject.AddComponent<BoxCollider>().size = new Vector3(140f, 6f, 10f);
		killZone.gameManager = game;

		foreach (float side in new float[] { -1f, 1f })
		{
			Wall wall = Add<Wall>(side < 0f ? "LeftWall" : "RightWall", board);
			wall.transform.localPosition = new Vector3(side * GameWallX, 0f, 0f);
			wall.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 140f, 10f);
		}

		// Pill pools: colour pills 0..1, tablet, anti-powerup, finale firework.
		enemies.enemyPrefabs = new GameObject[]
		{
			GamePillPrefab("Pill0", 0),
			GamePillPrefab("Pill1", 1),
			GameTabletPrefab(),
			GameAntiPowerupPrefab(),
			GameFireworkPrefab(),
		};
		enemies.levelEndSpawnPatterns = endPatterns;
		enemies.initialSpawnCountPerArray = 5;
		enemies.enemyInstancesPerColor = 20;
		enemies.tabletIndex = GameTabletIndex;
		enemies.antiPowerupIndex = 3;
		enemies.finaleFireworkIndex = 4;

		endPatterns.patterns = new LevelEndSpawnPattern[6];
		for (int i = 0; i < endPatterns.patterns.Length; i++)
		{
			endPatterns.patterns[i] = new LevelEndSpawnPattern();
			endPatterns.patterns[i].type = (PatternType)i;
		}

		patterns.spawnOffsets = new int[] { GameTabletIndex };
		patterns.patterns = new Pattern[0];
		patterns.spawnPatterns = new Pattern[0];
		patterns.comboPatterns = new Pattern[0];
		patterns.rainbowPrefab = GameRainbowPrefab();

		ImpactImminent imminent = GameImminentPrefab();
		gameplay.imminentPrefab = imminent;
		EnemyAbsorber absorber = Add<EnemyAbsorber>("EnemyAbsorber");
		absorber.layers = -1;
		Engine.MakePrefab(absorber.gameObject);
		gameplay.absorberPrefab = absorber;

		// Powerups.
		powerups.powerupPrefabs = s_GamePowerups;
		powerups.electricEffectPrefab = GameElectricPrefab();
		powerups.extraLifeEffectPrefab = GameExtraLifePrefab();
		powerups.singleColorBurstPrefab = GameSingleColorBurstPrefab();
		powerups.tabletSwitchEffectPrefab = GameTabletSwitchPrefab();
		powerups.flashbangEffectPrefab = GameFlashbangPrefab();
		powerups.invincibilityColors = new Color[] { Color.red, Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta };
		powerups.invincibilityTimeoutColor = Color.white;
		powerups.invincibilityTimeout = 1.5f;
		powerups.invincibilityTimeoutFlashes = 3;
		powerups.slowMoScale = 0.4f;
		powerups.colorChangeSpeed = 2f;
		powerups.invincibilityOffset = 0.5f;

		// Demo autopilot.
		attract.startLevel = 1;
		attract.autopilotLerpSpeed = 0.25f;
		attract.currentHitDelay = 0.5f;
		attract.slowHitDelay = 0.8f;
		attract.fastHitDelay = 0.3f;
		attract.hitHeight = 22f;
		attract.timeout = 10f;
		attract.chanceOfHittingSpecialItem = 0.05f;

		GameEffects(particles, effects);

		game.tutorial = GameTutorial(root.transform, imminent);

		if (debug)
		{
			GameDebugObjects(root.transform, shield.warningFlasher.renderer.sharedMaterial);
		}
	}

	static MenuActionPair GameMenu(string menuId)
	{
		MenuActionPair pair = new MenuActionPair();
		pair.menuId = menuId;
		return pair;
	}

	/// <summary>
	/// The effects ParticleSystemManager moves to each burst: trails per colour, combo and shield bursts per colour,
	/// the shared no-combo, wall, shield, debug and bomb bursts, the frag pools and the rain hits.
	/// </summary>
	static void GameEffects(ParticleSystemManager particles, Transform effects)
	{
		particles.enemyTrailEmitters = new GameObject[] { GameParticles("Trail0", effects).gameObject, GameParticles("Trail1", effects).gameObject };
		particles.trailParticlesPerSecond = 10f;
		Transform rain = UiPoint("RainHits", effects, Vector3.zero);
		GameParticles("RainHit", rain);
		particles.rainHitController = rain.gameObject;
		particles.enemyShield = GameParticles("ShieldHit", effects).gameObject;
		particles.enemyWallPill = GameParticles("WallHit", effects).gameObject;
		particles.enemyNoCombo = GameParticles("NoCombo", effects).gameObject;
		particles.enemyCombos = new GameObject[] { GameParticles("Combo0", effects).gameObject, GameParticles("Combo1", effects).gameObject };
		particles.enemyColorShields = new GameObject[] { GameParticles("ShieldColor0", effects).gameObject, GameParticles("ShieldColor1", effects).gameObject };
		particles.debugParticles = GameParticles("Debug", effects).gameObject;
		particles.bombParticles = GameParticles("Bomb", effects).gameObject;
		ParticleSystem bombPowerup = GameParticles("BombPowerup", effects);
		ParticleSystemColorSwitcher switcher = bombPowerup.gameObject.AddComponent<ParticleSystemColorSwitcher>();
		switcher.colorsToUse = new PaletteColorType[] { PaletteColorType.Player1, PaletteColorType.Player2 };
		particles.bombPowerupParticles = bombPowerup.gameObject;
		// Coloured frags: pill colours 0 and 1, then the tablet family (colorOffset 2); one null frag.
		particles.enemyFrags = new GameObject[] { GameFragPrefab("Frag0"), GameFragPrefab("Frag1"), GameFragPrefab("FragTablet") };
		particles.nullFragObjects = new GameObject[] { GameFragPrefab("NullFrag") };
		particles.maxFrags = 6;
		Transform frags = UiPoint("Frags", effects, Vector3.zero);
		frags.gameObject.SetActive(false);
		particles.fragParentOff = frags;
	}

	/// <summary>
	/// The tutorial screen (off until the game starts it): two pills, their frags, the burst and shield effects and
	/// a points pop-up; its animation loops and calls the steps by event.
	/// </summary>
	static TutorialController GameTutorial(Transform parent, ImpactImminent imminent)
	{
		TutorialController tutorial = Add<TutorialController>("Tutorial", parent);
		tutorial.pill1 = GameBlock("TutorialPill1", tutorial.transform, new Vector3(-6f, 10f, 0f), new Vector3(2f, 4f, 2f), "Pill0");
		tutorial.pill2 = GameBlock("TutorialPill2", tutorial.transform, new Vector3(6f, 10f, 0f), new Vector3(2f, 4f, 2f), "Pill1");
		tutorial.frag1 = GameTutorialFrag("TutorialFrag1", tutorial.transform, new Vector3(-6f, 10f, 0f));
		tutorial.frag2 = GameTutorialFrag("TutorialFrag2", tutorial.transform, new Vector3(6f, 10f, 0f));
		tutorial.impactImminentPrefab = imminent;
		tutorial.fx1 = GameParticles("TutorialBurst", tutorial.transform).gameObject;
		tutorial.shieldCollisionFx = GameParticles("TutorialShieldHit", tutorial.transform).gameObject;
		tutorial.pRenderers = new ParticleRenderer[0];
		tutorial.popup = GamePopup("TutorialPopup", tutorial.transform, new Vector3(-6f, 14f, 0f));
		Label("TutorialText", tutorial.transform).text = "SHOOT THE PILLS OF YOUR COLOUR";

		// Each pass: the pills are shot and burst (100 points), come back, then the shield takes one while the
		// warning circles the other until it is gone; the pills come back at the end of the pass.
		AnimationClip clip = new AnimationClip("TutorialIn", 3f);
		UiEvent(clip, 1f, "ExplodePills");
		UiEvent(clip, 1.5f, "ResetPills");
		UiEvent(clip, 2f, "ShieldReaction");
		UiEvent(clip, 2.8f, "ShieldResetPill");
		AnimationClip clipOut = new AnimationClip("TutorialOut", 0.5f);
		UiEvent(clipOut, 0.5f, "ResetPills");
		Animation animation = tutorial.gameObject.AddComponent<Animation>();
		animation.playAutomatically = false;
		AnimateInOut loop = tutorial.gameObject.AddComponent<AnimateInOut>();
		loop.inAnimation = clip;
		loop.outAnimation = clipOut;
		loop.waitTime = 0.5f;
		loop.loop = true;
		loop.autoDestroy = false;
		tutorial.gameObject.SetActive(false);
		return tutorial;
	}

	static GameObject GameTutorialFrag(string name, Transform parent, Vector3 position)
	{
		TutorialPillExplode frag = Add<TutorialPillExplode>(name, parent);
		frag.transform.localPosition = position;
		frag.explosionForce = 10f;
		frag.explosionRadius = 5f;
		for (int i = 0; i < 2; i++)
		{
			Rigidbody piece = Add<Rigidbody>(name + "Piece" + i, frag.transform);
			piece.transform.localPosition = new Vector3(0f, i - 0.5f, 0f);
			piece.useGravity = false;
		}
		return frag.gameObject;
	}

	static PointsPopup GamePopup(string name, Transform parent, Vector3 position)
	{
		PointsPopup popup = Add<PointsPopup>(name, parent);
		popup.transform.localPosition = position;
		popup.scoreText = Label(name + "Score", popup.transform);
		popup.comboText = Label(name + "Combo", popup.transform);
		popup.anim = popup.gameObject.AddComponent<Animation>();
		popup.anim.clip = new AnimationClip("PointsRise", 1f);
		popup.anim.AddClip(popup.anim.clip, popup.anim.clip.name);
		popup.anim.playAutomatically = false;
		return popup;
	}

	// ---- Prefabs ----

	/// <summary>
	/// A pill of one player colour: Enemy (kills people, can be a bomb), body, box, renderer and frag effect.
	/// </summary>
	static GameObject GamePillPrefab(string name, int colorId)
	{
		GameObject pill = GameEnemyBody(name, new Vector3(2f, 4f, 2f));
		Enemy enemy = pill.AddComponent<Enemy>();
		enemy.colorId = colorId;
		enemy.killsPeople = true;
		enemy.explodyEffect = GameBlock("BombMark", pill.transform, Vector3.zero, new Vector3(2.5f, 2.5f, 2.5f), "BombMark");
		enemy.explodyEffect.SetActive(false);
		TriggerFragFx fx = pill.AddComponent<TriggerFragFx>();
		fx.colorOffset = 0;
		fx.fragIndex = 0;
		return Engine.MakePrefab(pill);
	}

	static GameObject GameTabletPrefab()
	{
		GameObject tablet = GameEnemyBody("Tablet", new Vector3(3f, 3f, 1f));
		tablet.layer = GameTabletLayer;
		Enemy enemy = tablet.AddComponent<Enemy>();
		enemy.colorId = 0;
		enemy.isTablet = true;
		tablet.AddComponent<KillEnemyAfterTime>();
		TriggerFragFx fx = tablet.AddComponent<TriggerFragFx>();
		fx.colorOffset = GameTabletIndex;
		return Engine.MakePrefab(tablet);
	}

	/// <summary>
	/// The anti-powerup pill: an Enemy marked as anti-powerup that is also a (monochrome) Powerup.
	/// </summary>
	static GameObject GameAntiPowerupPrefab()
	{
		GameObject anti = GameEnemyBody("AntiPowerup", new Vector3(3f, 3f, 3f));
		Enemy enemy = anti.AddComponent<Enemy>();
		enemy.colorId = 0;
		enemy.isAntiPowerup = true;
		Powerup powerup = anti.AddComponent<Powerup>();
		powerup.isAntiPowerup = true;
		powerup.type = PowerupType.Monochrome;
		powerup.data = new GenericVariable();
		TriggerFragFx fx = anti.AddComponent<TriggerFragFx>();
		fx.colorOffset = GameTabletIndex;
		return Engine.MakePrefab(anti);
	}

	/// <summary>
	/// The finale firework: an armed Enemy that, when shot, runs a random powerup effect of its list (a bomb, or the
	/// gunship for a few seconds).
	/// </summary>
	static GameObject GameFireworkPrefab()
	{
		GameObject firework = GameEnemyBody("FinaleFirework", new Vector3(3f, 3f, 3f));
		Enemy enemy = firework.AddComponent<Enemy>();
		enemy.colorId = 0;
		enemy.explodyEffect = GameBlock("FireworkMark", firework.transform, Vector3.zero, new Vector3(3.5f, 3.5f, 3.5f), "FireworkMark");
		enemy.explodyEffect.SetActive(false);
		FinaleFirework effect = firework.AddComponent<FinaleFirework>();
		FireworkEffect bomb = new FireworkEffect();
		bomb.type = PowerupType.Bomb;
		bomb.data = new GenericVariable();
		bomb.data.intValue = 3;
		FireworkEffect gunship = new FireworkEffect();
		gunship.type = PowerupType.Gunship;
		gunship.data = new GenericVariable();
		gunship.data.floatValue = 5f;
		effect.fireworkEffects = new FireworkEffect[] { bomb, gunship };
		TriggerFragFx fx = firework.AddComponent<TriggerFragFx>();
		fx.colorOffset = GameTabletIndex;
		return Engine.MakePrefab(firework);
	}

	/// <summary>
	/// A falling body tagged "Enemy" (walls bounce these): rigidbody (held while the game pauses), box collider
	/// and a renderer with a box mesh of the size, so its visibility follows the shape.
	/// </summary>
	static GameObject GameEnemyBody(string name, Vector3 size)
	{
		GameObject body = new GameObject(name);
		body.tag = "Enemy";
		body.AddComponent<Rigidbody>().useGravity = false;
		body.AddComponent<RigidbodyPauser>();
		body.AddComponent<BoxCollider>().size = size;
		GameMesh(body, name, size);
		return body;
	}

	static Powerup GamePowerupPrefab(string name, PowerupType type, int intValue, float floatValue)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<RigidbodyPauser>();
		go.AddComponent<SphereCollider>().radius = 2f;
		GameMesh(go, name, new Vector3(4f, 4f, 4f));
		Powerup powerup = go.AddComponent<Powerup>();
		powerup.type = type;
		powerup.data = new GenericVariable();
		powerup.data.intValue = intValue;
		powerup.data.floatValue = floatValue;
		powerup.data.type = floatValue != 0f ? SettingsControlType.Float : SettingsControlType.Int;
		// Powerups have no frag of their own.
		go.AddComponent<TriggerFragFx>().useShards = false;
		Engine.MakePrefab(go);
		return powerup;
	}

	/// <summary>
	/// Frag pieces flung by TriggerFragFx: a root with two pieces that carry bodies.
	/// </summary>
	static GameObject GameFragPrefab(string name)
	{
		GameObject frag = new GameObject(name);
		for (int i = 0; i < 2; i++)
		{
			GameObject piece = GameBlock(name + "Piece" + i, frag.transform, new Vector3(0f, i - 0.5f, 0f), new Vector3(1f, 1f, 1f), name);
			piece.AddComponent<Rigidbody>().useGravity = false;
		}
		return Engine.MakePrefab(frag);
	}

	/// <summary>
	/// The bonus flash after a whole tablet pattern is shot: plays its clip once and goes.
	/// </summary>
	static GameObject GameRainbowPrefab()
	{
		GameObject rainbow = new GameObject("RainbowClear");
		Animation animation = rainbow.AddComponent<Animation>();
		animation.clip = new AnimationClip("RainbowClear", 1f);
		animation.AddClip(animation.clip, animation.clip.name);
		animation.playAutomatically = true;
		rainbow.AddComponent<AutodestructAnimation>();
		return Engine.MakePrefab(rainbow);
	}

	/// <summary>
	/// The warning that circles a pill of the wrong colour in the shield: three markers around it.
	/// </summary>
	static ImpactImminent GameImminentPrefab()
	{
		ImpactImminent imminent = Add<ImpactImminent>("ImpactImminent");
		imminent.indicators = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			float angle = i * 120f * Mathf.Deg2Rad;
			imminent.indicators[i] = GameQuad("ImminentMarker" + i, imminent.transform, new Vector2(1f, 1f), Color.white).gameObject;
			imminent.indicators[i].transform.localPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
		}
		imminent.radius = 8f;
		imminent.targetRadius = 4f;
		imminent.movementSpeed = 0.5f;
		imminent.spinSpeed = 5f;
		Engine.MakePrefab(imminent.gameObject);
		return imminent;
	}

	static ElectricEffect GameElectricPrefab()
	{
		ElectricEffect electric = Add<ElectricEffect>("ElectricEffect");
		electric.destructionSpeed = 2f;
		GameParticles("ElectricSparks", electric.transform);
		Engine.MakePrefab(electric.gameObject);
		return electric;
	}

	/// <summary>
	/// The extra-life orb that flies to the life indicators: its trail particles play until it arrives; a child
	/// takes the player colour; a flash is left on the indicator.
	/// </summary>
	static ExtraLifeEffect GameExtraLifePrefab()
	{
		LifeIndicatorFlash flash = Add<LifeIndicatorFlash>("LifeIndicatorFlash");
		flash.additive = GameQuad("FlashAdditive", flash.transform, new Vector2(3f, 3f), Color.clear);
		flash.lightQuad = GameQuad("FlashLight", flash.transform, new Vector2(2f, 2f), Color.clear);
		Engine.MakePrefab(flash.gameObject);

		ExtraLifeEffect effect = Add<ExtraLifeEffect>("ExtraLifeEffect");
		effect.particles = effect.gameObject.AddComponent<ParticleSystem>();
		effect.particles.startLifetime = 0.5f;
		effect.particles.emissionRate = 20f;
		effect.flashPrefab = flash;
		ColorIdMaterialChanger color = GameBlock("ExtraLifeOrb", effect.transform, Vector3.zero, new Vector3(2f, 2f, 2f), "ExtraLifeOrb").AddComponent<ColorIdMaterialChanger>();
		color.materials = new Material[] { GameMaterial("ExtraLife0"), GameMaterial("ExtraLife1") };
		Engine.MakePrefab(effect.gameObject);
		return effect;
	}

	static SingleColorBurst GameSingleColorBurstPrefab()
	{
		SingleColorBurst burst = Add<SingleColorBurst>("SingleColorBurst");
		burst.colorizedQuads = new Quad[] { GameQuad("BurstBand", burst.transform, new Vector2(110f, 3f), Color.white) };
		burst.particles = GameParticles("BurstParticles", burst.transform);
		burst.effectTime = 2f;
		burst.colorOne = PaletteColorType.Player1;
		burst.colorTwo = PaletteColorType.Player2;
		Engine.MakePrefab(burst.gameObject);
		return burst;
	}

	/// <summary>
	/// The puff where a pill turns into tablets: plays once and removes itself.
	/// </summary>
	static ParticleSystem GameTabletSwitchPrefab()
	{
		ParticleSystem puff = Add<ParticleSystem>("TabletSwitchEffect");
		puff.loop = false;
		puff.duration = 0.5f;
		puff.startLifetime = 0.5f;
		puff.gameObject.AddComponent<AutodestructParticles>().particles = puff;
		Engine.MakePrefab(puff.gameObject);
		return puff;
	}

	static FlashbangEffect GameFlashbangPrefab()
	{
		FlashbangEffect flash = Add<FlashbangEffect>("FlashbangEffect");
		flash.flash = GameQuad("FlashWhite", flash.transform, new Vector2(120f, 70f), Color.white);
		flash.copy = GameQuad("FlashCopy", flash.transform, new Vector2(120f, 70f), Color.white);
		flash.flashbangLength = 2f;
		flash.recoverTime = 2f;
		Engine.MakePrefab(flash.gameObject);
		return flash;
	}

	// ---- Small builders of the Game scene ----

	static Material GameMaterial(string name)
	{
		Material material = new Material(Shader.Find("Diffuse"));
		material.name = name;
		return material;
	}

	/// <summary>
	/// A renderer with a blank box mesh of the size (so the renderer's bounds are the shape's).
	/// </summary>
	static void GameMesh(GameObject go, string name, Vector3 size)
	{
		Vector3 e = size * 0.5f;
		Mesh mesh = new Mesh();
		mesh.name = name;
		mesh.vertices = new Vector3[] { -e, e };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterial = GameMaterial(name);
	}

	static GameObject GameBlock(string name, Transform parent, Vector3 localPosition, Vector3 size, string material)
	{
		GameObject block = new GameObject(name);
		block.transform.parent = parent;
		block.transform.localPosition = localPosition;
		GameMesh(block, material, size);
		return block;
	}

	static Quad GameQuad(string name, Transform parent, Vector2 size, Color color)
	{
		Quad quad = Add<Quad>(name, parent);
		quad.size = size;
		quad.color = color;
		quad.renderer.sharedMaterial = GameMaterial(name);
		return quad;
	}

	/// <summary>
	/// A burst emitter: particles only when the game emits or plays them; held while the game pauses.
	/// </summary>
	static ParticleSystem GameParticles(string name, Transform parent)
	{
		ParticleSystem system = Add<ParticleSystem>(name, parent);
		system.playOnAwake = false;
		system.loop = false;
		system.emissionRate = 0f;
		system.startLifetime = 0.5f;
		system.duration = 0.5f;
		system.gameObject.AddComponent<ParticleSystemPauser>();
		return system;
	}
}
