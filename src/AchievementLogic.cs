/*
 * Evaluates achievement conditions. Each public Ach method is tagged with AchListenerAttribute
 * event types and returns true when its condition holds for the event stored in
 * AchievementSettings.currentEventType, which CheckEventType reads. Conditions that span several
 * events keep counters, flags and timestamps as named values inherited from NamedValueHolder.
 * Typically a start event such as StartGame or LevelStart resets them, in-game events update them,
 * and an ending event tests them. SetValueContext must run with the achievement being evaluated
 * before its method is called. Other conditions read live game, profile, product or leaderboard
 * state directly.
 */
using UnityEngine;

public class AchievementLogic : NamedValueHolder
{
	/// <summary>
	/// Set by SetValueContext. The progress-reporting methods pass it to UpdateAchievementProgress,
	/// so it must name the achievement whose method is running.
	/// </summary>
	private Achievement _currentAchievement;

	/// <summary>
	/// Selects the named-value context by the achievement's title, then remembers the achievement
	/// itself. Both steps must happen before a handler runs, so that GetInt/SetInt and the progress
	/// updates apply to the right achievement.
	/// </summary>
	public void SetValueContext(Achievement achievement)
	{
		SetValueContext(achievement.title);
		_currentAchievement = achievement;
	}

	[AchListenerAttribute(AchEventType.LevelEnd)]
	[AchListenerAttribute(AchEventType.SwitchColor)]
	[AchListenerAttribute(AchEventType.LevelStart)]
	public bool AchBeatLevelNoSwitch()
	{
		// Counts SwitchColor events between LevelStart and LevelEnd. LevelEnd is true only when
		// the count is still 0, meaning no switch happened during the level.
		if (CheckEventType(AchEventType.LevelStart))
		{
			SetInt("colorSwitches", 0);
			return false;
		}
		if (CheckEventType(AchEventType.SwitchColor))
		{
			SetInt("colorSwitches", GetInt("colorSwitches") + 1);
			return false;
		}
		if (CheckEventType(AchEventType.LevelEnd))
		{
			return GetInt("colorSwitches") <= 0;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.PlayerPillKill)]
	public bool AchKillNumberOfPillsInTime(int numberOfPills, float time)
	{
		// The window start and streak persist across calls. Time.timeSinceLevelLoad is measured
		// from the last scene load, so the stored start only makes sense within one loaded scene.
		float startTime = GetFloat("startTime");
		int killStreak = GetInt("killStreak");
		bool result = false;
		// Example with time=5 and numberOfPills=3: a window opens at t=10 with streak 1. Kills at
		// 12 and 14 raise it to 2 and then 3, and the second returns true. A kill at 16 is 6
		// seconds after the start, so it reopens the window at 16 with streak 1.
		if (Time.timeSinceLevelLoad - startTime <= time)
		{
			killStreak++;
			// Uses == rather than >=, so a window returns true only once, on the exact kill that
			// reaches the count. The kill that opens a window sets the streak to 1 in the else
			// branch and never returns true itself.
			if (killStreak == numberOfPills)
			{
				result = true;
			}
		}
		else
		{
			startTime = Time.timeSinceLevelLoad;
			killStreak = 1;
		}
		SetFloat("startTime", startTime);
		SetInt("killStreak", killStreak);
		return result;
	}

	[AchListenerAttribute(AchEventType.KillPill)]
	public bool AchKillTotalNumberOfPills(int numberOfPills)
	{
		// Counts every KillPill with no reset. Once the count reaches numberOfPills, each further
		// kill also returns true.
		int pillsKilled = GetInt("pillsKilled");
		pillsKilled++;
		SetInt("pillsKilled", pillsKilled);
		return pillsKilled >= numberOfPills;
	}

	[AchListenerAttribute(AchEventType.MGEarned)]
	public bool AchEarnTotalMG(int mgEarned)
	{
		// Reports progress as the profile's lifetimeBalance over the target. For example, 500 of
		// 1000 reports 0.5. The result reads the same balance directly, so it does not depend on
		// how many MGEarned events arrived.
		ProfileManager.GetCurrentProfile().UpdateAchievementProgress(_currentAchievement, (float)ProfileManager.GetCurrentProfile().lifetimeBalance / mgEarned, mgEarned);
		return ProfileManager.GetCurrentProfile().lifetimeBalance >= mgEarned;
	}

	[AchListenerAttribute(AchEventType.LevelStart)]
	[AchListenerAttribute(AchEventType.LevelEnd)]
	[AchListenerAttribute(AchEventType.KillTablet)]
	[AchListenerAttribute(AchEventType.LoseCombo)]
	public bool AchKillTabletsInReprieve(int tabletsKilled)
	{
		// The flag is read once up front. The LevelStart branch tests this snapshot taken before
		// any change made in the same call.
		bool started = GetBool("started");
		// LevelEnd opens the tracking window and zeroes the tablet count. KillTablet events then
		// add to it, a LoseCombo closes the window, and the next LevelStart while the window is
		// open closes it and tests the count.
		if (CheckEventType(AchEventType.LevelEnd))
		{
			SetBool("started", true);
			SetInt("tabletsKilled", 0);
			return false;
		}
		if (!started)
		{
			// Before the first LevelEnd, and after a LoseCombo, every listened event returns false
			// without changing state.
			return false;
		}
		if (CheckEventType(AchEventType.KillTablet))
		{
			SetInt("tabletsKilled", GetInt("tabletsKilled") + 1);
			return false;
		}
		if (CheckEventType(AchEventType.LoseCombo))
		{
			SetBool("started", false);
			return false;
		}
		if (CheckEventType(AchEventType.LevelStart))
		{
			if (!started)
			{
				return false;
			}
			SetBool("started", false);
			// Example with tabletsKilled=4: LevelEnd, then five KillTablet events, then LevelStart
			// with no LoseCombo in between. The count is 5 ≥ 4, so this returns true.
			return GetInt("tabletsKilled") >= tabletsKilled;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.KillBomb)]
	[AchListenerAttribute(AchEventType.BombKill)]
	public bool AchPillsKilledWithBomb(int pillsToKill)
	{
		// Each KillBomb starts a fresh count. The BombKill events that follow add up until the
		// next KillBomb, so a threshold has to be reached by kills that follow one bomb.
		if (CheckEventType(AchEventType.KillBomb))
		{
			SetInt("bombPillsKilled", 0);
			return false;
		}
		if (CheckEventType(AchEventType.BombKill))
		{
			SetInt("bombPillsKilled", GetInt("bombPillsKilled") + 1);
			return GetInt("bombPillsKilled") >= pillsToKill;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.BombChain)]
	[AchListenerAttribute(AchEventType.KillBomb)]
	public bool AchBombChain(int bombsToChain)
	{
		// Same reset pattern as AchPillsKilledWithBomb: KillBomb zeroes the chain, and each
		// BombChain adds one and tests the threshold.
		if (CheckEventType(AchEventType.KillBomb))
		{
			SetInt("bombsChained", 0);
			return false;
		}
		if (CheckEventType(AchEventType.BombChain))
		{
			SetInt("bombsChained", GetInt("bombsChained") + 1);
			return GetInt("bombsChained") >= bombsToChain;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.KillPill)]
	public bool AchComboLength(int comboLength)
	{
		// Reads the live combo length at each KillPill, so no state is kept between calls.
		return Settings<GlobalReferenceSettings>.Instance.game.combos.currentComboLength >= comboLength;
	}

