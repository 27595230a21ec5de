using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DebugTests : GameTest, IDisposable
{
	public DebugTests()
	{
		// Statics outside the game's assembly, as a new start of the program has them.
		Scenes.debug = false;
		Google.analytics = null;
	}

	public void Dispose()
	{
		Scenes.debug = false;
	}

	static PlayerProfile Profile { get { return ProfileManager.GetCurrentProfile(); } }

	static void Press(KeyCode key)
	{
		Engine.PressKey(key);
		Run(0.05f);
	}

	/// <summary>
	/// Starts a game from the title and clicks through the tutorial; runs until pills are on screen.
	/// </summary>
	static void Play()
	{
		Settings<MenuSettings>.Instance.Trigger(Scenes.Pair("Title", "Play"));
		Run(1f);
		Engine.ClickMouse(0);
		Assert.True(RunUntil(() => Game.GetAllOnScreenPills().Count > 3, 20f));
	}

	static int CountPowerups(Func<Powerup, bool> match)
	{
		return Object.FindObjectsOfType<Powerup>().Cast<Powerup>().Count(match);
	}

	static int CountAntiPowerups()
	{
		return Object.FindObjectsOfType<Enemy>().Cast<Enemy>().Count(e => e.isAntiPowerup);
	}

	static int CountLog(string line)
	{
		return Engine.log.Count(l => l == line);
	}

	/// <summary>
	/// Job: the debug keys. Only a debug build (--debug) has them; there Tab shows the key list and each bound key
	/// runs its DebugSettings action by name: balance, achievements, challenge and checkpoint unlocks at the menu;
	/// in a game (where a click also fires the effect preview and shows points at the mouse) each powerup and
	/// an anti-powerup (within the level's cap), pills exploded, a life lost, the board's id, the course completed
	/// and the game stopped.
	/// </summary>
	[Fact]
	public void DebugKeysRunTheirActionsByNameInADebugBuild()
	{
		StartAtMenu();
		Press(KeyCode.Tab);
		Assert.Null(GameObject.Find("DebugCaller"));
		Assert.Empty(Engine.gui);

		Restart();
		Scenes.debug = true;
		StartAtMenu();
		Press(KeyCode.Tab);
		Assert.Equal(Settings<DebugSettings>.Instance.debugKeys.Select(k => k.keyCode + ": " + k.actionName), Engine.gui);

		int balance = Profile.balance;
		Press(KeyCode.F1);
		Assert.Equal(balance + 10000, Profile.balance);
		Press(KeyCode.F2);
		Assert.Equal(balance, Profile.balance);
		Press(KeyCode.F3);
		Assert.Equal(1, Profile.GetEarnedAchievementCount());
		Press(KeyCode.F4);
		Assert.Equal(0, Profile.GetEarnedAchievementCount());
		Press(KeyCode.F5);
		Assert.True(Profile.CheckIfAllBonusLevelsUnlocked());
		Press(KeyCode.F6);
		Assert.Equal(100, Profile.highestLevelReached);
		Press(KeyCode.F7);
		Assert.Equal(1, Profile.highestLevelReached);

		Play();
		Engine.ClickMouse(0);
		Run(0.1f);
		Assert.True(Object.FindObjectOfType<FxPreview>().GetComponentInChildren<ParticleSystem>().particleCount > 0);
		Assert.Contains(Object.FindObjectsOfType<PointsPopup>().Cast<PointsPopup>(), p => p.scoreText.text != "");
		Dictionary<KeyCode, PowerupType> spawns = new Dictionary<KeyCode, PowerupType>
		{
			{ KeyCode.F10, PowerupType.ExtraLife }, { KeyCode.B, PowerupType.Bomb }, { KeyCode.X, PowerupType.Clear },
			{ KeyCode.M, PowerupType.SlowMo }, { KeyCode.I, PowerupType.Invincibility }, { KeyCode.H, PowerupType.BigHead }
		};
		foreach (KeyValuePair<KeyCode, PowerupType> spawn in spawns)
		{
			int count = CountPowerups(p => p.type == spawn.Value);
			Press(spawn.Key);
			Assert.Equal(count + 1, CountPowerups(p => p.type == spawn.Value));
		}

		// The scenes' levels allow no anti-powerups; with one allowed, the key spawns it.
		Press(KeyCode.A);
		Assert.Equal(0, CountAntiPowerups());
		Settings<ProgressionSettings>.Instance.allowSpecialGameplay = true;
		Settings<ProgressionSettings>.Instance.GetLevelValues(1, LevelType.Normal).numAntiPowerups = 1;
		Press(KeyCode.A);
		Assert.Equal(1, CountAntiPowerups());

		List<Enemy> pills = Game.GetAllOnScreenPills();
		Press(KeyCode.F9);
		Run(0.1f);
		Assert.Empty(Game.GetAllOnScreenPills().Intersect(pills));

		int lives = Game.lives.currentLives;
		Press(KeyCode.F11);
		Assert.Equal(lives - 1, Game.lives.currentLives);

		string board = Settings<LeaderboardSettings>.Instance.scoreLeaderboard.id;
		int logged = CountLog(board);
		Press(KeyCode.L);
		Assert.Equal(logged + 1, CountLog(board));

		Press(KeyCode.V);
		Assert.Equal(100, Settings<ProgressionSettings>.Instance.currentLevel);
		Assert.True(Game.CheckIfBeatGame());

		Press(KeyCode.F12);
		Assert.True(Game.CheckIfGameOver());
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the profile debug panel. Its debug key shows the balance and a row per product; 0 adds a million to
	/// the balance, a product's number buys it, then upgrades it, and once no upgrade is left unbuys it, so it
	/// cycles; the key again hides the panel, and the numbers do nothing.
	/// </summary>
	[Fact]
	public void ProfileDebugPanelBuysUpgradesAndCyclesProducts()
	{
		Scenes.debug = true;
		StartAtMenu();
		Press(KeyCode.Tab);
		Press(KeyCode.F8);
		Product colors = Settings<ProductSettings>.Instance.products[0];
		Assert.Contains("0. Balance: " + string.Format("{0:n0}", Profile.balance), Engine.gui);
		Assert.Contains("1 " + colors.name, Engine.gui);
		Assert.Null(Profile.GetProductInfo(colors));

		int balance = Profile.balance;
		Press(KeyCode.Alpha0);
		Assert.Equal(balance + 1000000, Profile.balance);
		Assert.Contains("0. Balance: " + string.Format("{0:n0}", Profile.balance), Engine.gui);

		Press(KeyCode.Alpha1);
		Assert.NotNull(Profile.GetProductInfo(colors));
		Assert.Equal(balance + 1000000 - colors.cost, Profile.balance);
		Assert.Contains("0 / " + colors.upgrades.Count, Engine.gui);
		for (int level = 1; level <= colors.upgrades.Count; level++)
		{
			Press(KeyCode.Alpha1);
			Assert.Equal(level, Profile.GetProductInfo(colors).currentUpgradeLevel);
			Assert.Contains(level + " / " + colors.upgrades.Count, Engine.gui);
		}
		Press(KeyCode.Alpha1);
		Assert.Null(Profile.GetProductInfo(colors));

		Press(KeyCode.F8);
		Assert.DoesNotContain("1 " + colors.name, Engine.gui);
		Press(KeyCode.Alpha1);
		Assert.Null(Profile.GetProductInfo(colors));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: analytics. The menu's tracking manager logs its page view on start, and a powerup taken in a game (the
	/// player's shot at it) logs its game event.
	/// </summary>
	[Fact]
	public void PageViewAndPowerupEventsReachTheAnalytics()
	{
		StartAtMenu();
		Assert.Equal(new[] { "Start" }, Google.analytics.pageViews);

		Play();
		Game.powerups.SpawnPowerup(4);
		Powerup extraLife = Object.FindObjectsOfType<Powerup>().Cast<Powerup>().Single(p => p.type == PowerupType.ExtraLife);
		Game.SpawnAbsorber(extraLife.transform.position, 0);
		Assert.Contains(Google.analytics.events, e => e.SequenceEqual(new[] { "GameEvents", "GamePlay", "ExtraLifeUsed_" }));
		Run(0.5f);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: the expiry check stays in force. The boot scene holds it, its dates unset: a fresh start logs the check
	/// and goes on to the intro; a start whose prefs hold the expired mark quits at once, and so does every later one.
	/// </summary>
	[Fact]
	public void BootSceneExpiryCheckQuitsEveryStartOnceMarked()
	{
		Engine.LoadScene(Scenes.First);
		Assert.True(RunUntil(() => Application.loadedLevelName == "Intro", 20f));
		Assert.False(Engine.quitRequested);
		Assert.Contains("QuitAfterDate.cs is enabled. Build active within expiration dates: " + DateTime.Today + " to " + DateTime.Today, Engine.log);

		PlayerPrefs.SetInt("WubCount", 1);
		PlayerPrefs.Save();
		for (int start = 0; start < 2; start++)
		{
			Restart();
			Engine.LoadScene(Scenes.First);
			Engine.Step(Program.FrameTime);
			Assert.True(Engine.quitRequested);
		}
		Assert.Empty(Engine.errors);
	}
}
