using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FinaleTests : GameTest, IDisposable
{
	readonly ScriptedUser user = new ScriptedUser { PauseLevel = 0 };

	public FinaleTests()
	{
		// A static outside the game's assembly, as a new start of the program has it.
		Scenes.debug = false;
	}

	public void Dispose()
	{
		Scenes.debug = false;
	}

	static void Press(KeyCode key)
	{
		Engine.PressKey(key);
		Run(0.05f);
	}

	/// <summary>
	/// The scene's finale lasts 20 seconds and its music beats at 120 a minute, slow for a test.
	/// </summary>
	static void FastFinale()
	{
		Settings<GameplaySettings>.Instance.finaleDuration = 4f;
		Settings<BgmSettings>.Instance.beatsPerMinute = 480f;
	}

	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>
	/// Each title of the credits file (upper case) with its names (spaced out, a line each, and an empty last line), as the credits type it.
	/// </summary>
	static readonly List<string> Typed = new List<string>
	{
		"DESIGN: A .   D E S I G N E R/B .   D E S I G N E R//", "PROGRAMMING: C .   P R O G R A M M E R/D .   P R O G R A M M E R//",
		"ART: E .   A R T I S T//", "MUSIC: F .   C O M P O S E R//", "THANKS: E V E R Y O N E   W H O   P L A Y E D//"
	};

	/// <summary>
	/// Runs until the credits end; the credits typed in full among the texts they showed, in their order.
	/// </summary>
	static List<string> WatchCredits(CreditController credits, float seconds)
	{
		List<string> shown = new List<string>();
		Assert.True(RunUntil(() =>
		{
			if (credits == null) return true;
			string text = credits.creditText.title.text + ": " + credits.creditText.name.text.Replace("\r\n", "/");
			if (Typed.Contains(text) && shown.LastOrDefault() != text) shown.Add(text);
			return false;
		}, seconds));
		return shown;
	}

	/// <summary>
	/// From the title, opens the main menu and clicks its Credits; runs until the credits are on.
	/// </summary>
	CreditController OpenCreditsFromTheMenu()
	{
		Assert.True(RunUntil(() => user.Click("MenuButton"), 10f));
		Assert.True(RunUntil(() => user.Click("CreditsButton"), 10f));
		CreditController credits = null;
		Assert.True(RunUntil(() => (credits = Object.FindObjectOfType<CreditController>()) != null, 5f));
		return credits;
	}

	// ---- Jobs ----

	/// <summary>
	/// Job: beating the game. At the last level (here through the debug build's course-complete key) the course is
	/// complete: the pills go and the finale is announced; tablets and fireworks fall; once its time is up a key
	/// press sets off the last flashbang (slow motion, the music slowed) and clears the board; then the game hides
	/// and the credits type each title with its names on the music's beat; after the last the music starts again,
	/// the run ends on the checkpoint dialog (level 100 passes a new checkpoint), the profile counts the game as
	/// completed, and the run's max combo is the combo running when the course was complete.
	/// </summary>
	[Fact]
	public void BeatingTheGameRunsTheFinaleIntoTheCredits()
	{
		Scenes.debug = true;
		StartAtMenu();
		FastFinale();
		Assert.True(PlayUntil(user, () => Game.CheckIfGameRunning() && Game.GetAllOnScreenPills().Count > 0 && Game.combos.currentComboLength > 0, 20f));
		Assert.False(ProfileManager.GetCurrentProfile().CheckIfGameCompleted());
		Press(KeyCode.Tab);
		int combo = Game.combos.currentComboLength;
		Press(KeyCode.V);
		GameManager game = Game;
		Assert.Equal(Settings<ProgressionSettings>.Instance.numLevels, game.currentLevel);
		Assert.True(game.CheckIfBeatGame());

		Assert.True(RunUntil(() => game.enemies.GetAllEnemies().Count == 0, 2f));
		SpecialLevelWarning warning = null;
		Assert.True(RunUntil(() => (warning = Object.FindObjectOfType<SpecialLevelWarning>()) != null, 5f));
		Assert.Equal("FINALE imminent", warning.title.text);
		Assert.True(RunUntil(() => game.enemies.GetAllEnemies().Any(e => e.isTablet) && Object.FindObjectsOfType<FinaleFirework>().Length > 0, 10f));

		Run(4f);
		Assert.True(game.CheckIfBeatGame());
		Press(KeyCode.Space);
		Assert.NotNull(FlashbangEffect.instance);
		Assert.Equal(0.3f, Time.timeScale);
		AudioSource music = Settings<MusicSettings>.Instance.GetComponent<AudioSource>();
		Assert.True(RunUntil(() => music.pitch < 1f, 1f));
		Assert.True(RunUntil(() => game.enemies.GetAllEnemies().Count == 0, 1f));

		CreditController credits = null;
		Assert.True(RunUntil(() => (credits = Object.FindObjectOfType<CreditController>()) != null, 10f));
		Assert.True(game.CheckIfCredits());
		Assert.False(game.board.activeInHierarchy);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Typed, WatchCredits(credits, 20f));

		Assert.True(RunUntil(() => Object.FindObjectOfType<CheckpointModalContent>() != null, 5f));
		Assert.True(game.CheckIfGameOver());
		Assert.True(game.board.activeInHierarchy);
		Assert.True(music.isPlaying);
		Assert.True(ProfileManager.GetCurrentProfile().CheckIfGameCompleted());
		Assert.Equal(combo, ProfileManager.GetCurrentProfile().scores.Last().highCombo);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the gunship powerup, one of the finale fireworks' effects. A firework shot may set it off: the ship takes
	/// the cursor's place for the effect's seconds (Fire held through its exit is fine), hands back once with time at
	/// full speed, and one set off again later gets its full time.
	/// </summary>
	[Fact]
	public void AFireworkSetsOffTheGunshipForItsSeconds()
	{
		Scenes.debug = true;
		StartAtMenu();
		Assert.True(PlayUntil(user, () => Game.CheckIfGameRunning() && Game.GetAllOnScreenPills().Count > 0, 20f));
		Press(KeyCode.Tab);
		Press(KeyCode.V);
		GameManager game = Game;
		LockedCursorMover ship = game.guiManager.gunship;
		Assert.True(ShootFireworksUntil(() => game.powerups.isGunship, 15f));
		float start = Time.time;
		Assert.True(ship.gameObject.activeSelf);
		Assert.False(game.guiManager.cursor.gameObject.activeSelf);
		Assert.Equal(4, Object.FindObjectsOfType<GunshipWeapon>().Length);
		Engine.SetButton("Fire", true);
		Assert.True(RunUntil(() => game.guiManager.cursor.gameObject.activeSelf, 8f));
		Engine.SetButton("Fire", false);
		float seconds = Array.Find(game.enemies.enemyPrefabs[game.enemies.finaleFireworkIndex].GetComponent<FinaleFirework>().fireworkEffects, f => f.type == PowerupType.Gunship).data.floatValue;
		Assert.InRange(Time.time - start, seconds, seconds + 0.5f);
		Assert.False(ship.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		Assert.True(ShootFireworksUntil(() => game.powerups.isGunship, 10f));
		Run(seconds - 1f);
		Assert.True(game.powerups.isGunship);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Shoots the finale's fireworks one after another with the cursor until the condition holds.
	/// </summary>
	bool ShootFireworksUntil(Func<bool> condition, float seconds)
	{
		return RunUntil(() =>
		{
			Engine.SetAxis("Mouse X", 0f);
			Engine.SetAxis("Mouse Y", 0f);
			if (condition()) return true;
			FinaleFirework firework = Object.FindObjectsOfType<FinaleFirework>().FirstOrDefault(f => f.collider.enabled && f.transform.position.y < 25f);
			if (firework != null && ScriptedUser.MoveTo(Game.cursor, firework.transform.position, 0.5f)) Engine.PressButton("Fire");
			return false;
		}, seconds);
	}

	/// <summary>
	/// Job: the credits' bubbles. Bubbles fall from the top with a title and a name of the credits list; the
	/// credits' own cursor, moved onto one by the mouse, bursts it with a click: the bubble goes, its letters show
	/// and settle in two rows over the spot that spell its title above and its name below (the name flashing), then
	/// fly apart.
	/// </summary>
	[Fact]
	public void ShootingACreditBubbleSpellsItsTitleAndName()
	{
		StartAtMenu();
		ProfileManager.GetCurrentProfile().SetHighestLevelReached(Settings<ProgressionSettings>.Instance.numLevels);
		CreditController credits = OpenCreditsFromTheMenu();
		LockedCursorMover cursor = credits.GetComponentInChildren<LockedCursorMover>();

		CreditBubble bubble = null;
		Assert.True(RunUntil(() => (bubble = Object.FindObjectOfType<CreditBubble>()) != null, 2f));
		List<CreditLetter> letters = bubble.GetComponentsInChildren<CreditLetter>().ToList();
		Assert.Equal("DesignA. Designer", string.Concat(letters.Select(l => l.content)));
		Assert.All(letters, l => Assert.False(l.renderer.enabled));
		float top = bubble.transform.position.y;
		Assert.True(RunUntil(() => ScriptedUser.MoveTo(cursor, bubble.transform.position, 0.5f), 3f));
		Engine.ClickMouse(0);
		Engine.Step(Program.FrameTime);
		Assert.True(bubble.transform.position.y < top);
		Vector3 burst = bubble.creditExplosion.transform.position;
		Assert.False(bubble.renderer.enabled);
		Assert.False(bubble.sphere.enabled);
		Assert.False(bubble.collider.enabled);
		Assert.All(letters, l => Assert.True(l.renderer.enabled));

		Run(1.5f);
		List<CreditLetter> title = letters.Take(6).ToList(), name = letters.Skip(6).ToList();
		foreach (List<CreditLetter> row in new[] { title, name })
		{
			Assert.All(row, l => Assert.Equal(row[0].transform.position.y, l.transform.position.y, 1));
			Assert.Equal(row.OrderBy(l => l.transform.position.x), row);
		}
		Assert.True(title[0].transform.position.y > burst.y && name[0].transform.position.y < burst.y);
		Assert.InRange(title[0].transform.position.x, burst.x - 20f, burst.x);
		Assert.All(title, l => Assert.False(l.flasher.enabled));
		Assert.All(name, l => Assert.True(l.flasher.enabled));

		Run(0.6f);
		Assert.All(letters, l => Assert.True(l.collider.enabled && l.rigidbody.velocity != Vector3.zero));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the credits from the menu. The main menu offers Credits only to a profile that has completed the game;
	/// its click stops the demo and the music and runs the credits, whose roll lists the credits file on C (titles
	/// and names spelled on lines down from the roll's place, once); after the last credit the title menu is back,
	/// the modal closed, the demo playing and the music on.
	/// </summary>
	[Fact]
	public void CreditsFromTheMenuReturnToIt()
	{
		StartAtMenu();
		Settings<BgmSettings>.Instance.beatsPerMinute = 480f;
		Assert.True(RunUntil(() => user.Click("MenuButton"), 10f));
		Run(1f);
		Assert.NotNull(Object.FindObjectOfType<MainMenuModal>());
		Assert.False(Shown("CreditsButton"));
		Assert.True(RunUntil(() => user.Click("CloseButton"), 10f));
		Assert.True(RunUntil(() => Object.FindObjectOfType<MainMenuModal>() == null, 5f));

		ProfileManager.GetCurrentProfile().SetHighestLevelReached(Settings<ProgressionSettings>.Instance.numLevels);
		CreditController credits = OpenCreditsFromTheMenu();
		GameManager game = Game;
		Assert.True(game.CheckIfCredits());
		Assert.False(game.board.activeInHierarchy);
		AudioSource music = Settings<MusicSettings>.Instance.GetComponent<AudioSource>();
		Assert.True(RunUntil(() => !music.isPlaying, 4f));

		CreditRoll roll = credits.GetComponentInChildren<CreditRoll>();
		Press(KeyCode.C);
		List<string> lines = roll.transform.Cast<Transform>().Select(line => string.Concat(line.Cast<Transform>().Select(l => l.GetComponent<TextMesh>().text))).ToList();
		Assert.Equal(new List<string> { "Design", "A. Designer", "B. Designer", "Programming", "C. Programmer", "D. Programmer", "Art", "E. Artist", "Music", "F. Composer", "Thanks", "Everyone who played" }, lines);
		foreach (Transform line in roll.transform)
		{
			Assert.True(line.position.y < roll.transform.position.y);
			Assert.InRange(line.GetChild(0).position.x - roll.transform.position.x, 0.5f, 2f);
			Assert.Equal(line.Cast<Transform>().OrderBy(l => l.position.x), line.Cast<Transform>());
		}
		Press(KeyCode.C);
		Assert.Equal(lines.Count, roll.transform.childCount);

		Assert.Equal(Typed, WatchCredits(credits, 20f));
		Assert.True(RunUntil(() => game.CheckIfAttractMode() && Shown("PlayButton"), 5f));
		Assert.True(RunUntil(() => Object.FindObjectOfType<MainMenuModal>() == null, 5f));
		Assert.True(game.board.activeInHierarchy);
		Assert.True(music.isPlaying);
		Assert.Empty(Engine.errors);
	}
}