	[AchListenerAttribute(AchEventType.LightningStart)]
	[AchListenerAttribute(AchEventType.LightningKill)]
	[AchListenerAttribute(AchEventType.LightningEnd)]
	public bool AchLightningKill(int pillsToKill)
	{
		// LightningStart zeroes the kill count and arms tracking. Kill and End events before any
		// start return false.
		if (CheckEventType(AchEventType.LightningStart))
		{
			SetBool("lightningStarted", true);
			SetInt("lightningKill", 0);
			return false;
		}
		if (!GetBool("lightningStarted"))
		{
			return false;
		}
		// Both LightningKill and LightningEnd fall through to the final test. The LightningEnd
		// event returns true if the threshold was already met, even though it clears the flag.
		if (CheckEventType(AchEventType.LightningKill))
		{
			SetInt("lightningKill", GetInt("lightningKill") + 1);
		}
		if (CheckEventType(AchEventType.LightningEnd))
		{
			SetBool("lightningStarted", false);
		}
		return GetInt("lightningKill") >= pillsToKill;
	}

	[AchListenerAttribute(AchEventType.StartSloMo)]
	[AchListenerAttribute(AchEventType.KillPill)]
	[AchListenerAttribute(AchEventType.EndSloMo)]
	public bool AchSloMoKill(int pillsToKill)
	{
		// StartSloMo only arms the flag and does not zero the count. The count is cleared at
		// EndSloMo instead, so it starts at whatever value the last EndSloMo left.
		if (CheckEventType(AchEventType.StartSloMo))
		{
			SetBool("sloMoStarted", true);
			return false;
		}
		if (!GetBool("sloMoStarted"))
		{
			return false;
		}
		// Read before the EndSloMo reset below. The closing EndSloMo therefore returns true when
		// the kills during this slow-mo already met the threshold.
		int sloMoKills = GetInt("sloMoKill");
		if (CheckEventType(AchEventType.KillPill))
		{
			sloMoKills++;
			SetInt("sloMoKill", sloMoKills);
		}
		if (CheckEventType(AchEventType.EndSloMo))
		{
			SetBool("sloMoStarted", false);
			SetInt("sloMoKill", 0);
		}
		return sloMoKills >= pillsToKill;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.ShieldKill)]
	public bool AchKillWithShield(int pillsToKill)
	{
		// Counts ShieldKill events for a whole game from StartGame. Once the threshold is reached,
		// each later ShieldKill also returns true.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetInt("shieldKill", 0);
			return false;
		}
		if (CheckEventType(AchEventType.ShieldKill))
		{
			SetInt("shieldKill", GetInt("shieldKill") + 1);
		}
		return GetInt("shieldKill") >= pillsToKill;
	}

	[AchListenerAttribute(AchEventType.EndInvincibility)]
	[AchListenerAttribute(AchEventType.StartInvincibility)]
	[AchListenerAttribute(AchEventType.KillPill)]
	public bool AchInvincibleKill(int pillsToKill)
	{
		// Mirrors AchSloMoKill: StartInvincibility arms the flag, KillPill counts while armed, and
		// EndInvincibility clears both. The count read before the reset decides what that event
		// returns.
		if (CheckEventType(AchEventType.StartInvincibility))
		{
			SetBool("invincibleStarted", true);
			return false;
		}
		if (!GetBool("invincibleStarted"))
		{
			return false;
		}
		int invincibleKills = GetInt("invincibleKill");
		if (CheckEventType(AchEventType.KillPill))
		{
			invincibleKills++;
			SetInt("invincibleKill", invincibleKills);
		}
		if (CheckEventType(AchEventType.EndInvincibility))
		{
			SetInt("invincibleKill", 0);
			SetBool("invincibleStarted", false);
		}
		return invincibleKills >= pillsToKill;
	}

	[AchListenerAttribute(AchEventType.BombKill)]
	[AchListenerAttribute(AchEventType.KillBomb)]
	[AchListenerAttribute(AchEventType.KillPill)]
	[AchListenerAttribute(AchEventType.BombChain)]
	[AchListenerAttribute(AchEventType.SwitchColor)]
	public bool AchBombKillWithNoKill()
	{
		// KillBomb arms the check and clears the hit flag. It then falls through the branches
		// below and returns false.
		if (CheckEventType(AchEventType.KillBomb))
		{
			SetBool("bombDetonated", true);
			SetBool("bombKilledSomething", false);
		}
		if (!GetBool("bombDetonated"))
		{
			return false;
		}
		// Any BombKill or BombChain after the arming bomb marks the bomb as having killed
		// something.
		if (CheckEventType(AchEventType.BombKill) || CheckEventType(AchEventType.BombChain))
		{
			SetBool("bombKilledSomething", true);
			return false;
		}
		// The next KillPill or SwitchColor ends the check. It returns true only if neither
		// BombKill nor BombChain arrived since the last KillBomb. For example, KillBomb followed
		// by SwitchColor gives true, and KillBomb, BombKill, KillPill gives false.
		if (CheckEventType(AchEventType.KillPill) || CheckEventType(AchEventType.SwitchColor))
		{
			SetBool("bombDetonated", false);
			return !GetBool("bombKilledSomething");
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.Purchase)]
	public bool AchPurchase()
	{
		// The listened event by itself satisfies the condition.
		return true;
	}

	[AchListenerAttribute(AchEventType.MaxUpgrade)]
	public bool AchMaxUpgrade()
	{
		// The listened event by itself satisfies the condition.
		return true;
	}

	[AchListenerAttribute(AchEventType.LevelStart)]
	[AchListenerAttribute(AchEventType.SwitchColor)]
	public bool AchSwitchColorsInLevel(int numSwitches)
	{
		// Counts switches from LevelStart. Each SwitchColor at or past numSwitches returns true,
		// and so does any other listened event that finds the count already there.
		if (CheckEventType(AchEventType.LevelStart))
		{
			SetInt("colorSwitches", 0);
			return false;
		}
		if (CheckEventType(AchEventType.SwitchColor))
		{
			SetInt("colorSwitches", GetInt("colorSwitches") + 1);
		}
		return GetInt("colorSwitches") >= numSwitches;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.KillPillUnderShield)]
	public bool AchKillSaves(int pillsToKill)
	{
		// Counts KillPillUnderShield events from StartGame. Once the threshold is met, every later
		// such event returns true.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetInt("saveKill", 0);
			return false;
		}
		if (CheckEventType(AchEventType.KillPillUnderShield))
		{
			SetInt("saveKill", GetInt("saveKill") + 1);
		}
		return GetInt("saveKill") >= pillsToKill;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.PowerupDrop)]
	[AchListenerAttribute(AchEventType.PlayerPillKill)]
	[AchListenerAttribute(AchEventType.LoseCombo)]
	public bool AchAlternateToFullCombo()
	{
		// StartGame or LoseCombo re-arms the check. Setting the last color to -1 means the next
		// kill is compared against -1 rather than a real color.
		if (CheckEventType(AchEventType.StartGame) || CheckEventType(AchEventType.LoseCombo))
		{
			SetBool("barbershopReady", true);
			SetInt("barbershopColor", -1);
		}
		if (CheckEventType(AchEventType.PlayerPillKill))
		{
			if (!GetBool("barbershopReady"))
			{
				return false;
			}
			int colorId = Settings<GlobalReferenceSettings>.Instance.game.player.colorId;
			// A kill in a different color from the previous kill is recorded. A kill in the same
			// color as the previous kill clears the ready flag until the next re-arm.
			if (GetInt("barbershopColor") != colorId)
			{
				SetInt("barbershopColor", colorId);
			}
			else
			{
				SetBool("barbershopReady", false);
			}
		}
		// PowerupDrop returns whether every kill since the last re-arm alternated color, then
		// re-arms. Example: kills in colors 0, 1, 0 followed by a drop give true, while kills in
		// 0, 0 followed by a drop give false.
		if (CheckEventType(AchEventType.PowerupDrop))
		{
			SetInt("barbershopColor", -1);
			bool wasReady = GetBool("barbershopReady");
			SetBool("barbershopReady", true);
			return wasReady;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.BeatGame)]
	public bool AchBeatTheGame()
	{
		// The listened event by itself satisfies the condition.
		return true;
	}

	[AchListenerAttribute(AchEventType.LifeLost)]
	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.BeatGame)]
	public bool AchBeatTheGameWithoutLosingALife()
	{
		// Eligibility is granted at StartGame, and any LifeLost revokes it for the rest of that
		// game. BeatGame reports the flag.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetBool("canGetBTGWLAL", true);
			return false;
		}
		if (CheckEventType(AchEventType.LifeLost))
		{
			SetBool("canGetBTGWLAL", false);
			return false;
		}
		if (CheckEventType(AchEventType.BeatGame))
		{
			return GetBool("canGetBTGWLAL");
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LoseCombo)]
	[AchListenerAttribute(AchEventType.LifeLost)]
	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.BeatGame)]
	public bool AchBeatTheGameWithoutLosingALifeOrBreakingCombo()
	{
		// Same as the previous method, except LoseCombo also revokes eligibility, so either a lost
		// life or a broken combo rules out this run.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetBool("canGetBTGWLALOBC", true);
			return false;
		}
		if (CheckEventType(AchEventType.LifeLost))
		{
			SetBool("canGetBTGWLALOBC", false);
			return false;
		}
		if (CheckEventType(AchEventType.LoseCombo))
		{
			SetBool("canGetBTGWLALOBC", false);
			return false;
		}
		if (CheckEventType(AchEventType.BeatGame))
		{
			return GetBool("canGetBTGWLALOBC");
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.KillBomb)]
	[AchListenerAttribute(AchEventType.LevelOverfill)]
	public bool AchBombOverfillKill()
	{
		// Stores the bomb's time. A LevelOverfill within 0.01 seconds of it returns true. For
		// example, a bomb at 42.000 and an overfill at 42.008 gives a difference of 0.008, which
		// is within the limit.
		if (CheckEventType(AchEventType.KillBomb))
		{
			SetFloat("bombOverfillStartTime", Time.timeSinceLevelLoad);
			return false;
		}
		return Time.timeSinceLevelLoad - GetFloat("bombOverfillStartTime") <= 0.01f;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.KillPill)]
	public bool AchLifetimePillsKilled(int amount)
	{
		// The counter is seeded from the profile's stored total at StartGame, so kills from
		// earlier sessions count toward the target.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetInt("lifetimePillKill", ProfileManager.GetCurrentProfile().totalPillsKilled);
			return false;
		}
		if (CheckEventType(AchEventType.KillPill))
		{
			SetInt("lifetimePillKill", GetInt("lifetimePillKill") + 1);
			// Progress is the running total over the target. For example, a profile total of 995
			// with amount 1000 reaches 1000/1000 = 1.0 and returns true on the fifth kill of the
			// game.
			ProfileManager.GetCurrentProfile().UpdateAchievementProgress(_currentAchievement, (float)GetInt("lifetimePillKill") / amount, amount);
			return GetInt("lifetimePillKill") >= amount;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.SwitchColor)]
	public bool AchLifetimeColorSwitches(int amount)
	{
		if (CheckEventType(AchEventType.StartGame))
		{
			// Seeded from the profile's totalColorSwitches at StartGame, then raised by one per
			// SwitchColor, with progress reported as count over amount.
			SetInt("lifetimeColorSwitches", ProfileManager.GetCurrentProfile().totalColorSwitches);
			return false;
		}
		if (CheckEventType(AchEventType.SwitchColor))
		{
			SetInt("lifetimeColorSwitches", GetInt("lifetimeColorSwitches") + 1);
			ProfileManager.GetCurrentProfile().UpdateAchievementProgress(_currentAchievement, (float)GetInt("lifetimeColorSwitches") / amount, amount);
			return GetInt("lifetimeColorSwitches") >= amount;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.PowerupDrop)]
	public bool AchLifetimePowerupDrop(int amount)
	{
		if (CheckEventType(AchEventType.StartGame))
		{
			SetInt("lifetimePowerupDropped", ProfileManager.GetCurrentProfile().totalPowerupsDropped);
			return false;
		}
		// Every listened event other than StartGame reaches this line, and so is counted as a
		// PowerupDrop.
		SetInt("lifetimePowerupDropped", GetInt("lifetimePowerupDropped") + 1);
		ProfileManager.GetCurrentProfile().UpdateAchievementProgress(_currentAchievement, (float)GetInt("lifetimePowerupDropped") / amount, amount);
		return GetInt("lifetimePowerupDropped") >= amount;
	}

	[AchListenerAttribute(AchEventType.Purchase)]
	public bool AchPurchaseEverything()
	{
		// Progress is owned items over the catalog total. For example, 12 of 15 items reports 0.8.
		// ProductSettings.GetTotalItems is called once for the ratio and again for the target
		// argument.
		ProfileManager.GetCurrentProfile().UpdateAchievementProgress(_currentAchievement, (float)ProfileManager.GetCurrentProfile().GetTotalItems() / Settings<ProductSettings>.Instance.GetTotalItems(), Settings<ProductSettings>.Instance.GetTotalItems());
		// On the Steam platform, and only when the Steam interface exists, the owned-item count is
		// also pushed to the "purchases" stat and stored.
		if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM && Steamworks.SteamInterface != null)
		{
			stats.SetStat("purchases", ProfileManager.GetCurrentProfile().GetTotalItems());
			stats.StoreStats();
			Debug.Log("SET PURCHASE STATS: " + ProfileManager.GetCurrentProfile().GetTotalItems());
		}
		// Both counts are compared as floats. The result is true once the profile owns at least as
		// many items as the catalog lists.
		return (float)Settings<ProductSettings>.Instance.GetTotalItems() <= (float)ProfileManager.GetCurrentProfile().GetTotalItems();
	}

	[AchListenerAttribute(AchEventType.LevelStart)]
	[AchListenerAttribute(AchEventType.PlayerPillKillClosecall)]
	public bool AchCloseCalls(int numCloseCalls)
	{
		// Counts PlayerPillKillClosecall events from LevelStart. Every listened event other than
		// LevelStart is counted.
		if (CheckEventType(AchEventType.LevelStart))
		{
			SetInt("closeCalls", 0);
			return false;
		}
		SetInt("closeCalls", GetInt("closeCalls") + 1);
		return GetInt("closeCalls") >= numCloseCalls;
	}

	[AchListenerAttribute(AchEventType.TabletFrenzyStart)]
	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.KillTablet)]
	public bool AchKillAllTabletFrenzyTablets()
	{
		// StartGame leaves frenzy mode. TabletFrenzyStart enters it and zeroes the kill count.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetBool("inTabletFrenzy", false);
			return false;
		}
		if (CheckEventType(AchEventType.TabletFrenzyStart))
		{
			SetBool("inTabletFrenzy", true);
			SetInt("tabletFrenzyKills", 0);
			return false;
		}
		// KillTablet increments the count even outside a frenzy, but the result is tested only
		// while in frenzy mode. The threshold comes from GameplaySettings.gameOverTabletCount.
		if (CheckEventType(AchEventType.KillTablet))
		{
			SetInt("tabletFrenzyKills", GetInt("tabletFrenzyKills") + 1);
		}
		if (!GetBool("inTabletFrenzy"))
		{
			return false;
		}
		return GetInt("tabletFrenzyKills") >= Settings<GameplaySettings>.Instance.gameOverTabletCount;
	}

	[AchListenerAttribute(AchEventType.Flashbang)]
	[AchListenerAttribute(AchEventType.LevelStart)]
	[AchListenerAttribute(AchEventType.StartGame)]
	public bool AchFlashbang(int times, int level)
	{
		// Counts Flashbang events for a whole game. Flashbangs before the given level are ignored
		// and return false. LevelStart events return false without touching state.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetInt("flashbangCount", 0);
			return false;
		}
		if (CheckEventType(AchEventType.Flashbang))
		{
			if (Settings<GlobalReferenceSettings>.Instance.game.currentLevel < level)
			{
				return false;
			}
			SetInt("flashbangCount", GetInt("flashbangCount") + 1);
			return GetInt("flashbangCount") >= times;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.Flashbang)]
	[AchListenerAttribute(AchEventType.LevelStart)]
	public bool AchKillXFlashbangsInALevel(int times)
	{
		// Like AchFlashbang, but the count restarts at every LevelStart and there is no level
		// restriction.
		if (CheckEventType(AchEventType.LevelStart))
		{
			SetInt("flashbangKillCount", 0);
			return false;
		}
		if (CheckEventType(AchEventType.Flashbang))
		{
			SetInt("flashbangKillCount", GetInt("flashbangKillCount") + 1);
			return GetInt("flashbangKillCount") >= times;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.PatternKill)]
	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.LevelStart)]
	[AchListenerAttribute(AchEventType.LevelEnd)]
	public bool AchPatternKill(int times)
	{
		// The running count survives a level boundary only when a PatternKill happened after the
		// last LevelEnd or StartGame. LevelStart zeroes it when the patternKilled flag is still
		// false at that point.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetInt("patternsKilled", 0);
			SetBool("patternKilled", false);
			return false;
		}
		if (CheckEventType(AchEventType.LevelEnd))
		{
			SetBool("patternKilled", false);
			return false;
		}
		if (CheckEventType(AchEventType.LevelStart))
		{
			if (!GetBool("patternKilled"))
			{
				SetInt("patternsKilled", 0);
			}
			return false;
		}
		// Each PatternKill sets the flag that protects the count at the next LevelStart, then adds
		// one and tests the threshold.
		if (CheckEventType(AchEventType.PatternKill))
		{
			SetBool("patternKilled", true);
			SetInt("patternsKilled", GetInt("patternsKilled") + 1);
			return GetInt("patternsKilled") >= times;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LevelStart)]
	public bool AchReachLevel(int level)
	{
		// Reads ProgressionSettings.currentLevel, whereas most other level checks here read
		// GlobalReferenceSettings.game.currentLevel. It is true only on the exact level, not
		// beyond it.
		return Settings<ProgressionSettings>.Instance.currentLevel == level;
	}

	[AchListenerAttribute(AchEventType.PatternKill)]
	[AchListenerAttribute(AchEventType.StartGame)]
	public bool AchTotalPatternKills(int times)
	{
		// Counts PatternKill events from StartGame with no per-level reset. The comparison is
		// written target-first but is equivalent to count ≥ times.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetInt("patternsKilled", 0);
			return false;
		}
		if (CheckEventType(AchEventType.PatternKill))
		{
			SetInt("patternsKilled", GetInt("patternsKilled") + 1);
			return times <= GetInt("patternsKilled");
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LoseCombo)]
	public bool AchSparta()
	{
		if (CheckEventType(AchEventType.LoseCombo))
		{
			// Tested when a combo is lost, and true only when the combo that is ending was exactly
			// 300 long.
			return Settings<GlobalReferenceSettings>.Instance.game.combos.currentComboLength == 300;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.AchievementUnlock)]
	public bool AchAchievementCount(int number)
	{
		// Reads the earned count from the profile on each AchievementUnlock and reports it as a
		// fraction of the target. For example, 9 of 12 reports 0.75.
		ProfileManager.GetCurrentProfile().UpdateAchievementProgress(_currentAchievement, (float)ProfileManager.GetCurrentProfile().GetEarnedAchievementCount() / number, number);
		return ProfileManager.GetCurrentProfile().GetEarnedAchievementCount() >= number;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.LifeLost)]
	[AchListenerAttribute(AchEventType.BeatGame)]
	public bool AchBeatTheGameNoPowerups()
	{
		if (CheckEventType(AchEventType.StartGame))
		{
			// Eligibility is fixed at StartGame: no equipped powerups and a startLevel of 1 or
			// less. LifeLost events return false without changing it.
			SetBool("canBTGNP", ProfileManager.GetCurrentProfile().GetEquippedPowerups().Count <= 0 && !(ProfileManager.GetCurrentProfile().startLevel > 1));
			return false;
		}
		if (CheckEventType(AchEventType.BeatGame))
		{
			return GetBool("canBTGNP");
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.BeatGame)]
	[AchListenerAttribute(AchEventType.LifeLost)]
	public bool AchBeatTheGameWithoutLosingALifeNoPowerups()
	{
		if (CheckEventType(AchEventType.StartGame))
		{
			// Same starting eligibility as AchBeatTheGameNoPowerups, but any LifeLost revokes it
			// for the rest of the game.
			SetBool("canBTGWLALNP", ProfileManager.GetCurrentProfile().GetEquippedPowerups().Count <= 0 && !(ProfileManager.GetCurrentProfile().startLevel > 1));
			return false;
		}
		if (CheckEventType(AchEventType.LifeLost))
		{
			SetBool("canBTGWLALNP", false);
			return false;
		}
		if (CheckEventType(AchEventType.BeatGame))
		{
			return GetBool("canBTGWLALNP");
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.LevelStart)]
	public bool AchGetToLevelXFrom1WithNoPowerups(int level)
	{
		if (CheckEventType(AchEventType.StartGame))
		{
			// Eligibility uses the same no-powerups, start-at-level-1 test.
			SetBool("canGTLXWNP", ProfileManager.GetCurrentProfile().GetEquippedPowerups().Count <= 0 && !(ProfileManager.GetCurrentProfile().startLevel > 1));
			return false;
		}
		if (CheckEventType(AchEventType.LevelStart))
		{
			// True at every LevelStart at or beyond the given level while eligible, not only the
			// first.
			return GetBool("canGTLXWNP") && !(Settings<GlobalReferenceSettings>.Instance.game.currentLevel < level);
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LevelEnd)]
	[AchListenerAttribute(AchEventType.LevelStart)]
	[AchListenerAttribute(AchEventType.LifeLost)]
	[AchListenerAttribute(AchEventType.LoseCombo)]
	public bool AchBeatLevelXWithoutDyingLosingComboOrPowerups(int level)
	{
		if (CheckEventType(AchEventType.LevelStart))
		{
			// Eligibility is decided per level at LevelStart. It needs the current level to equal
			// the target and no equipped powerups. A lost life or a lost combo during the level
			// revokes it before LevelEnd reports it.
			SetBool("canBLXWDLCOP", Settings<GlobalReferenceSettings>.Instance.game.currentLevel == level && !(ProfileManager.GetCurrentProfile().GetEquippedPowerups().Count > 0));
			return false;
		}
		if (CheckEventType(AchEventType.LifeLost) || CheckEventType(AchEventType.LoseCombo))
		{
			SetBool("canBLXWDLCOP", false);
			return false;
		}
		if (CheckEventType(AchEventType.LevelEnd))
		{
			return GetBool("canBLXWDLCOP");
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LevelStart)]
	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.LevelEnd)]
	public bool AchBeatLevelXTakingYSecondsOrMore(int level, float time)
	{
		if (CheckEventType(AchEventType.StartGame))
		{
			// StartGame records whether the current level is the target. LevelStart repeats that
			// check and also records the start time.
			SetBool("moreCorrectLevel", Settings<GlobalReferenceSettings>.Instance.game.currentLevel == level);
			return false;
		}
		if (CheckEventType(AchEventType.LevelStart))
		{
			SetBool("moreCorrectLevel", Settings<GlobalReferenceSettings>.Instance.game.currentLevel == level);
			SetFloat("orMoreStartTime", Time.timeSinceLevelLoad);
		}
		if (CheckEventType(AchEventType.LevelEnd))
		{
			// Elapsed time is the difference of two timeSinceLevelLoad readings. For example, a
			// start at 2.0 and an end at 95.0 with time=90 gives 93 ≥ 90, which is true.
			return GetBool("moreCorrectLevel") && Time.timeSinceLevelLoad - GetFloat("orMoreStartTime") >= time;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LevelStart)]
	[AchListenerAttribute(AchEventType.LevelEnd)]
	public bool AchBeatLevelXTakingYSecondsOrLess(int level, float time)
	{
		if (CheckEventType(AchEventType.LevelStart))
		{
			// Same shape as the "or more" check, with its own keys and a ≤ test. For example, a
			// start at 1.0 and an end at 40.0 with time=45 gives 39 ≤ 45, which is true.
			SetBool("lessCorrectLevel", Settings<GlobalReferenceSettings>.Instance.game.currentLevel == level);
			SetFloat("orLessStartTime", Time.timeSinceLevelLoad);
		}
		if (CheckEventType(AchEventType.LevelEnd))
		{
			return GetBool("lessCorrectLevel") && Time.timeSinceLevelLoad - GetFloat("orLessStartTime") <= time;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.Flashbang)]
	[AchListenerAttribute(AchEventType.FlashbangEnd)]
	[AchListenerAttribute(AchEventType.PlayerPillKill)]
	public bool AchKillXPillsWhileFlashbanged(int pills)
	{
		// The flashbanged flag lasts from Flashbang to FlashbangEnd.
		if (CheckEventType(AchEventType.Flashbang))
		{
			SetBool("flashBanged", true);
			return false;
		}
		if (CheckEventType(AchEventType.PlayerPillKill))
		{
			if (!GetBool("flashBanged"))
			{
				return false;
			}
			// Kills are added to the profile's persistent flashbang total, so the threshold counts
			// kills across all games, not just this flashbang.
			ProfileManager.GetCurrentProfile().AddToTotalFlashbangKills(1);
			return ProfileManager.GetCurrentProfile().flashbangKills >= pills;
		}
		if (CheckEventType(AchEventType.FlashbangEnd))
		{
			SetBool("flashBanged", false);
			return false;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.MonochromeEnd)]
	[AchListenerAttribute(AchEventType.MonochromeKill)]
	[AchListenerAttribute(AchEventType.MonochromeStart)]
	public bool AchKillNoPillsWithMonochrome()
	{
		// Zeroed at MonochromeStart. MonochromeEnd returns true only when no MonochromeKill
		// occurred in between.
		if (CheckEventType(AchEventType.MonochromeStart))
		{
			SetInt("monochromeKills", 0);
			return false;
		}
		if (CheckEventType(AchEventType.MonochromeKill))
		{
			SetInt("monochromeKills", GetInt("monochromeKills") + 1);
			return false;
		}
		if (CheckEventType(AchEventType.MonochromeEnd))
		{
			return GetInt("monochromeKills") <= 0;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.BigStart)]
	[AchListenerAttribute(AchEventType.PlayerPillKill)]
	[AchListenerAttribute(AchEventType.BigEnd)]
	[AchListenerAttribute(AchEventType.StartGame)]
	public bool AchKillXPillsInBigMode(int kills)
	{
		// BigStart enters big mode with a zero count. BigEnd and StartGame both leave it, so kills
		// only count between BigStart and BigEnd.
		if (CheckEventType(AchEventType.BigStart))
		{
			SetInt("bigKills", 0);
			SetBool("bigMode", true);
			return false;
		}
		if (CheckEventType(AchEventType.BigEnd) || CheckEventType(AchEventType.StartGame))
		{
			SetInt("bigKills", 0);
			SetBool("bigMode", false);
			return false;
		}
		if (CheckEventType(AchEventType.PlayerPillKill))
		{
			if (!GetBool("bigMode"))
			{
				return false;
			}
			SetInt("bigKills", GetInt("bigKills") + 1);
			return GetInt("bigKills") >= kills;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.Flashbang)]
	[AchListenerAttribute(AchEventType.LevelEnd)]
	[AchListenerAttribute(AchEventType.LevelStartMinefield)]
	public bool AchNoFlashbangsInMineField()
	{
		// StartGame clears minefield tracking and then falls through the remaining branches, none
		// of which match, so it returns false.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetBool("minefieldLevel", false);
			SetInt("flashBangs", 0);
		}
		if (CheckEventType(AchEventType.LevelStartMinefield))
		{
			SetInt("flashBangs", 0);
			SetBool("minefieldLevel", true);
			return false;
		}
		if (CheckEventType(AchEventType.LevelEnd))
		{
			// Only a LevelEnd that follows LevelStartMinefield is judged. It clears the minefield
			// flag and returns true when no Flashbang was counted in that level.
			if (!GetBool("minefieldLevel"))
			{
				return false;
			}
			SetBool("minefieldLevel", false);
			return GetInt("flashBangs") <= 0;
		}
		if (CheckEventType(AchEventType.Flashbang))
		{
			if (!GetBool("minefieldLevel"))
			{
				return false;
			}
			SetInt("flashBangs", GetInt("flashBangs") + 1);
			return false;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.NewLeaderboardPos)]
	public bool AchPushAllDefaultsOffScoreboard()
	{
		// The result stays true only while each of slots 0 to 19 has a date other than
		// DateTime.MinValue. The loop indexes scores directly, so it needs at least 20 entries.
		bool result = true;
		for (int i = 0; i < 20; i++)
		{
			result = (result && Settings<LeaderboardSettings>.Instance.scoreLeaderboard.scores[i].date != System.DateTime.MinValue);
		}
		return result;
	}

	[AchListenerAttribute(AchEventType.PowerupTabletize)]
	[AchListenerAttribute(AchEventType.StartGame)]
	public bool AchTabletizePowerups(int number)
	{
		// Counts PowerupTabletize events from StartGame. Each one at or past the target returns
		// true.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetInt("powerupsTabletized", 0);
			return false;
		}
		if (CheckEventType(AchEventType.PowerupTabletize))
		{
			SetInt("powerupsTabletized", GetInt("powerupsTabletized") + 1);
			return GetInt("powerupsTabletized") >= number;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.MonochromeStart)]
	[AchListenerAttribute(AchEventType.PlayerPillKill)]
	[AchListenerAttribute(AchEventType.SwitchColor)]
	public bool AchMonochromeClearWithoutKills(int chained)
	{
		// Any player kill wipes both the monochrome chain and the switch count, so a chain must be
		// built without player kills.
		if (CheckEventType(AchEventType.PlayerPillKill))
		{
			SetInt("monochromeCount", 0);
			SetInt("monochromeSwitchCount", 0);
			return false;
		}
		if (CheckEventType(AchEventType.MonochromeStart))
		{
			// True when the chain length reaches the target and the number of switches since the
			// chain began is odd. Example with chained=2: MonochromeStart, SwitchColor,
			// MonochromeStart gives count 2 and 1 switch, which is true. With two switches in
			// between it would be false.
			SetInt("monochromeCount", GetInt("monochromeCount") + 1);
			return GetInt("monochromeCount") >= chained && GetInt("monochromeSwitchCount") % 2 == 1;
		}
		if (CheckEventType(AchEventType.SwitchColor))
		{
			// Switches are only counted once at least one MonochromeStart has happened since the
			// last player kill.
			if (GetInt("monochromeCount") <= 0)
			{
				return false;
			}
			SetInt("monochromeSwitchCount", GetInt("monochromeSwitchCount") + 1);
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LifeOverflow)]
	public bool AchLifeOverflows(int overflows)
	{
		// Counts LifeOverflow events with no reset, so the total builds up for as long as this
		// value context lasts.
		SetInt("lifeOverflows", GetInt("lifeOverflows") + 1);
		return GetInt("lifeOverflows") >= overflows;
	}

	[AchListenerAttribute(AchEventType.ExtraLife)]
	[AchListenerAttribute(AchEventType.LifeLost)]
	public bool AchLifeEarnedAndLost()
	{
		// Stores when the extra life arrived. A LifeLost within one second returns true. For
		// example, an extra life at 30.2 and a loss at 31.0 gives 0.8 ≤ 1.
		if (CheckEventType(AchEventType.ExtraLife))
		{
			SetFloat("extraLifeTime", Time.timeSinceLevelLoad);
			return false;
		}
		if (CheckEventType(AchEventType.LifeLost))
		{
			return Time.timeSinceLevelLoad - GetFloat("extraLifeTime") <= 1f;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.PowerupActivate)]
	public bool AchActivateXPowerupsInAPlayThrough(int powerups)
	{
		// Counts PowerupActivate events from StartGame. Each activation at or past the target
		// returns true.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetInt("powerupsActivated", 0);
			return false;
		}
		if (CheckEventType(AchEventType.PowerupActivate))
		{
			SetInt("powerupsActivated", GetInt("powerupsActivated") + 1);
			return GetInt("powerupsActivated") >= powerups;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LevelStartAcceleration)]
	[AchListenerAttribute(AchEventType.ShieldKill)]
	[AchListenerAttribute(AchEventType.LifeLost)]
	[AchListenerAttribute(AchEventType.LevelEnd)]
	public bool AchShieldKillXPillsInAccelerate(int kills)
	{
		// LevelStartAcceleration starts a fresh count of shield kills. Tracking stops at LifeLost
		// or LevelEnd, and shield kills outside tracking return false.
		if (CheckEventType(AchEventType.LevelStartAcceleration))
		{
			SetBool("trackingAccelShieldKills", true);
			SetInt("accelShieldKills", 0);
			return false;
		}
		if (CheckEventType(AchEventType.ShieldKill))
		{
			if (!GetBool("trackingAccelShieldKills"))
			{
				return false;
			}
			SetInt("accelShieldKills", GetInt("accelShieldKills") + 1);
			return GetInt("accelShieldKills") >= kills;
		}
		if (CheckEventType(AchEventType.LifeLost) || CheckEventType(AchEventType.LevelEnd))
		{
			SetBool("trackingAccelShieldKills", false);
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LightningStart)]
	public bool AchStaticElectricity()
	{
		// True when no pills are on screen at the moment lightning starts.
		return Settings<GlobalReferenceSettings>.Instance.game.GetAllOnScreenPills().Count <= 0;
	}

	[AchListenerAttribute(AchEventType.NewLeaderboardPos)]
	public bool AchLeaderboard()
	{
		for (int i = 0; i < 20; i++)
		{
			// Local platform: any of the first 20 slots holding a real date counts as a player
			// entry. DateTime.MinValue marks an unfilled slot.
			if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.LOCAL)
			{
				if (Settings<LeaderboardSettings>.Instance.scoreLeaderboard.scores[i].date != System.DateTime.MinValue)
				{
					return true;
				}
			}
			else
			{
				// Non-Steam, non-local platforms always skip here and the method returns false.
				if (Settings<LeaderboardSettings>.Instance.currentPlatform != LEADERBOARD_PLATFORM.STEAM || Settings<LeaderboardSettings>.Instance == null || Settings<LeaderboardSettings>.Instance.scoreLeaderboard == null || Settings<LeaderboardSettings>.Instance.scoreLeaderboard.scores == null || Settings<LeaderboardSettings>.Instance.scoreLeaderboard.scores.Length < 1 || Settings<LeaderboardSettings>.Instance.scoreLeaderboard.scores[i] == null || Settings<LeaderboardSettings>.Instance.scoreLeaderboard.scores[i].userID == null)
				{
					continue;
				}
				// Steam entries are matched by comparing the slot's userID string with the persona
				// name of the signed-in Steam user.
				if (Settings<LeaderboardSettings>.Instance.scoreLeaderboard.scores[i].userID == Steamworks.SteamInterface.Friends.GetFriendPersonaName(Steamworks.SteamInterface.User.GetSteamID()))
				{
					return true;
				}
			}
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.BeatGame)]
	[AchListenerAttribute(AchEventType.EndGame)]
	public bool AchLifetimeGames(int games)
	{
		// Progress counts the game that is ending as one more than the profile's totalScores. For
		// example, with totalScores 9 and games 10 this reports 10/10 and returns true.
		ProfileManager.GetCurrentProfile().UpdateAchievementProgress(_currentAchievement, (ProfileManager.GetCurrentProfile().totalScores + 1f) / games, games);
		return ProfileManager.GetCurrentProfile().totalScores + 1 >= games;
	}

	[AchListenerAttribute(AchEventType.MaxUpgrade)]
	public bool AchFullyUpgradeSpecificProduct(string productName)
	{
		// Returns false when the named product is missing from the catalog or has no profile
		// entry. Otherwise it is true once the owned upgrade level reaches the product's total
		// upgrade count.
		Product productByName = Settings<ProductSettings>.Instance.GetProductByName(productName);
		if (productByName == null)
		{
			return false;
		}
		if (ProfileManager.GetCurrentProfile().GetProductInfo(productByName) == null)
		{
			return false;
		}
		return ProfileManager.GetCurrentProfile().GetProductInfo(productByName).currentUpgradeLevel >= productByName.GetTotalUpgradeCount();
	}

	[AchListenerAttribute(AchEventType.LevelEnd)]
	public bool AchBeatLevelWithXPillsBelowShield(int pillsUnderShield)
	{
		// Counts enemies below the shield line at LevelEnd and compares that count with the
		// threshold.
		return Settings<GlobalReferenceSettings>.Instance.game.GetAllEnemiesBelowShieldLine().Count >= pillsUnderShield;
	}

	[AchListenerAttribute(AchEventType.BeatGame)]
	public bool AchBeatGameWithOnePowerup(string productName)
	{
		// The Count check runs first, so the list is only indexed when it holds exactly one
		// powerup.
		return ProfileManager.GetCurrentProfile().GetEquippedPowerups().Count == 1 && ProfileManager.GetCurrentProfile().GetEquippedPowerups()[0].product.name == productName;
	}

	[AchListenerAttribute(AchEventType.SetStartingCheckpoint)]
	public bool AchSetCheckpoint()
	{
		// The listened event by itself satisfies the condition.
		return true;
	}

	[AchListenerAttribute(AchEventType.StartGame)]
	[AchListenerAttribute(AchEventType.KillAboveLine)]
	public bool AchKillXPillsOffScreen(int kills)
	{
		// Counts KillAboveLine events from StartGame. Each one at or past the target returns true.
		if (CheckEventType(AchEventType.StartGame))
		{
			SetInt("offscreenPillsKilled", 0);
			return false;
		}
		if (CheckEventType(AchEventType.KillAboveLine))
		{
			SetInt("offscreenPillsKilled", GetInt("offscreenPillsKilled") + 1);
			return GetInt("offscreenPillsKilled") >= kills;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.SwitchColor)]
	[AchListenerAttribute(AchEventType.PlayerPillKill)]
	public bool AchSOS()
	{
		// A three-phase state machine stored in sosState. In phase 0 it counts kills, and a switch
		// restarts the count. Three kills move it to phase 1, where kills are ignored and switches
		// are counted. Three switches move it to phase 2 with a zeroed kill count, and the third
		// kill there returns true. A switch in phase 2 drops back to phase 0.
		if (CheckEventType(AchEventType.PlayerPillKill))
		{
			int sosState = GetInt("sosState");
			if (sosState == 0 || sosState == 2)
			{
				SetInt("sosPills", GetInt("sosPills") + 1);
				if (sosState == 0)
				{
					// Moving to phase 1 zeroes the switch count but leaves sosPills at 3. That
					// value is not used in phase 1 and is zeroed again on entering phase 2.
					if (GetInt("sosPills") == 3)
					{
						SetInt("sosSwitches", 0);
						SetInt("sosState", 1);
					}
				}
				else if (GetInt("sosPills") == 3)
				{
					return true;
				}
			}
		}
		if (CheckEventType(AchEventType.SwitchColor))
		{
			int state = GetInt("sosState");
			// Example run: three kills move to phase 1, three switches move to phase 2, then three
			// kills return true. A switch at any point in phase 2 sends the machine back to phase
			// 0.
			switch (state)
			{
			case 0:
				SetInt("sosPills", 0);
				break;
			case 1:
				SetInt("sosSwitches", GetInt("sosSwitches") + 1);
				if (GetInt("sosSwitches") == 3)
				{
					SetInt("sosPills", 0);
					SetInt("sosState", 2);
				}
				break;
			case 2:
				SetInt("sosState", 0);
				SetInt("sosPills", 0);
				break;
			}
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LevelEnd)]
	[AchListenerAttribute(AchEventType.PatternKill)]
	[AchListenerAttribute(AchEventType.PlayerTabletKill)]
	public bool AchKillRainbowWithElectricity()
	{
		// Player tablet kills are counted from LevelEnd. A PatternKill returns true only when none
		// happened since then.
		if (CheckEventType(AchEventType.LevelEnd))
		{
			SetInt("PlayerTabletsKilled", 0);
		}
		if (CheckEventType(AchEventType.PlayerTabletKill))
		{
			SetInt("PlayerTabletsKilled", GetInt("PlayerTabletsKilled") + 1);
		}
		if (CheckEventType(AchEventType.PatternKill))
		{
			return GetInt("PlayerTabletsKilled") <= 0;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LevelEnd)]
	[AchListenerAttribute(AchEventType.LoseCombo)]
	[AchListenerAttribute(AchEventType.LevelStartAcceleration)]
	[AchListenerAttribute(AchEventType.LifeLost)]
	[AchListenerAttribute(AchEventType.ShieldKill)]
	public bool AchPerfectClearAccelerationPastLevelX(int level)
	{
		// The perfect-clear flag is armed only by an acceleration level start at or above the
		// given level.
		if (CheckEventType(AchEventType.LevelStartAcceleration) && Settings<GlobalReferenceSettings>.Instance.game.currentLevel >= level)
		{
			SetBool("accelPerfectClearReady", true);
		}
		else
		{
			// LevelEnd returns whether the flag is still armed, then disarms it.
			if (CheckEventType(AchEventType.LevelEnd))
			{
				bool wasReady = GetBool("accelPerfectClearReady");
				SetBool("accelPerfectClearReady", false);
				return wasReady;
			}
			// Every other listened event disarms the flag. This covers LoseCombo, LifeLost,
			// ShieldKill, and an acceleration start below the level, so a single ShieldKill during
			// the level rules the level out.
			SetBool("accelPerfectClearReady", false);
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LifeOverflow)]
	public bool AchLifeOverfillWithFullLives()
	{
		// Looks up the product named "Lives" and returns false when the profile has no entry for
		// it. Otherwise the result is the entry's isFullyUpgraded flag at the moment of the
		// overflow.
		Product productByName = Settings<ProductSettings>.Instance.GetProductByName("Lives");
		ProductInfo productInfo = ProfileManager.GetCurrentProfile().GetProductInfo(productByName);
		if (productInfo == null)
		{
			return false;
		}
		return productInfo.isFullyUpgraded;
	}

	[AchListenerAttribute(AchEventType.EndSloMo)]
	[AchListenerAttribute(AchEventType.StartSloMo)]
	public bool AchChainSloMo(int times)
	{
		// Counts StartSloMo events with no EndSloMo between them. Example with times=2: Start,
		// Start gives true, while Start, End, Start only reaches 1.
		if (CheckEventType(AchEventType.StartSloMo))
		{
			SetInt("sloMoChain", GetInt("sloMoChain") + 1);
			return GetInt("sloMoChain") >= times;
		}
		if (CheckEventType(AchEventType.EndSloMo))
		{
			SetInt("sloMoChain", 0);
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.LevelStart)]
	[AchListenerAttribute(AchEventType.ShieldBombKill)]
	[AchListenerAttribute(AchEventType.PlayerBombKill)]
	[AchListenerAttribute(AchEventType.LifeLost)]
	public bool AchKillXBombsWithShieldAfterLevelY(int bombs, int level)
	{
		// LevelStart, LifeLost and a PlayerBombKill all break the streak of shield bomb kills.
		if (CheckEventType(AchEventType.LevelStart) || CheckEventType(AchEventType.LifeLost) || CheckEventType(AchEventType.PlayerBombKill))
		{
			SetInt("bombShieldKills", 0);
		}
		// Shield bomb kills below the given level are neither counted nor rewarded.
		if (CheckEventType(AchEventType.ShieldBombKill) && Settings<GlobalReferenceSettings>.Instance.game.currentLevel >= level)
		{
			SetInt("bombShieldKills", GetInt("bombShieldKills") + 1);
			return GetInt("bombShieldKills") >= bombs;
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.NewLeaderboardPos)]
	public bool AchTopScoreboard()
	{
		// Only slot 0 is checked: a real date on the local platform, or a matching persona name
		// on Steam.
		if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.LOCAL)
		{
			return Settings<LeaderboardSettings>.Instance.scoreLeaderboard.scores[0].date != System.DateTime.MinValue;
		}
		if (Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM)
		{
			return Settings<LeaderboardSettings>.Instance.scoreLeaderboard.scores[0].userID == Steamworks.SteamInterface.Friends.GetFriendPersonaName(Steamworks.SteamInterface.User.GetSteamID());
		}
		return false;
	}

	[AchListenerAttribute(AchEventType.EndInvincibility)]
	[AchListenerAttribute(AchEventType.BigStart)]
	[AchListenerAttribute(AchEventType.BigEnd)]
	[AchListenerAttribute(AchEventType.StartInvincibility)]
	[AchListenerAttribute(AchEventType.StartSloMo)]
	[AchListenerAttribute(AchEventType.EndSloMo)]
	public bool AchAllTimedPowerups()
	{
		// Each start and end event sets or clears its own flag. Every listened event then tests
		// whether slow-mo, invincibility and big mode are all active at once.
		if (CheckEventType(AchEventType.StartSloMo))
		{
			SetBool("inSloMo", true);
		}
		if (CheckEventType(AchEventType.EndSloMo))
		{
			SetBool("inSloMo", false);
		}
		if (CheckEventType(AchEventType.StartInvincibility))
		{
			SetBool("inInvincibility", true);
		}
		if (CheckEventType(AchEventType.EndInvincibility))
		{
			SetBool("inInvincibility", false);
		}
		if (CheckEventType(AchEventType.BigStart))
		{
			SetBool("inEmbiggen", true);
		}
		if (CheckEventType(AchEventType.BigEnd))
		{
			SetBool("inEmbiggen", false);
		}
		return GetBool("inSloMo") && GetBool("inInvincibility") && GetBool("inEmbiggen");
	}

	[AchListenerAttribute(AchEventType.ChallengeUnlocked)]
	public bool AchUnlockChallenges()
	{
		// The profile decides, on each ChallengeUnlocked event, whether every bonus level is
		// unlocked.
		return ProfileManager.GetCurrentProfile().CheckIfAllBonusLevelsUnlocked();
	}

	[AchListenerAttribute(AchEventType.ChallengeComplete)]
	public bool AchCompleteChallenges()
	{
		// The profile decides, on each ChallengeComplete event, whether every bonus level is
		// completed.
		return ProfileManager.GetCurrentProfile().CheckIfAllBonusLevelsCompleted();
	}

	[AchListenerAttribute(AchEventType.ChallengeComplete)]
	public bool AchMasterChallenge(int typeId)
	{
		bool noPowerups = ProfileManager.GetCurrentProfile().GetEquippedPowerups().Count <= 0;
		// The level type enum is cast to int and compared with typeId. The result is true only for
		// a completed challenge of that type with no powerups equipped.
		int levelType = (int)Settings<GlobalReferenceSettings>.Instance.game.levels.levelType;
		return noPowerups && typeId == levelType;
	}

	[AchListenerAttribute(AchEventType.BeatGame)]
	[AchListenerAttribute(AchEventType.EndGame)]
	public bool AchBeatGameWithScore(int score)
	{
		// Compares the live score with the target at BeatGame or EndGame.
		return Settings<GlobalReferenceSettings>.Instance.game.scoreManager.currentScore >= score;
	}

	/// <summary>
	/// Every handler branches through this comparison against the event type recorded in
	/// AchievementSettings. That type must be set before a handler is invoked.
	/// </summary>
	private bool CheckEventType(AchEventType type)
	{
		return achSettings.currentEventType == type;
	}

	/// <summary>
	/// Re-reads the AchievementSettings singleton on each access rather than caching it.
	/// </summary>
	private AchievementSettings achSettings => Settings<AchievementSettings>.Instance;
	/// <summary>
	/// Only dereferenced inside AchPurchaseEverything, after that method has checked that
	/// Steamworks.SteamInterface is not null.
	/// </summary>
	private ManagedSteam.IStats stats => Steamworks.SteamInterface.Stats;
}
