using UnityEngine;

/// <summary>
/// Scene object holding the game's tuning values (scoring, combos, lives, pills, powerups, screen
/// shake); reached through getSettings() or GameManager.gameSettings. Not a Settings&lt;T&gt;.
/// </summary>
public class GameSettings : MonoBehaviour
{
	private static GameSettings _settings;

	// Scoring
	public int pillDeathScoreValue;
	public int pillDeathComboScoreValue;
	public int shieldKillScoreValue;
	public int tabletPatternKillPointBonus;
	public int levelAdvanceBonus;
	public int maxComboBonus;
	public int maxLivesBonus;
	public int milligramsPerTablet;
	public bool pillSaveAddOrMul;
	public float pillSaveBonus;
	public bool shouldReportPointsImmediately;
	public float scoreLerpSpeed;
	public float pointDisplayDelta;
	public float pointDisplaySeconds;
	public float levelStatDisplayDelay;

	// Combos
	public int numComboStages;
	public int[] comboStageLengths;
	public float comboMultiplier;
	public bool overrideGameCombo;
	public int overrideComboLength;

	// Lives and frags
	public int numLives;
	public int maxLives;
	public int fragsToExtraLife;
	public bool allHitsAreFrags;
	public bool bombsGiveFrags;

	// Player
	public int numColors;
	public float intakeRadius;
	public float reprieveDuration;
	public bool shouldNotFadeToWhite;

	// Pills and tablets
	public bool pillsUseGravity;
	public float pillMass;
	public float pillDrag;
	public float pillAngularDrag;
	public float pillFragmentForce;
	public float sideForceMax;
	public float wallBounceForce;
	public float tabletMass;
	public float tabletFlashPercentage;

	// Powerups
	public int powerupFrequency;
	public float powerupDropForce;
	public bool dontUsePowerups;
	public bool powerupClearNoCombo;
	public bool powerupSlowMoNoCombo;
	public bool powerupInvincibleNoCombo;
	public bool bombChain;
	public float bombChainTime;
	public float bombRadius;

	// Level up
	public float levelUpPauseDuration;
	public float levelUpPausePosPercent;
	public float levelUpTweenDuration;
	public Product levelUnlockProduct;

	// Screen shake
	public float shakeTime;
	public float shakePositionMagnitude;
	public float shakeRotationMagnitude;
	public float smallShakeTime;
	public float smallShakePositionMagnitude;
	public float smallShakeRotationMagnitude;

	/// <summary>
	/// The scene's GameSettings, found on first use; null while none is loaded.
	/// </summary>
	public static GameSettings getSettings()
	{
		if (_settings == null)
		{
			_settings = (GameSettings)Object.FindObjectOfType(typeof(GameSettings));
		}
		return _settings;
	}
}
