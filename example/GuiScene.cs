using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The GameGUI scene (the HUD, loaded additively by the game) and the HUD-wide settings that exist before it.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The combo bar's atlas: meta.image of data/atlas.json, the name the atlas is found by.
	/// </summary>
	const string ComboBarAtlas = "combobar.png";

	/// <summary>
	/// The HUD is laid out on a 16 x 9 screen and scaled to the game's world (an orthographic camera of size 30).
	/// </summary>
	const float HudScale = 30f / 4.5f;

	/// <summary>
	/// TextureSettings with the combo bar atlas. Its frames are parsed from the JSON here, through the atlas's own
	/// LoadMeta, since TextureSettings parses them only in the editor and a player keeps them serialized.
	/// </summary>
	internal static void HudSettingsObjects(Transform root)
	{
		TextureSettings textures = Add<TextureSettings>("TextureSettings", root);
		TextureAtlas atlas = new TextureAtlas();
		atlas.meta = Text("atlas.json");
		atlas.texture = new Texture2D(1, 1);
		atlas.texture.name = "ComboBarAtlas";
		atlas.material = UiMaterial("ComboBarAtlas");
		atlas.material.mainTexture = atlas.texture;
		atlas.LoadMeta();
		textures.atlases = new List<TextureAtlas> { atlas };
	}

	/// <summary>
	/// GameGUI: the HUD (score, pills, combo bar, level, lives, progression, pop-ups, callouts, death and game-over
	/// screens, level-up), the game cursor and the gunship, its own camera (replaced by "Game Camera"), and the
	/// palettes (ColorManager).
	/// </summary>
	static void GameGUI()
	{
		Camera guiCamera = Add<Camera>("GUI Camera");
		guiCamera.orthographic = true;
		guiCamera.orthographicSize = 30f;
		guiCamera.transform.position = Vector3.zero;

		GuiColorManager();

		GameGUIManager gui = Add<GameGUIManager>("GameGUI");
		Transform hud = gui.transform;
		// ReparentCamera keeps this as the HUD's offset from "Game Camera": 10 in front of it.
		hud.position = new Vector3(0f, 0f, 10f);
		hud.localScale = Vector3.one * HudScale;
		gui.gameCamera = guiCamera;

		gui.score = GuiLabel("Score", hud, "0", new Vector3(-7f, 4f, 0f));
		gui.level = GuiLabel("PillCount", hud, "0", new Vector3(-7f, 3.4f, 0f));
		gui.fragsRemaining = GuiLabel("PillsLeft", hud, "0", new Vector3(-7f, 2.8f, 0f));
		gui.hitsNeeded = GuiLabel("PillsLeftCaption", hud, "LEFT", new Vector3(-6f, 2.8f, 0f));
		gui.attractMode = GuiLabel("AttractMode", hud, "DEMO", new Vector3(0f, 3.5f, 0f));
		gui.attractMode.renderer.enabled = false;
		gui.tabFrenzyText = GuiLabel("TabletFrenzy", hud, "TABLET FRENZY", new Vector3(-7f, 2.2f, 0f));
		gui.tabFrenzyText.renderer.enabled = false;
		gui.tabFrenzyNumber = GuiLabel("TabletFrenzyCount", hud, "0", new Vector3(-7f, 1.6f, 0f));
		gui.tabFrenzyNumber.renderer.enabled = false;

		gui.comboPhraseFile = Text("combo-phrases.txt");
		gui.maxComboMessage = "MAX COMBO";
		gui.comboBar = GuiComboBar(gui, hud);
		gui.combo = gui.comboBar.comboText;
		gui.levelIndicator = GuiLevelIndicator(hud);
		gui.lifeIndicators = GuiLifeIndicators(gui, hud);
		gui.mgCounter = GuiMgCounter(hud);

		// Palette ids of GuiColorManager: 0 white, 1..8 the levels, then two per kind of colour blindness.
		gui.whiteColorPalette = 0;
		gui.defaultColorPalettes = new int[] { 1, 2, 3, 4, 5, 6, 7, 8 };
		gui.protanopiaColorPalettes = new int[] { 9, 10 };
		gui.deuteranopiaColorPalettes = new int[] { 11, 12 };
		gui.tritanopiaColorPalettes = new int[] { 13, 14 };

		// The three transition screens are off until played.
		gui.deathAnimation = GuiAnimated("DeathAnimation", hud, UiClip("Death", 1f));
		GuiLabel("DeathText", gui.deathAnimation.transform, "LIFE LOST", Vector3.zero);
		gui.deathAnimation.gameObject.SetActive(false);
		gui.gameOverAnimation = GuiGameOverScreen(hud);
		gui.gameOverAnimation.gameObject.SetActive(false);
		gui.matchColorsAnimation = GuiAnimated("MatchColors", hud, UiClip("MatchColors", 2f));
		GuiLabel("MatchColorsText", gui.matchColorsAnimation.transform, "MATCH THE COLORS", Vector3.zero);
		gui.matchColorsAnimation.gameObject.SetActive(false);

		gui.pointsDisplayPrefab = GuiPointsPopupPrefab();
		gui.levelStatDisplayPrefab = GuiLevelStatDisplayPrefab();

		gui.cursor = GuiCursor(hud, guiCamera);
		gui.gunshipSpawnPos = UiPoint("GunshipSpawn", hud, new Vector3(0f, -3f, 0f));
		gui.gunship = GuiGunship(hud, guiCamera, out gui.gunshipController);

		gui.levelUpStartPos = UiPoint("LevelUpStart", hud, new Vector3(0f, -6f, 0f));
		gui.levelUpEndPos = UiPoint("LevelUpEnd", hud, new Vector3(0f, 6f, 0f));
		gui.levelUpEffectController = GuiLevelUp(hud);
		gui.levelUpEffect = GuiLevelUpEffect(hud);
		gui.levelProgressionFill = GuiProgressionFill(hud);

		gui.calloutObj = GuiCallout("Callout", hud, new Vector3(0f, 1.5f, 0f));
		gui.coloredCalloutObj = GuiCallout("ColoredCallout", hud, new Vector3(0f, 1.5f, 0f));

		GuiProgressionMeter(gui, hud);
		GuiComboCallout(hud);
		GuiColorIndicator(hud);

		if (debug)
		{
			GuiDebugObjects(gui);
		}
	}

	/// <summary>
	/// Palette 0 white, 1..8 the level palettes, 9..14 the colour-blind ones (protanopia, deuteranopia, tritanopia).
	/// </summary>
	static void GuiColorManager()
	{
		ColorManager colors = Add<ColorManager>("ColorManager");
		colors.levels = new Palette[]
		{
			GuiPalette(Color.white, Color.white, Color.white),
			GuiPalette(new Color(1f, 0.2f, 0.4f), new Color(0.2f, 0.8f, 1f), new Color(1f, 1f, 0.4f)),
			GuiPalette(new Color(1f, 0.6f, 0f), new Color(0.4f, 0.2f, 1f), new Color(0.2f, 1f, 0.6f)),
			GuiPalette(new Color(0.2f, 1f, 0.2f), new Color(1f, 0.2f, 1f), new Color(1f, 0.8f, 0.2f)),
			GuiPalette(new Color(1f, 1f, 0.2f), new Color(0.2f, 0.4f, 1f), new Color(1f, 0.4f, 0.4f)),
			GuiPalette(new Color(0f, 1f, 1f), new Color(1f, 0.4f, 0f), new Color(0.6f, 0.2f, 1f)),
			GuiPalette(new Color(1f, 0f, 0.6f), new Color(0.6f, 1f, 0f), new Color(0.2f, 0.6f, 1f)),
			GuiPalette(new Color(0.6f, 0.4f, 1f), new Color(1f, 0.8f, 0f), new Color(0f, 1f, 0.8f)),
			GuiPalette(new Color(1f, 0.3f, 0.2f), new Color(0.3f, 1f, 0.8f), new Color(0.9f, 0.9f, 0.9f)),
			GuiPalette(new Color(0f, 0.45f, 0.7f), new Color(0.9f, 0.6f, 0f), new Color(0.9f, 0.9f, 0.9f)),
			GuiPalette(new Color(0.35f, 0.7f, 0.9f), new Color(0.95f, 0.9f, 0.25f), new Color(0.5f, 0.5f, 0.5f)),
			GuiPalette(new Color(0f, 0.45f, 0.7f), new Color(0.9f, 0.6f, 0f), new Color(0.9f, 0.9f, 0.9f)),
			GuiPalette(new Color(0.35f, 0.7f, 0.9f), new Color(0.8f, 0.4f, 0f), new Color(0.5f, 0.5f, 0.5f)),
			GuiPalette(new Color(0.8f, 0f, 0.2f), new Color(0f, 0.6f, 0.6f), new Color(0.9f, 0.9f, 0.9f)),
			GuiPalette(new Color(1f, 0.4f, 0.6f), new Color(0.2f, 0.8f, 0.8f), new Color(0.5f, 0.5f, 0.5f)),
		};
	}

	static Palette GuiPalette(Color primary, Color secondary, Color tertiary)
	{
		Palette p = new Palette();
		p.gamePrimary = primary;
		p.gameSecondary = secondary;
		p.gameTertiary = tertiary;
		return p;
	}

	/// <summary>
	/// The combo gauge: a fill quad animated through the atlas frames, a needle (idle and active), a glow and
	/// the combo number.
	/// </summary>
	static AnimatedComboBar GuiComboBar(GameGUIManager gui, Transform hud)
	{
		AnimatedComboBar bar = Add<AnimatedComboBar>("ComboBar", hud);
		bar.transform.localPosition = new Vector3(6f, -3.6f, 0f);
		bar.gameGUIManager = gui;

		TextureAtlas atlas = Settings<TextureSettings>.Instance.GetAtlas(ComboBarAtlas);
		List<TextureAtlasFrame> frames = new List<TextureAtlasFrame>(atlas.frames);
		frames.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		Quad fill = GuiQuad("ComboFill", bar.transform, new Vector2(2f, 1f), Vector3.zero);
		fill.renderer.sharedMaterial = atlas.material;
		AnimatedAtlasedTexture animated = fill.gameObject.AddComponent<AnimatedAtlasedTexture>();
		animated.animatedFrames = frames.ToArray();
		bar.animatedAtlasedTexture = animated;

		bar.comboNeedle = UiPoint("Needle", bar.transform, new Vector3(0f, -0.5f, -0.1f));
		bar.inactiveNeedle = GuiQuad("InactiveNeedle", bar.comboNeedle, new Vector2(0.8f, 0.05f), new Vector3(-0.4f, 0f, 0f)).gameObject;
		bar.activeNeedle = GuiQuad("ActiveNeedle", bar.comboNeedle, new Vector2(0.8f, 0.05f), new Vector3(-0.4f, 0f, 0f)).gameObject;
		bar.activeNeedle.renderer.enabled = false;
		bar.comboBarGlow = GuiQuad("ComboGlow", bar.transform, new Vector2(2.2f, 1.2f), new Vector3(0f, 0f, 0.1f));
		bar.comboText = GuiLabel("Combo", bar.transform, "0", new Vector3(0f, -0.8f, 0f));

		bar.needleLerpSpeed = 0.2f;
		bar.quiverForce = 4f;
		bar.needleAdjustmentMax = 5f;
		bar.textLerpSpeed = 0.3f;
		bar.lerpSpeed = 0.33f;
		bar.depleteTime = 1f;
		return bar;
	}

	/// <summary>
	/// The level number on its shield; the number sits at the shield's "Holder".
	/// </summary>
	static LevelIndicator GuiLevelIndicator(Transform hud)
	{
		LevelIndicator indicator = Add<LevelIndicator>("LevelIndicator", hud);
		indicator.transform.localPosition = new Vector3(0f, 0f, 0.5f);
		Quad shield = GuiQuad("Shield", indicator.transform, new Vector2(1f, 1f), Vector3.zero);
		UiPoint("Holder", shield.transform, new Vector3(0f, 0f, -0.1f));
		indicator.defaultShield = shield.gameObject;
		indicator.text = GuiLabel("LevelNumber", indicator.transform, "01", Vector3.zero);
		return indicator;
	}

	/// <summary>
	/// The row of life orbs, made from a LifeIndicator prefab: a coloured light and a burst (AnimateOrbExplode).
	/// </summary>
	static LifeIndicators GuiLifeIndicators(GameGUIManager gui, Transform hud)
	{
		LifeIndicator orb = Add<LifeIndicator>("LifeIndicator");
		Quad light = GuiQuad("Light", orb.transform, new Vector2(0.4f, 0.4f), Vector3.zero);
		QuadColorChanger lightColor = light.gameObject.AddComponent<QuadColorChanger>();
		lightColor.colorOne = PaletteColorType.Player1;
		lightColor.colorTwo = PaletteColorType.Player2;
		GuiQuad("Core", light.transform, new Vector2(0.2f, 0.2f), new Vector3(0f, 0f, -0.05f));
		orb.light = light.gameObject;
		orb.coloredLight = light;
		Quad burst = GuiQuad("Explode", orb.transform, new Vector2(0.4f, 0.4f), Vector3.zero);
		burst.renderer.enabled = false;
		orb.explode = burst.gameObject.AddComponent<AnimateOrbExplode>();
		orb.explode.duration = 0.5f;
		orb.explode.endScale = 2f;
		Engine.MakePrefab(orb.gameObject);

		LifeIndicators lives = Add<LifeIndicators>("LifeIndicators", hud);
		lives.transform.localPosition = new Vector3(6f, 4f, 0f);
		lives.lifeIndicatorPrefab = orb;
		lives.distance = 0.6f;
		lives.gameGUIManager = gui;
		return lives;
	}

	/// <summary>
	/// The tablet-frenzy milligram count.
	/// </summary>
	static BonusMGCounter GuiMgCounter(Transform hud)
	{
		BonusMGCounter counter = Add<BonusMGCounter>("MGCounter", hud);
		counter.transform.localPosition = new Vector3(0f, 2.5f, 0f);
		counter.title = GuiLabel("MGTitle", counter.transform, "BONUS", Vector3.zero);
		counter.tagalong = GuiLabel("MGUnit", counter.transform, "MG", new Vector3(0f, -0.5f, 0f));
		counter.numberText = GuiLabel("MGCount", counter.transform, "0", Vector3.zero);
		foreach (TextMesh text in new TextMesh[] { counter.title, counter.tagalong, counter.numberText })
		{
			text.anchor = TextAnchor.MiddleCenter;
		}
		counter.timeToCountUp = 1f;
		counter.spacing = 0.5f;
		return counter;
	}

	/// <summary>
	/// The game-over screen, played at the last life: a random tip shows each time it opens. It holds no
	/// GameOverScreenManager: ScoreController fills one two seconds after the game stops, when this screen is off
	/// again and the game-over dialog shows the run's figures.
	/// </summary>
	static Animation GuiGameOverScreen(Transform hud)
	{
		AnimationClip clip = UiClip("GameOver", 5f);
		Animation animation = GuiAnimated("GameOverScreen", hud, clip);
		Transform t = animation.transform;
		GameTips tips = Add<GameTips>("GameOverTip", t);
		tips.transform.localPosition = new Vector3(0f, -2f, 0f);
		tips.title = GuiLabel("TipTitle", tips.transform, "TIP", Vector3.zero);
		tips.body = GuiLabel("TipBody", tips.transform, "", Vector3.zero);
		tips.spacing = 0.5f;
		tips.tips = Text("tips.txt");
		return animation;
	}

	/// <summary>
	/// The points pop-up: score and combo texts coloured by the player colour, and a rise animation.
	/// </summary>
	static PointsPopup GuiPointsPopupPrefab()
	{
		PointsPopup popup = Add<PointsPopup>("PointsPopup");
		popup.scoreText = GuiLabel("PopupPoints", popup.transform, "", Vector3.zero);
		popup.comboText = GuiLabel("PopupCombo", popup.transform, "", new Vector3(0f, -0.4f, 0f));
		foreach (TextMesh text in new TextMesh[] { popup.scoreText, popup.comboText })
		{
			TextColorChanger color = text.gameObject.AddComponent<TextColorChanger>();
			color.colorOne = PaletteColorType.Player1;
			color.colorTwo = PaletteColorType.Player2;
			color.staticColor = PaletteColorType.NormalColor2;
		}
		popup.anim = popup.gameObject.AddComponent<Animation>();
		popup.anim.clip = UiClip("PointsPopup", 0.8f);
		popup.anim.AddClip(popup.anim.clip, popup.anim.clip.name);
		popup.anim.playAutomatically = false;
		Engine.MakePrefab(popup.gameObject);
		return popup;
	}

	/// <summary>
	/// The end-of-level tally: a LevelStat row for the score, then one per bonus under "NextStat". Each row's intro and
	/// outro clips drive introAmount (0 to 1 types the row in, 1 to 2 takes it out).
	/// </summary>
	static LevelStatDisplay GuiLevelStatDisplayPrefab()
	{
		LevelStat stat = Add<LevelStat>("LevelStat");
		stat.label = GuiLabel("StatLabel", stat.transform, "", new Vector3(-1f, 0f, 0f));
		stat.number = GuiLabel("StatNumber", stat.transform, "", new Vector3(1f, 0f, 0f));
		stat.intro = UiClip("StatIntro", 0.3f);
		stat.intro.SetCurve("", typeof(LevelStat), "introAmount", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, 1f)));
		stat.outro = UiClip("StatOutro", 0.4f);
		stat.outro.SetCurve("", typeof(LevelStat), "introAmount", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.4f, 2f)));
		Animation animation = stat.gameObject.AddComponent<Animation>();
		animation.AddClip(stat.intro, stat.intro.name);
		animation.AddClip(stat.outro, stat.outro.name);
		animation.playAutomatically = false;
		Engine.MakePrefab(stat.gameObject);

		LevelStatDisplay display = Add<LevelStatDisplay>("LevelStatDisplay");
		display.transform.position = new Vector3(0f, HudScale, -40f);
		display.transform.localScale = Vector3.one * HudScale;
		display.levelStatPrefab = stat;
		display.nextStatAnchor = UiPoint("NextStat", display.transform, new Vector3(0f, -1f, 0f));
		display.waitTime = 0.5f;
		Engine.MakePrefab(display.gameObject);
		return display;
	}

	/// <summary>
	/// The game cursor: LockedCursorMover with the Crosshair the game calls (ring, glow, four sprung corners, spinning
	/// lines) and the CrosshairAnimator that answers the attract-mode messages.
	/// </summary>
	static LockedCursorMover GuiCursor(Transform hud, Camera guiCamera)
	{
		LockedCursorMover cursor = Add<LockedCursorMover>("GameCursor", hud);
		cursor.cameraToUse = guiCamera;
		cursor.camerasToTest = new List<Camera>();
		cursor.xDistanceFromCamera = 7.5f * HudScale;
		cursor.yDistanceFromCamera = 4.2f * HudScale;

		Crosshair crosshair = cursor.gameObject.AddComponent<Crosshair>();
		cursor.crosshair = crosshair;
		crosshair.ring = Add<Ring>("Ring", cursor.transform);
		crosshair.ring.radius = 0.5f;
		crosshair.ring.renderer.sharedMaterial = UiMaterial("Crosshair");
		crosshair.glow = GuiQuad("Glow", cursor.transform, new Vector2(0.6f, 0.6f), new Vector3(0f, 0f, 0.05f));
		QuadColorChanger glowColor = crosshair.glow.gameObject.AddComponent<QuadColorChanger>();
		glowColor.colorOne = PaletteColorType.Player1;
		glowColor.colorTwo = PaletteColorType.Player2;
		glowColor.overrideAlpha = 0.5f;

		Transform corners = UiPoint("Corners", cursor.transform, Vector3.zero);
		Vector3[] cornerPositions = { new Vector3(-0.4f, 0.4f, 0f), new Vector3(0.4f, 0.4f, 0f), new Vector3(-0.4f, -0.4f, 0f), new Vector3(0.4f, -0.4f, 0f) };
		crosshair.corners = new SimpleSpring[cornerPositions.Length];
		for (int i = 0; i < cornerPositions.Length; i++)
		{
			SimpleSpring spring = GuiQuad("Corner" + i, corners, new Vector2(0.15f, 0.15f), cornerPositions[i]).gameObject.AddComponent<SimpleSpring>();
			spring.parent = cursor.transform;
			spring.maxDistance = 0.5f;
			crosshair.corners[i] = spring;
		}
		Transform lines = UiPoint("Lines", cursor.transform, Vector3.zero);
		GuiQuad("LineH", lines, new Vector2(0.5f, 0.03f), Vector3.zero);
		GuiQuad("LineV", lines, new Vector2(0.03f, 0.5f), Vector3.zero);
		Transform center = GuiQuad("Center", cursor.transform, new Vector2(0.08f, 0.08f), Vector3.zero).transform;
		crosshair.transformsToSpin = new Transform[] { lines };
		crosshair.cornerForce = new CrosshairCornerForce();
		crosshair.cornerForce.fire = 0.05f;
		crosshair.cornerForce.miss = 0.1f;
		crosshair.cornerForce.jam = 0.03f;
		crosshair.ringRadius = new CrosshairRingRadius();
		crosshair.ringRadius.fire = 0.8f;
		crosshair.ringRadius.miss = 0.3f;
		crosshair.ringRadius.jam = 0.4f;
		crosshair.spinTime = 0.3f;
		crosshair.rotateDirection = new Vector3(0f, 0f, 1f);
		crosshair.rotationSpeed = 720f;
		crosshair.springStiffness = 5f;
		crosshair.springDamping = 3f;
		crosshair.flashSize = new Vector2(1f, 1f);
		crosshair.flashColor = Color.white;

		CrosshairAnimator animator = cursor.gameObject.AddComponent<CrosshairAnimator>();
		animator.outerCorners = corners;
		animator.outerCornersMin = new Vector2(0.4f, 0.4f);
		animator.outerCornersMax = new Vector2(0.6f, 0.6f);
		animator.innerCross = lines;
		animator.innerCrossMin = new Vector2(0.5f, 0.5f);
		animator.innerCrossMax = new Vector2(0.7f, 0.7f);
		animator.centerCross = center;
		animator.fasterLerpSpeed = 0.5f;
		animator.slowerLerpSpeed = 0.2f;
		animator.rotationSpeed = 360f;
		animator.rotateDirectionMin = Vector3.zero;
		animator.rotateDirectionMax = new Vector3(0f, 0f, 1f);
		animator.fasterRotateLerpSpeed = 0.5f;
		animator.slowerRotateLerpSpeed = 0.1f;
		animator.glow = crosshair.glow;
		animator.flashSize = new Vector2(1f, 1f);
		animator.flashColor = Color.white;
		animator.numFlashFrames = 4;
		animator.spinTime = 0.3f;
		return cursor;
	}

	/// <summary>
	/// Unity's "Ignore Raycast" layer, which Physics casts leave out by default.
	/// </summary>
	const int GuiIgnoreRaycastLayer = 2;

	/// <summary>
	/// The gunship (off until equipped): its own mover, a body with an inner part that flips with the colour, a
	/// spark, two weapon anchors and the weapon prefab (a particle gun coloured by the palette), and the tablet
	/// collector around it.
	/// </summary>
	static LockedCursorMover GuiGunship(Transform hud, Camera guiCamera, out Gunship ship)
	{
		GunshipWeapon weapon = Add<GunshipWeapon>("GunshipWeapon");
		weapon.particleSystem = weapon.GetComponent<ParticleSystem>();
		weapon.particleSystem.playOnAwake = false;
		weapon.particleSystem.startLifetime = 2f;
		weapon.changer = weapon.gameObject.AddComponent<ColorIdParticleColorChanger>();
		weapon.changer.shouldOnlyChangeColor = true;
		weapon.bulletSpeed = 40f;
		weapon.bulletSize = 0.3f;
		weapon.fireRate = 0.2f;
		// The shot speed and size its edit-mode Update leaves in the particle system.
		weapon.particleSystem.startSpeed = weapon.bulletSpeed;
		weapon.particleSystem.startSize = weapon.bulletSize;
		// Shots fly up the screen (forward turned to +y) and stop in the first pill or tablet, passing the ship.
		weapon.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
		weapon.particleSystem.collisionEnabled = true;
		weapon.particleSystem.collidesWith = ~(1 << GuiIgnoreRaycastLayer);
		Engine.MakePrefab(weapon.gameObject);

		LockedCursorMover mover = Add<LockedCursorMover>("Gunship", hud);
		mover.cameraToUse = guiCamera;
		mover.camerasToTest = new List<Camera>();
		mover.xDistanceFromCamera = 7.5f * HudScale;
		mover.yDistanceFromCamera = 4.2f * HudScale;
		Rigidbody body = mover.gameObject.AddComponent<Rigidbody>();
		body.useGravity = false;
		// The ship's box (its hull's size) reaches from the HUD (z -40) through the depth of the pills (z -1.5),
		// which it crashes into; shots and the absorber's cast pass it.
		mover.gameObject.layer = GuiIgnoreRaycastLayer;
		mover.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.6f, 80f);

		ship = mover.gameObject.AddComponent<Gunship>();
		ship.mover = mover;
		ship.weaponPrefab = weapon;
		ship.weaponAnchors = new GunshipWeaponAnchor[] { GuiAnchor(new Vector3(-0.5f, 0.3f, 0f)), GuiAnchor(new Vector3(0.5f, 0.3f, 0f)) };
		ship.bodymat = UiMaterial("GunshipBody");
		ship.wingmat = UiMaterial("GunshipWings");
		Quad hull = GuiQuad("Body", mover.transform, new Vector2(1.2f, 0.6f), Vector3.zero);
		hull.renderer.sharedMaterial = ship.wingmat;
		Quad inner = GuiQuad("BodyInternal", hull.transform, new Vector2(0.5f, 0.5f), new Vector3(0f, 0f, -0.05f));
		inner.renderer.sharedMaterial = ship.bodymat;
		ship.body = hull.gameObject;
		ship.bodyInternal = inner.gameObject;
		ship.spark = Add<LogoSparkEffect>("Spark", mover.transform);
		ship.spark.renderer.sharedMaterial = UiMaterial("GunshipSpark");
		ship.spark.numPoints = 8;
		ship.spark.width = 0.05f;
		ship.spark.maxDivergence = 30f;
		ship.spark.firstStartPosition = new Vector3(-0.6f, 0f, 0f);
		ship.spark.firstEndPosition = new Vector3(-0.3f, 0f, 0f);
		ship.spark.secondStartPosition = new Vector3(0.3f, 0f, 0f);
		ship.spark.secondEndPosition = new Vector3(0.6f, 0f, 0f);
		ship.sparkSpeed = 1f;
		ship.tabletCollisionEffect = Add<ParticleSystem>("TabletCollisionEffect", mover.transform);
		ship.tabletCollisionEffect.playOnAwake = false;
		ship.tabletCollisionEffect.loop = false;
		ship.tabletCollisionEffect.duration = 0.5f;
		ship.dieOnCollisionWithLayers = 1 << 0;
		GunshipTabletCollector collector = Add<GunshipTabletCollector>("TabletCollector", mover.transform);
		collector.gameObject.layer = GuiIgnoreRaycastLayer;
		BoxCollider reach = collector.gameObject.AddComponent<BoxCollider>();
		reach.size = new Vector3(4f, 3f, 80f);
		reach.isTrigger = true;
		collector.collisionLayers = 1 << GameTabletLayer;
		collector.tabletCollisionEffect = ship.tabletCollisionEffect;
		ship.primaryColor = Color.white;
		ship.secondaryColor = new Color(0.5f, 0.5f, 0.5f);
		mover.gameObject.SetActive(false);
		return mover;
	}

	static GunshipWeaponAnchor GuiAnchor(Vector3 position)
	{
		GunshipWeaponAnchor anchor = new GunshipWeaponAnchor();
		anchor.position = position;
		return anchor;
	}

	/// <summary>
	/// The level-up banner: its clip calls Intro, Swish and Hit (smoke, sound, shake); the next level shows on the
	/// shield's "NextLevel" text.
	/// </summary>
	static LevelUpEffectController GuiLevelUp(Transform hud)
	{
		AnimationClip clip = UiClip("LevelUp", 2f);
		UiEvent(clip, 0f, "Intro");
		UiEvent(clip, 0.4f, "Swish");
		UiEvent(clip, 0.9f, "Hit");
		Animation animation = GuiAnimated("LevelUp", hud, clip);
		LevelUpEffectController levelUp = animation.gameObject.AddComponent<LevelUpEffectController>();
		Quad shield = GuiQuad("LevelUpShield", levelUp.transform, new Vector2(1.5f, 1.5f), Vector3.zero);
		GuiLabel("NextLevel", shield.transform, "", new Vector3(0f, 0f, -0.1f));
		levelUp.defaultShield = shield.gameObject;

		ParticleSystem smoke = Add<ParticleSystem>("LevelUpSmoke");
		smoke.loop = false;
		smoke.duration = 1f;
		smoke.startLifetime = 1f;
		AutodestructParticles autodestruct = smoke.gameObject.AddComponent<AutodestructParticles>();
		autodestruct.particles = smoke;
		Engine.MakePrefab(smoke.gameObject);
		levelUp.smokePrefab = smoke.gameObject;
		return levelUp;
	}

	/// <summary>
	/// The level number that travels from levelUpStartPos to levelUpEndPos.
	/// </summary>
	static Animation GuiLevelUpEffect(Transform hud)
	{
		Animation animation = GuiAnimated("LevelUpEffect", hud, UiClip("LevelUpEffect", 1f));
		LevelUpEffect effect = animation.gameObject.AddComponent<LevelUpEffect>();
		effect.levelUpText = GuiLabel("LevelUpNumber", effect.transform, "", Vector3.zero);
		return animation;
	}

	/// <summary>
	/// The vertical progression fill with its marker line, number texts and two flashes (coloured and white).
	/// </summary>
	static LevelProgressionController GuiProgressionFill(Transform hud)
	{
		LevelProgressionController fill = Add<LevelProgressionController>("ProgressionFill", hud);
		fill.transform.localPosition = new Vector3(-7.6f, -4f, 0f);
		fill.fillMinHeight = UiPoint("FillMin", fill.transform, Vector3.zero);
		fill.fillMaxHeight = UiPoint("FillMax", fill.transform, new Vector3(0f, 6f, 0f));
		fill.levelProgressionFill = GuiQuad("Fill", fill.transform, new Vector2(0.2f, 0f), Vector3.zero);
		fill.levelProgressionFill.anchor = GeometricAnchorPoint.BOTTOM_CENTER;
		fill.levelProgressionLine = GuiQuad("Line", fill.transform, new Vector2(0.4f, 0.03f), Vector3.zero).transform;
		fill.levelProgressionTextLeft = GuiLabel("ProgressLeft", fill.levelProgressionLine, "", new Vector3(-0.4f, 0f, 0f));
		fill.levelProgressionTextRight = GuiLabel("ProgressRight", fill.levelProgressionLine, "", new Vector3(0.4f, 0f, 0f));
		fill.flash = GuiQuad("Flash", fill.transform, new Vector2(0.4f, 6f), new Vector3(0f, 3f, 0f));
		QuadColorChanger flashColor = fill.flash.gameObject.AddComponent<QuadColorChanger>();
		flashColor.colorOne = PaletteColorType.Player1;
		flashColor.colorTwo = PaletteColorType.Player2;
		flashColor.overrideAlpha = 0.6f;
		fill.flashWhite = GuiQuad("FlashWhite", fill.transform, new Vector2(0.4f, 6f), new Vector3(0f, 3f, 0f));
		QuadColorChanger whiteColor = fill.flashWhite.gameObject.AddComponent<QuadColorChanger>();
		whiteColor.useStaticColor = true;
		whiteColor.staticColor = PaletteColorType.NormalColor8;
		whiteColor.overrideAlpha = 0f;
		fill.progressionFillMinAlpha = 15f;
		fill.lerpSpeed = 0.1f;
		fill.flashInTime = 0.2f;
		fill.flashOutTime = 0.4f;
		return fill;
	}

	/// <summary>
	/// A callout: title, subtitle and two arrows, hidden until played; its clip ends with AnimationComplete, which
	/// the HUD hears as CalloutAnimationComplete.
	/// </summary>
	static Callout GuiCallout(string name, Transform hud, Vector3 position)
	{
		AnimationClip clip = UiClip(name, 1.5f);
		UiEvent(clip, 1.5f, "AnimationComplete");
		Animation animation = GuiAnimated(name, hud, clip);
		animation.transform.localPosition = position;
		Callout callout = animation.gameObject.AddComponent<Callout>();
		callout.title = GuiLabel(name + "Title", callout.transform, "", Vector3.zero);
		callout.subtitle = GuiLabel(name + "Subtitle", callout.transform, "", new Vector3(0f, -0.6f, 0f));
		callout.title.renderer.enabled = false;
		callout.subtitle.renderer.enabled = false;
		GuiQuad("ArrowLeft", callout.transform, new Vector2(0.5f, 0.3f), new Vector3(-3f, 0f, 0f)).renderer.enabled = false;
		GuiQuad("ArrowRight", callout.transform, new Vector2(0.5f, 0.3f), new Vector3(3f, 0f, 0f)).renderer.enabled = false;
		return callout;
	}

	/// <summary>
	/// The horizontal pill meter: a back bar, the filled bar and the count of pills still needed.
	/// </summary>
	static void GuiProgressionMeter(GameGUIManager gui, Transform hud)
	{
		LevelProgressionMeter meter = Add<LevelProgressionMeter>("ProgressionMeter", hud);
		meter.transform.localPosition = new Vector3(-2f, -4.2f, 0f);
		meter.gameGUIManager = gui;
		meter.progressionBarBack = GuiQuad("MeterBack", meter.transform, new Vector2(4f, 0.2f), Vector3.zero);
		meter.progressionBarBack.anchor = GeometricAnchorPoint.MIDDLE_LEFT;
		meter.progressionBarForward = GuiQuad("MeterFill", meter.transform, new Vector2(0f, 0.2f), new Vector3(0f, 0f, -0.05f));
		meter.progressionBarForward.anchor = GeometricAnchorPoint.MIDDLE_LEFT;
		meter.fragsRemainingText = GuiLabel("PillsNeeded", meter.transform, "", new Vector3(4.5f, 0f, 0f));
		meter.countdownFrags = false;
	}

	/// <summary>
	/// The combo callout with its own phrase list (the combo phrases file).
	/// </summary>
	static void GuiComboCallout(Transform hud)
	{
		Animation animation = GuiAnimated("ComboCallout", hud, UiClip("ComboCallout", 1f));
		ComboCallout callout = animation.gameObject.AddComponent<ComboCallout>();
		callout.phraseFile = Text("combo-phrases.txt");
		callout.title = GuiLabel("ComboCalloutTitle", callout.transform, "", Vector3.zero);
		callout.subtitle = GuiLabel("ComboCalloutSubtitle", callout.transform, "", new Vector3(0f, -0.6f, 0f));
		callout.title.renderer.enabled = false;
		callout.subtitle.renderer.enabled = false;
	}

	/// <summary>
	/// The frame of the screen in the player colour: four bars made from the ColorIndicatorBar prefab.
	/// </summary>
	static void GuiColorIndicator(Transform hud)
	{
		ColorIndicatorBar bar = Add<ColorIndicatorBar>("ColorIndicatorBar");
		bar.quad = bar.gameObject.AddComponent<Quad>();
		bar.quad.renderer.sharedMaterial = UiMaterial("ColorIndicatorBar");
		bar.colorOne = PaletteColorType.Player1;
		bar.colorTwo = PaletteColorType.Player2;
		Engine.MakePrefab(bar.gameObject);

		ColorIndicator indicator = Add<ColorIndicator>("ColorIndicator", hud);
		indicator.colorIndicatorBarPrefab = bar;
		indicator.pixelThickness = 4f;
	}

	/// <summary>
	/// A special level warning (the HUD settings' warning prefabs): a tinted overlay whose alpha the clip drives, a
	/// scrolling stripe and the title; it removes itself when the clip ends.
	/// </summary>
	internal static SpecialLevelWarning WarningPrefab(string name)
	{
		AnimationClip clip = UiClip(name, 2.5f);
		clip.SetCurve("", typeof(SpecialLevelWarning), "overlayAlpha", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.5f), new Keyframe(2f, 0.5f), new Keyframe(2.5f, 0f)));
		SpecialLevelWarning warning = Add<SpecialLevelWarning>(name);
		Animation animation = warning.gameObject.AddComponent<Animation>();
		animation.clip = clip;
		animation.AddClip(clip, clip.name);
		warning.overlay = GuiQuad("WarningOverlay", warning.transform, new Vector2(16f, 9f), new Vector3(0f, 0f, 1f));
		Quad stripe = GuiQuad("WarningStripe", warning.transform, new Vector2(16f, 0.5f), new Vector3(0f, -1f, 0f));
		UVAnimator scroll = stripe.gameObject.AddComponent<UVAnimator>();
		scroll.animateSpeed = 0.01f;
		warning.title = GuiLabel("WarningTitle", warning.transform, "", Vector3.zero);
		warning.transform.position = new Vector3(0f, 0f, -40f);
		warning.transform.localScale = Vector3.one * HudScale;
		Engine.MakePrefab(warning.gameObject);
		return warning;
	}

	// ---- Small builders of the GUI scene ----

	static TextMesh GuiLabel(string name, Transform parent, string text, Vector3 localPosition)
	{
		TextMesh label = Label(name, parent);
		label.text = text;
		label.transform.localPosition = localPosition;
		label.renderer.sharedMaterial = UiMaterial("Font");
		return label;
	}

	static Quad GuiQuad(string name, Transform parent, Vector2 size, Vector3 localPosition)
	{
		Quad quad = Add<Quad>(name, parent);
		quad.transform.localPosition = localPosition;
		quad.size = size;
		quad.renderer.sharedMaterial = UiMaterial(name);
		return quad;
	}

	/// <summary>
	/// An object with an Animation of the clip, played by script (not on wake).
	/// </summary>
	static Animation GuiAnimated(string name, Transform parent, AnimationClip clip)
	{
		Animation animation = Add<Animation>(name, parent);
		animation.clip = clip;
		animation.AddClip(clip, clip.name);
		animation.playAutomatically = false;
		return animation;
	}
}
