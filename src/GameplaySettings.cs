/*
 * Holds gameplay values set in the inspector for tablets, game over, the finale, combos and
 * timings, as plain public fields that other code reads through the Settings singleton. Only
 * isQuickTransitionMode has logic.
 */
using UnityEngine;

public class GameplaySettings : Settings<GameplaySettings>
{
	public string COMBO_STUFF = "------------------------";
	public int unusedPowerupTabletCount;

	public string bonusLevelName;
	public int levelEndTabletCount;
	public int levelEndTabletSpeed;
	public int tabletsInAFountain;
	public float tabletFountainForce;
	public float tabletFountainGravity;
	public float pillRainColorChangeFrequency;
	public bool shouldAllowFragLoss;

	public float gameOverTabletDuration;
	public int gameOverTabletCount;
	public int maxGameOverTabletsOnScreen;
	public float gameOverTabletWorthDivisor;
	public float gameOverTabletSpeed;
	public string beatGameCallout;
	public float finaleDuration;
	public float finaleBonusTabletSpawnTimeStart;
	public float finaleBonusTabletSpawnTimeFinish;
	public float finaleFireworkSpawnTimeStart;
	public float finaleFireworkSpawnTimeFinish;
	public float finaleFireworkBombRadius;
	
	public int pillsToKillForExtraLife;
	public float setupDuration;
	public float challengeDeathDuration;
	public float playerDeathDuration;
	public float reprieveDuration;
	public float reprieveInputDelay;
	public float tabletExistTimeModifier;
	public int tabletPointValue;
	public string rainbowClearLabel;
	public int rainbowClearBonus;
	public float bigHeadPercentShrinkGrowPercentage;
	public float tabletFrenzySpeed;
	public int maxComboLength;
	public int comboLossCalloutThreshold;
	public bool electricityCountsToCombo;
	public bool singleColorBurstCountsToCombo;

	/// <summary>
	/// This value is not cached. Each read asks ProfileManager for the current profile, so
	/// switching profiles changes the result at once without touching these settings.
	/// </summary>
	public bool isQuickTransitionMode
	{
		get { return ProfileManager.GetCurrentProfile().isQuickTransitionMode; }
	}
}
