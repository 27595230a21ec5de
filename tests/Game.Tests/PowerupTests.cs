using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PowerupTests : GameTest
{
	/// <summary>
	/// The sounds heard so far (see Listen).
	/// </summary>
	readonly HashSet<string> heard = new HashSet<string>();

	/// <summary>
	/// Job: Clear. The lightning powerup falls, is shot, and its bolt runs from pill to pill, exploding each pill it
	/// reaches once, then leaves.
	/// </summary>
	[Fact]
	public void LightningRunsThroughThePillsOnceEachAndGoes()
	{
		GameManager game = StartGame("Lightning");
		Powerup lightning = Drop(game, 1);
		Assert.Equal(PowerupType.Clear, lightning.type);
		Assert.True(Until(() => game.GetAllOnScreenPills().Count >= 2, 5f));
		Assert.True(Shoot(game, lightning.transform));
		ElectricEffect bolt = Object.FindObjectOfType<ElectricEffect>();
		Assert.NotNull(bolt);
		Assert.Contains("TriggerPowerup", heard);

		int combo = game.combos.currentComboLength;
		int killed = 0;
		List<Enemy> live = new List<Enemy>();
		Assert.True(Until(() =>
		{
			killed += Deaths(game, live);
			return bolt == null;
		}, 8f));
		Assert.True(killed > 0);
		Assert.Equal(killed, game.combos.currentComboLength - combo);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: Clear. Pills the bolt is heading for that a bomb's blast takes first are skipped, not exploded again;
	/// the bolt goes on to the pills still there and leaves.
	/// </summary>
	[Fact]
	public void LightningSkipsPillsBlownUpBeforeItReachesThem()
	{
		GameManager game = StartGame("Lightning");
		Powerup lightning = Drop(game, 1);
		Assert.True(Until(() => game.GetAllOnScreenPills().Count >= 3, 5f));
		Assert.True(Shoot(game, lightning.transform));
		ElectricEffect bolt = Object.FindObjectOfType<ElectricEffect>();
		bolt._currentTarget.DestroyForReprieve(true);
		bolt.enemiesToDestroy.ForEach(e => e.DestroyForReprieve(true));

		int combo = game.combos.currentComboLength;
		int killed = 0;
		List<Enemy> live = new List<Enemy>();
		Deaths(game, live);
		Assert.True(Until(() =>
		{
			killed += Deaths(game, live);
			return bolt == null;
		}, 8f));
		Assert.Equal(killed, game.combos.currentComboLength - combo);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: SlowMo. Shooting the powerup slows time and the music for the product's seconds; near the end time
	/// eases back, then runs at full speed again.
	/// </summary>
	[Fact]
	public void SlowMotionSlowsTimeAndMusicThenEasesBack()
	{
		GameManager game = StartGame("Slow Mo");
		Powerup slow = Drop(game, 2);
		Assert.True(Shoot(game, slow.transform));
		Assert.Equal(game.powerups.slowMoScale, Time.timeScale, 3);
		Wait(1f);
		Assert.True(Music.pitch < 1f);
		bool eased = false;
		Assert.True(Until(() =>
		{
			eased |= Time.timeScale > game.powerups.slowMoScale + 0.01f && Time.timeScale < 0.99f;
			return Time.timeScale == 1f;
		}, 5f));
		Assert.True(eased);
		Wait(0.1f);
		Assert.Equal(1f, Music.pitch, 3);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: Invincibility. The player's colours cycle through the rainbow, the music rises, a pill of the other
	/// colour counts as a hit; after the product's seconds the level palette and music come back.
	/// </summary>
	[Fact]
	public void InvincibilityCyclesTheColoursAndTakesEveryPillThenEnds()
	{
		GameManager game = StartGame("Invincibility");
		Powerup star = Drop(game, 3);
		Assert.True(Shoot(game, star.transform));
		Assert.True(game.powerups.isInvincible);
		Wait(0.2f);
		Color first = ColorManager.instance.GetCurrentPalette().gamePrimary;
		Wait(0.2f);
		Assert.NotEqual(first, ColorManager.instance.GetCurrentPalette().gamePrimary);
		Assert.True(Music.pitch > 1f);

		// A pill of the other colour (switching colour when the pill at hand is the player's).
		Enemy other = null;
		Assert.True(Until(() => (other = LowPill(game)) != null, 5f));
		if (other.colorId == game.player.colorId) Engine.PressButton("Color Change");
		Wait(0.1f);
		Assert.NotEqual(game.player.colorId, other.colorId);
		int combo = game.combos.currentComboLength;
		Assert.True(Shoot(game, other.transform));
		Assert.Equal(combo + 1, game.combos.currentComboLength);

		Assert.True(Until(() => !game.powerups.isInvincible, 6f));
		Wait(1.5f);
		Palette level = ColorManager.instance.levels[ColorManager.instance.GetPaletteId()];
		Assert.True(Same(level.gamePrimary, ColorManager.instance.GetCurrentPalette().gamePrimary));
		Assert.Equal(1f, Music.pitch, 3);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: ExtraLife. The extra life adds a life and its orb flies to the life indicator; at the most lives the
	/// pickup bursts into a ring of orbs instead.
	/// </summary>
	[Fact]
	public void ExtraLifeFliesToTheLivesAndBurstsWhenFull()
	{
		GameManager game = StartGame();
		int lives = game.currentLives;
		Powerup life = Drop(game, 4);
		Assert.Equal(PowerupType.ExtraLife, life.type);
		Assert.True(Shoot(game, life.transform));
		Assert.Equal(lives + 1, game.currentLives);
		Assert.Contains("ExtraLifeDing", heard);
		ExtraLifeEffect orb = Object.FindObjectOfType<ExtraLifeEffect>();
		Assert.NotNull(orb);
		Vector3 indicator = game.GetLifeIndicator().transform.position;
		Vector3 last = orb.transform.position;
		Assert.True(Until(() =>
		{
			if (orb != null) last = orb.transform.position;
			return orb == null;
		}, 5f));
		Assert.True(Mathf.Abs(last.x - indicator.x) < 1f && Mathf.Abs(last.y - indicator.y) < 1f, last + " vs " + indicator);

		while (game.currentLives < GameSettings.getSettings().maxLives)
		{
			Assert.True(Shoot(game, Drop(game, 4).transform));
		}
		heard.Clear();
		int orbs = Object.FindObjectsOfType<ExtraLifeEffect>().Length;
		Assert.True(Shoot(game, Drop(game, 4).transform));
		Assert.Equal(GameSettings.getSettings().maxLives, game.currentLives);
		Assert.Equal(orbs + 8, Object.FindObjectsOfType<ExtraLifeEffect>().Length);
		Assert.Contains("LifeOverfill", heard);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: TabletSwitch (the Tabletizer). Shooting the powerup turns up to its count of falling pills into tablets
	/// where they fly, which are shot for milligrams.
	/// </summary>
	[Fact]
	public void TabletSwitchTurnsPillsIntoTablets()
	{
		GameManager game = StartGame("Tabletizer");
		Assert.True(Until(() => game.GetAllOnScreenPills().FindAll(e => e.killsPeople).Count >= 4, 8f));
		Powerup tabletizer = Drop(game, 6);
		Assert.Equal(PowerupType.TabletSwitch, tabletizer.type);
		int pills = 0;
		int tablets = 0;
		Assert.True(Until(() =>
		{
			if (tabletizer == null) return true;
			pills = CountPills(game);
			tablets = CountTablets(game);
			if (ScriptedUser.MoveTo(game.cursor, tabletizer.transform.position, 0.5f)) Engine.PressButton("Fire");
			return false;
		}, 8f));
		Assert.Equal(pills - Product("Tabletizer").data.intValue, CountPills(game));
		Assert.Equal(tablets + Product("Tabletizer").data.intValue, CountTablets(game));
		Enemy tablet = game.GetAllEnemies().Find(e => e.gameObject.activeSelf && e.isTablet);
		Assert.True(Shoot(game, tablet.transform));
		Assert.Contains("TriggerPowerup", heard);
		Assert.Contains("TabletKill", heard);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: Bomb. The bomb marks up to its count of pills; a marked pill shot in its colour blows up the pills around
	/// it, and a marked one among them goes off in turn a moment later.
	/// </summary>
	[Fact]
	public void BombMarksPillsThatBlowUpAndChain()
	{
		GameManager game = StartGame();
		Assert.True(Until(() => game.GetAllOnScreenPills().FindAll(e => e.killsPeople && e.transform.position.y < 25f).Count >= 4, 8f));
		Powerup bomb = Drop(game, 0);
		Assert.Equal(PowerupType.Bomb, bomb.type);
		Assert.True(Shoot(game, bomb.transform));
		List<Enemy> marked = game.GetAllOnScreenPills().FindAll(e => e.explody);
		Assert.Equal(bomb.data.intValue, marked.Count);
		Assert.True(marked.TrueForAll(e => e.explodyEffect.activeSelf));

		Enemy target = marked[0];
		Enemy next = marked[1];
		Enemy near = game.GetAllOnScreenPills().Find(e => e.killsPeople && !e.explody);
		next.transform.position = target.transform.position + new Vector3(3f, 0f, 0f);
		near.transform.position = target.transform.position + new Vector3(-3f, 0f, 0f);
		if (target.colorId != game.player.colorId)
		{
			Engine.PressButton("Color Change");
		}
		Assert.True(Shoot(game, target.transform));
		Assert.Contains("Splodeboom", heard);
		Assert.False(near.gameObject.activeSelf);
		Assert.True(next.gameObject.activeSelf);
		Assert.True(Until(() => !next.gameObject.activeSelf, GameSettings.getSettings().bombChainTime + 0.2f));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: Bomb. A marked pill the player blows up counts as the player's bomb kill, which starts the count of
	/// bombs left to the shield over (an achievement for 2 of them in a row is not earned across it).
	/// </summary>
	[Fact]
	public void BlowingUpAMarkedPillIsThePlayersBombKill()
	{
		GameManager game = StartGame();
		AchievementSettings settings = Settings<AchievementSettings>.Instance;
		Achievement shield = AddAchievement("achievement-shield-bombs", "Shield Bombs", "AchKillXBombsWithShieldAfterLevelY", 2);

		Assert.True(Until(() => game.GetAllOnScreenPills().Exists(e => e.killsPeople && e.transform.position.y < 20f), 8f));
		Assert.True(Shoot(game, Drop(game, 0).transform));
		Enemy target = game.GetAllOnScreenPills().Find(e => e.explody);
		if (target.colorId != game.player.colorId) Engine.PressButton("Color Change");
		settings.AchievementEvent(AchEventType.ShieldBombKill);
		Assert.True(Shoot(game, target.transform));
		Assert.Contains("Splodeboom", heard);
		settings.AchievementEvent(AchEventType.ShieldBombKill);
		Assert.False(ProfileManager.GetCurrentProfile().CheckIfAchievementEarned(shield));
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: Flashbang. The flash whites out the screen with a bang and slows the music, then fades away over its
	/// recovery time and leaves.
	/// </summary>
	[Fact]
	public void FlashbangWhitesOutThenFades()
	{
		GameManager game = StartGame();
		Settings<PowerupSettings>.Instance.ActivatePowerup(PowerupType.Flashbang, game.player.transform, new GenericVariable());
		Wait(0.3f);
		FlashbangEffect flash = Object.FindObjectOfType<FlashbangEffect>();
		Assert.NotNull(flash);
		Assert.True(flash.flash.renderer.enabled);
		Assert.Contains("Flashbang", heard);
		Assert.DoesNotContain("TriggerPowerup", heard);
		Assert.True(Music.pitch < 1f);
		float opacity = flash.opacity;
		Assert.True(Until(() => flash == null || flash.opacity < opacity, 4f));
		Assert.True(Until(() => flash == null, 4f));
		Assert.Equal(1f, Music.pitch, 3);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: BigHead. The pills grow to twice their size for the product's seconds, then shrink back.
	/// </summary>
	[Fact]
	public void BigHeadGrowsThePillsThenShrinksThem()
	{
		GameManager game = StartGame("Big Head");
		Powerup big = Drop(game, 5);
		Assert.True(Shoot(game, big.transform));
		Assert.True(game.powerups.isBigHead);
		Assert.Contains("EmbiggenBegin", heard);
		Wait(1.5f);
		Enemy pill = game.GetAllOnScreenPills()[0];
		Assert.Equal(2f, pill.transform.localScale.x, 1);
		Assert.True(Until(() => !game.powerups.isBigHead, 8f));
		Assert.Contains("EmbiggenEnd", heard);
		Wait(1.5f);
		Assert.Equal(1f, game.GetAllOnScreenPills()[0].transform.localScale.x, 1);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: Monochrome (the anti-powerup). In a Minefield challenge anti-powerups fall among the pills; shooting one
	/// breaks the combo and sends a band up the screen that explodes the pills of the player's colour, then goes.
	/// </summary>
	[Fact]
	public void AntiPowerupBurstExplodesThePlayersColourAndGoes()
	{
		GameManager game = StartChallenge(LevelType.Minefield);
		int colour = game.player.colorId;
		Enemy anti = null;
		Assert.True(Until(() => (anti = game.GetAllOnScreenPills().Find(e => e.isAntiPowerup && e.transform.position.y < 26f)) != null
			&& game.GetAllOnScreenPills().Exists(e => e.killsPeople && e.colorId == colour), 15f));
		Kill(game);
		Assert.Equal(1, game.combos.currentComboLength);
		Assert.True(Shoot(game, anti.transform));
		Assert.Equal(0, game.combos.currentComboLength);
		SingleColorBurst burst = Object.FindObjectOfType<SingleColorBurst>();
		Assert.NotNull(burst);

		List<Enemy> live = new List<Enemy>();
		Deaths(game, live);
		int mine = 0;
		int others = 0;
		Assert.True(Until(() =>
		{
			foreach (Enemy e in live)
			{
				if (e.gameObject.activeSelf || !e.killsPeople || e.transform.position.y < game.gameplay.shieldLine.position.y) continue;
				if (e.colorId == colour) mine++;
				else others++;
			}
			Deaths(game, live);
			return burst == null;
		}, 8f));
		Assert.Contains("SingleColor", heard);
		Assert.True(mine > 0);
		Assert.Equal(0, others);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Job: Gunship. Bought and equipped, the gunship stands in for the cursor: its shots (the guns of the player's
	/// colour) take pills of that colour and bounce off the others, it takes the powerups and tablets it touches,
	/// and a pill crashing into it costs a life.
	/// </summary>
	[Fact]
	public void GunshipShootsInItsColourTakesTabletsAndCrashes()
	{
		GameManager game = StartGame("Gunship", "Tabletizer");
		LockedCursorMover ship = game.guiManager.gunship;
		Assert.True(game.gunshipMode);
		Assert.True(ship.gameObject.activeSelf);
		Assert.False(game.guiManager.cursor.gameObject.activeSelf);

		Assert.True(FireFromBelow(game, true, () => heard.Contains("EnemyKill")));
		Assert.Contains("Pew", heard);
		Assert.True(FireFromBelow(game, false, () => heard.Contains("LaserBounce")));

		// The ship takes a Tabletizer dropped onto it (another if its tablets fall out of reach), then flies into a tablet.
		Powerup tabletizer = null;
		Enemy tablet = null;
		heard.Clear();
		Assert.True(Until(() =>
		{
			if (tablet == null || !tablet.gameObject.activeSelf || tablet.transform.position.y < -26f)
			{
				tablet = game.GetAllEnemies().Find(e => e.gameObject.activeSelf && e.isTablet && e.transform.position.y > -20f);
				if (tablet == null && tabletizer == null)
				{
					game.powerups.SpawnPowerup(new Vector3(ship.transform.position.x, ship.transform.position.y + 4f, -1.5f), 6);
					tabletizer = NewestDrop();
				}
				if (tablet == null) ScriptedUser.MoveTo(ship, tabletizer.transform.position, 0.5f);
				return false;
			}
			ScriptedUser.MoveTo(ship, tablet.transform.position, 0.5f);
			return heard.Contains("TabletKill") && game.guiManager.gunshipController.tabletCollisionEffect.isPlaying;
		}, 8f));

		// The ship flies into the lowest pill it can reach (once more if a pill got through to the kill zone first).
		Vector3 gap = Vector3.one * 100f;
		for (int attempt = 0; attempt < 2 && (Mathf.Abs(gap.x) > 5f || Mathf.Abs(gap.y) > 5f); attempt++)
		{
			Enemy crash = null;
			int lives = game.currentLives;
			Assert.True(Until(() =>
			{
				if (game.currentLives < lives) return true;
				if (crash == null || !crash.gameObject.activeSelf) crash = game.GetAllOnScreenPills().Find(e => e.killsPeople && e.transform.position.y > -29f && Mathf.Abs(e.transform.position.x) < 45f);
				if (crash == null || !game.CheckIfGameRunning()) return false;
				gap = Vector3.one * 100f;
				foreach (Enemy e in game.GetAllOnScreenPills())
				{
					Vector3 d = e.transform.position - ship.transform.position;
					if (e.killsPeople && Mathf.Abs(d.x) + Mathf.Abs(d.y) < Mathf.Abs(gap.x) + Mathf.Abs(gap.y)) gap = d;
				}
				ScriptedUser.MoveTo(ship, crash.transform.position, 0.5f);
				return false;
			}, 8f));
		}
		Assert.True(Mathf.Abs(gap.x) < 5f && Mathf.Abs(gap.y) < 5f, "crashed at " + gap);
		Assert.Empty(Engine.errors);
	}

	// ---- the rules they rest on ----

	/// <summary>
	/// Rules of the drops: only equipped powerups drop (never the gunship), each with its product's data; one drops
	/// every powerupFrequency kills in a combo; with none equipped nothing drops; a normal game drops no
	/// anti-powerups.
	/// </summary>
	[Fact]
	public void DropsComeFromTheEquippedPowerupsEveryPowerupFrequencyKills()
	{
		GameManager game = StartGame("Slow Mo", "Gunship");
		HashSet<PowerupType> types = new HashSet<PowerupType>();
		for (int i = 0; i < 30; i++)
		{
			types.Add(game.powerups.GetPowerupByFrequency().type);
		}
		Assert.Equal(new HashSet<PowerupType> { PowerupType.Bomb, PowerupType.SlowMo }, types);

		int frequency = GameSettings.getSettings().powerupFrequency;
		int drops = CountDrops();
		for (int i = 1; i < frequency; i++)
		{
			Kill(game);
		}
		Assert.Equal(drops, CountDrops());
		Kill(game);
		Assert.Equal(drops + 1, CountDrops());
		Powerup drop = NewestDrop();
		Assert.Contains("PowerupDrop", heard);
		if (drop.type == PowerupType.SlowMo) Assert.Equal(Product("Slow Mo").data.floatValue, drop.data.floatValue);
		else Assert.Equal(Product("Bomb").data.intValue, drop.data.intValue);

		foreach (string name in new string[] { "Bomb", "Slow Mo", "Gunship" })
		{
			ProductAdapter.EquipProduct(ProductAdapter.AdaptProduct(Product(name)));
		}
		drops = CountDrops();
		for (int i = 0; i < frequency; i++)
		{
			Kill(game);
		}
		game.powerups.SpawnPowerup();
		Assert.Equal(drops, CountDrops());

		// Anti-powerups need special gameplay, which the normal game has not.
		Assert.Null(game.enemies.SpawnNewAntiPowerup());
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Rules of the dispatch: ActivatePowerup runs the PowerupLogic method named after the type with the powerup's
	/// GenericVariable (an int count for Bomb, float seconds for BigHead), after the trigger sound; an upgraded
	/// product drops its powerup with the upgrade's data.
	/// </summary>
	[Fact]
	public void ActivationRunsTheLogicNamedByTheTypeWithItsData()
	{
		GameManager game = StartGame();
		Assert.True(Until(() => game.GetAllOnScreenPills().FindAll(e => e.killsPeople && !e.explody).Count >= 3, 8f));
		GenericVariable one = new GenericVariable();
		one.intValue = 1;
		Settings<PowerupSettings>.Instance.ActivatePowerup(PowerupType.Bomb, game.player.transform, one);
		Assert.Equal(1, game.GetAllOnScreenPills().FindAll(e => e.explody).Count);
		Wait(0.1f);
		Assert.Contains("TriggerPowerup", heard);

		GenericVariable second = new GenericVariable();
		second.floatValue = 1f;
		Settings<PowerupSettings>.Instance.ActivatePowerup(PowerupType.BigHead, game.player.transform, second);
		Assert.True(game.powerups.isBigHead);
		Assert.True(Until(() => !game.powerups.isBigHead, 1.5f));

		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		Product bomb = Product("Bomb");
		profile.AddToBalance(ProductAdapter.AdaptProduct(bomb).nextUpgradeCost);
		ProductAdapter.UpgradeProduct(ProductAdapter.AdaptProduct(bomb));
		Assert.Equal(1, profile.GetProductInfo(bomb).currentUpgradeLevel);
		Assert.Equal(profile.GetProductInfo(bomb).GetData().intValue, game.powerups.GetPowerupByFrequency().data.intValue);
		Assert.NotEqual(bomb.data.intValue, game.powerups.GetPowerupByFrequency().data.intValue);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Rules of the kill zone: a powerup falling into it goes without costing a life; a pill falling into it costs
	/// a life and ends the timed effects (slow motion, big head, gunship).
	/// </summary>
	[Fact]
	public void KillZoneTakesPowerupsFreelyAndALifeEndsTheTimedEffects()
	{
		GameManager game = StartGame();
		int lives = game.currentLives;
		game.powerups.SpawnPowerup(new Vector3(0f, -26f, -1.5f), 2);
		Powerup low = NewestDrop();
		Assert.True(Until(() => low == null, 4f));
		Assert.Equal(lives, game.currentLives);

		GenericVariable seconds = new GenericVariable();
		seconds.floatValue = 10f;
		PowerupSettings powerups = Settings<PowerupSettings>.Instance;
		powerups.ActivatePowerup(PowerupType.SlowMo, game.player.transform, seconds);
		powerups.ActivatePowerup(PowerupType.BigHead, game.player.transform, seconds);
		powerups.ActivatePowerup(PowerupType.Gunship, game.player.transform, seconds);
		Assert.True(Until(() => game.powerups.isGunship, 1f));
		Enemy pill = game.GetAllOnScreenPills().Find(e => e.killsPeople);
		pill.transform.position = new Vector3(0f, -33f, -1.5f);
		Assert.True(Until(() => game.currentLives < lives, 1f));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(game.powerups.isBigHead);
		Assert.False(game.powerups.isGunship);
		Assert.False(game.guiManager.gunship.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Rules of the side walls: a powerup pushed toward a wall stops at it, inside the screen, where the cursor
	/// (which reaches x 50) still takes it; one pushed into the other wall still falls to the kill zone.
	/// </summary>
	[Fact]
	public void PowerupsPushedIntoTheSideWallsStayInside()
	{
		GameManager game = StartGame();
		Powerup left = Drop(game, 0);
		Powerup right = Drop(game, 0);
		left.rigidbody.velocity = new Vector3(-80f, -4f, 0f);
		right.rigidbody.velocity = new Vector3(80f, -20f, 0f);
		Wait(1.5f);
		Assert.InRange(left.transform.position.x, -53f, -45f);
		Assert.True(Until(() =>
		{
			if (left == null) return true;
			if (ScriptedUser.MoveTo(game.cursor, left.transform.position + Vector3.right * 1.5f, 0.5f)) Engine.PressButton("Fire");
			return false;
		}, 5f));
		Assert.Contains("TriggerPowerup", heard);
		Vector3 last = right.transform.position;
		Assert.True(Until(() =>
		{
			if (right == null) return true;
			last = right.transform.position;
			Assert.True(last.x < 53f, "at " + last);
			return false;
		}, 5f));
		Assert.True(last.y < -25f, "gone at " + last);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Rules of the level end: a powerup still falling when the level is done turns into a ring of tablets, while
	/// an extra life stays.
	/// </summary>
	[Fact]
	public void PowerupsLeftAtTheLevelEndTurnIntoTablets()
	{
		GameManager game = StartGame();
		Powerup bomb = Drop(game, 0);
		Powerup life = Drop(game, 4);
		Assert.True(Until(() => bomb.transform.position.y < 20f, 4f));
		Vector3 last = bomb.transform.position;
		Assert.True(Until(() =>
		{
			if (bomb == null) return true;
			last = bomb.transform.position;
			if (game.CheckIfGameRunning()) Kill(game);
			return false;
		}, 10f));
		Assert.True(bomb == null);
		// The ring's tablets fly out from where the powerup was at 30 to 50 units a second.
		int ring = game.GetAllEnemies().FindAll(e => e.gameObject.activeSelf && e.isTablet && Vector3.Distance(e.transform.position, last) < 8f && e.rigidbody.velocity.magnitude >= 29f).Count;
		Assert.Equal(Settings<GameplaySettings>.Instance.unusedPowerupTabletCount, ring);
		Assert.True(life != null);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Rules of the anti-powerups: in a challenge at most the level's count fall at a time; one shot while
	/// invincible scores as a kill instead of bursting.
	/// </summary>
	[Fact]
	public void AntiPowerupsFallUpToTheLevelsCountAndScoreWhileInvincible()
	{
		GameManager game = StartChallenge(LevelType.Minefield);
		Assert.True(Until(() => CountAnti(game) > 0, 10f));
		Wait(2f);
		Assert.InRange(CountAnti(game), 1, game.numAntiPowerups);

		GenericVariable seconds = new GenericVariable();
		seconds.floatValue = 10f;
		Settings<PowerupSettings>.Instance.ActivatePowerup(PowerupType.Invincibility, game.player.transform, seconds);
		Enemy anti = null;
		Assert.True(Until(() => (anti = game.GetAllOnScreenPills().Find(e => e.isAntiPowerup && e.transform.position.y < 26f)) != null, 10f));
		int combo = game.combos.currentComboLength;
		Assert.True(Shoot(game, anti.transform));
		Assert.Null(Object.FindObjectOfType<SingleColorBurst>());
		Assert.Equal(combo + 1, game.combos.currentComboLength);
		Assert.Empty(Engine.errors);
	}

	// ---- helpers ----

	GameManager StartGame(params string[] products)
	{
		GameManager game = StartAtMenu();
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		profile.showTutorial = false;
		foreach (string name in products)
		{
			Buy(name);
		}
		Object.FindObjectOfType<IntakeMenuController>().StartGame();
		Assert.True(Until(() => game.CheckIfGameRunning() && game.GetAllOnScreenPills().Count > 0, 20f));
		return game;
	}

	GameManager StartChallenge(LevelType type)
	{
		GameManager game = StartAtMenu();
		ProfileManager.GetCurrentProfile().showTutorial = false;
		Object.FindObjectOfType<IntakeMenuController>().StartChallenge(type);
		Assert.True(Until(() => game.CheckIfChallengeMode() && game.GetAllOnScreenPills().Count > 0, 20f));
		return game;
	}

	static Product Product(string name)
	{
		return Settings<ProductSettings>.Instance.GetProductByName(name);
	}

	/// <summary>
	/// One pill shot in the player's colour, as the absorber reports it.
	/// </summary>
	void Kill(GameManager game)
	{
		game.ReportSameColorEnemyHit(game.player.colorId, Vector3.zero, Vector3.zero, true, true);
		Listen();
	}

	static int CountDrops()
	{
		return Array.FindAll(Object.FindObjectsOfType<Powerup>(), p => !p.isAntiPowerup).Length;
	}

	static Powerup NewestDrop()
	{
		Powerup[] all = Array.FindAll(Object.FindObjectsOfType<Powerup>(), p => !p.isAntiPowerup);
		return all.Length == 0 ? null : all[all.Length - 1];
	}

	static int CountAnti(GameManager game)
	{
		return game.GetAllOnScreenPills().FindAll(e => e.isAntiPowerup).Count;
	}

	/// <summary>
	/// A pill on screen below y 20, where the ship can get below it.
	/// </summary>
	static Enemy LowPill(GameManager game)
	{
		return game.GetAllOnScreenPills().Find(e => e.killsPeople && e.transform.position.y < 20f && e.transform.position.y > -10f && Mathf.Abs(e.transform.position.x) < 45f);
	}

	/// <summary>
	/// Buys the product as the shop's buy button does, with the money earned for it.
	/// </summary>
	static void Buy(string name)
	{
		Product product = Product(name);
		ProfileManager.GetCurrentProfile().AddToBalance(product.cost);
		ProductAdapter.UpgradeProduct(ProductAdapter.AdaptProduct(product));
	}

	/// <summary>
	/// Drops the powerup of PowerupManager.powerupPrefabs[index] from the top, as the game's timers do.
	/// </summary>
	Powerup Drop(GameManager game, int index)
	{
		List<Powerup> before = new List<Powerup>(Object.FindObjectsOfType<Powerup>());
		game.powerups.SpawnPowerup(index);
		foreach (Powerup p in Object.FindObjectsOfType<Powerup>())
		{
			if (!before.Contains(p)) return p;
		}
		return null;
	}

	/// <summary>
	/// Moves the cursor onto the target with the mouse and fires, until the target is gone.
	/// </summary>
	bool Shoot(GameManager game, Transform target)
	{
		bool done = Until(() =>
		{
			Engine.SetAxis("Mouse X", 0f);
			Engine.SetAxis("Mouse Y", 0f);
			if (target == null || !target.gameObject.activeInHierarchy) return true;
			if (ScriptedUser.MoveTo(game.cursor, target.position + target.rigidbody.velocity * Program.FrameTime, 0.5f)) Engine.PressButton("Fire");
			return false;
		}, 8f);
		Engine.SetAxis("Mouse X", 0f);
		Engine.SetAxis("Mouse Y", 0f);
		return done;
	}

	/// <summary>
	/// Holds Fire with the gunship below a pill until done, picking another pill when the one at hand goes or falls
	/// low, and switching colour so the guns are (or are not) of the pill's colour.
	/// </summary>
	bool FireFromBelow(GameManager game, bool sameColour, Func<bool> done)
	{
		Enemy pill = null;
		bool ok = Until(() =>
		{
			if (done()) return true;
			if (pill == null || !pill.gameObject.activeSelf || pill.transform.position.y < -10f)
			{
				Engine.SetButton("Fire", false);
				pill = LowPill(game);
				if (pill != null && (pill.colorId == game.player.colorId) != sameColour) Engine.PressButton("Color Change");
				return false;
			}
			Engine.SetButton("Fire", ScriptedUser.MoveTo(game.guiManager.gunship, new Vector3(pill.transform.position.x, -26f, 0f), 0.5f));
			return false;
		}, 10f);
		Engine.SetButton("Fire", false);
		return ok;
	}

	bool Until(Func<bool> condition, float seconds)
	{
		return RunUntil(() =>
		{
			Listen();
			return condition();
		}, seconds);
	}

	void Wait(float seconds)
	{
		Until(() => false, seconds);
	}

	/// <summary>
	/// Notes the sounds playing this frame (SfxSettings names each sound's object "Sfx name").
	/// </summary>
	void Listen()
	{
		foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
		{
			if (source.isPlaying && source.name.StartsWith("Sfx ")) heard.Add(source.name.Substring(4));
		}
	}

	/// <summary>
	/// Pills and tablets that went since the last call (live holds those seen alive).
	/// </summary>
	static int Deaths(GameManager game, List<Enemy> live)
	{
		int died = 0;
		for (int i = live.Count - 1; i >= 0; i--)
		{
			if (live[i].gameObject.activeSelf) continue;
			died++;
			live.RemoveAt(i);
		}
		foreach (Enemy e in game.GetAllEnemies())
		{
			if (e.gameObject.activeSelf && !live.Contains(e)) live.Add(e);
		}
		return died;
	}

	static int CountPills(GameManager game)
	{
		return game.GetAllEnemies().FindAll(e => e.gameObject.activeSelf && e.killsPeople).Count;
	}

	static int CountTablets(GameManager game)
	{
		return game.GetAllEnemies().FindAll(e => e.gameObject.activeSelf && e.isTablet).Count;
	}

	static bool Same(Color a, Color b)
	{
		return Mathf.Abs(a.r - b.r) < 0.01f && Mathf.Abs(a.g - b.g) < 0.01f && Mathf.Abs(a.b - b.b) < 0.01f;
	}

	static AudioSource Music
	{
		get { return Settings<MusicSettings>.Instance.GetComponents<AudioSource>()[0]; }
	}
}
