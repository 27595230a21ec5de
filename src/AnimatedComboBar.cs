/*
 * Drives a combo gauge made of an atlas-animated bar, a rotating needle and a counting text, all
 * fed by the combo count the game reports. ReportCurrentCombo turns that count into a target
 * frame, which is the progress toward the next multiple of powerupFrequency, and may switch the
 * state to Maxed or Depleting. Once a GameManager is reachable through gameGUIManager, Update
 * eases the displayed frame according to the state each frame. Maxed fills the bar to its last
 * frame and then hands over to Depleting, which drains it over depleteTime while fading the glow.
 * SetUsingPowerups pauses all of this and resets the gauge.
 */
using UnityEngine;

public class AnimatedComboBar : MonoBehaviour
{
	public GameGUIManager gameGUIManager;
	private GameManager _gameManager;
	
	public Transform comboNeedle;
	public float needleLerpSpeed;
	public float quiverForce;
	public float needleAdjustmentMax;
	/// <summary>
	/// Eased needle angle in degrees, from 0 to 180, before the adjustment and quiver are added.
	/// </summary>
	private float _needleAngle;
	/// <summary>
	/// Extra offset eased toward needleAdjustmentMax while the needle is past 45 degrees.
	/// </summary>
	private float _needleAdjustment;
	
	public GameObject inactiveNeedle;
	public GameObject activeNeedle;
	
	public TextMesh comboText;
	public float textLerpSpeed;
	/// <summary>
	/// Fractional count that the shown text is rounded from.
	/// </summary>
	private float _currentComboText;
	
	public AnimatedAtlasedTexture animatedAtlasedTexture;
	private TextureAtlasFrame[] _animationFrames;
	private int _currentFrame; // absolute, for displaying
	private int _targetFrame; // depends on combo length, updates after hits
	public float lerpSpeed = 0.33f;
	
	public float depleteTime = 1f;
	/// <summary>
	/// Seconds left in a drain; the ratio to depleteTime also sets how much of the bar is still
	/// shown.
	/// </summary>
	private float _depleteTimer;
	
	public Quad comboBarGlow;
	public bool useWhite;
	public float glowLerpSpeed = 0.05f;
	private float _glowAlphaTarget;

	#region state machine
	private enum ComboState
	{
		Normal,
		Maxed,
		Depleting,
		Flashing
	}
	
	private ComboState _state;
	private bool _reachedMaxCombo;
	#endregion
	
	#region intializers
	void Start()
	{
		// Must be read before anything touches _totalFrames, which is the frame count minus one.
		_animationFrames = animatedAtlasedTexture.animatedFrames;
		_shouldUpdate = true;
		ChangeGlowAlpha(0);
		UpdateComboState(0);
	}
	
	// update: set state, update needle and glow
	void Update()
	{
		if (!_shouldUpdate)
			return;
		// The manager is fetched again every frame, and nothing animates until gameGUIManager
		// exposes one.
		if (!CheckForGameManager())
			return;
		UpdateDisplay();
	}
	
	void UpdateDisplay()
	{
		float lerpedFrame = 0;
		switch(_state)
		{
		case ComboState.Depleting:
			UpdateGlowDisplay();
			UpdateDepleteDisplay();
			break;
			
		case ComboState.Flashing: // leave handling to the lifeIndicator's flash fuction
			break;
			
		case ComboState.Maxed:
			_reachedMaxCombo = true;
			// Rounding up lets the eased frame actually land on the end: with current 9, total 10
			// and lerpSpeed 0.33, 9.33 becomes 10.
			lerpedFrame = Mathf.Lerp(_currentFrame, _totalFrames, lerpSpeed);
			_currentFrame = Mathf.CeilToInt(lerpedFrame);
			animatedAtlasedTexture.currentFrame = _animationFrames[_currentFrame];
			// The bar is full, so the glow goes opaque and a full-length drain starts.
			if (_currentFrame == _totalFrames)
			{
				ChangeGlowAlpha(1);
				_depleteTimer = depleteTime;
				_state = ComboState.Depleting;
			}	
			break;
			
		case ComboState.Normal:
			_reachedMaxCombo = false;
			ChangeGlowAlpha(0);
			// Example: with current 0, target 4 and speed 0.33, this gives 1.32, rounded up to 2.
			lerpedFrame = Mathf.Lerp(_currentFrame, _targetFrame, lerpSpeed);
			
			_currentFrame = Mathf.CeilToInt(lerpedFrame);
			animatedAtlasedTexture.currentFrame = _animationFrames[_currentFrame];
			break;
		}
		
		// and then move the needle around
		UpdateNeedlePosition();
		UpdateComboText();
	}
	#endregion
	
	#region state stuff
	// figure out what our target frame is based on the combo progress ratio
	void UpdateComboState(float comboBarRatio)
	{
		// Example: with 10 total frames and a ratio of 0.25, ceil(2.5) gives a target of 3.
		_targetFrame = Mathf.CeilToInt(_totalFrames * comboBarRatio);
	}
	
	void ChangeGlowAlpha(float newAlpha)
	{
		Color oldColor = comboBarGlow.color;
		comboBarGlow.color = new Color(oldColor.r, oldColor.g, oldColor.b, newAlpha);
	}
	
	#endregion
	
	#region state update functions
	
	void UpdateGlowDisplay()
	{
		Color oldColor = comboBarGlow.color;
		Color opaqueColor = new Color(oldColor.r, oldColor.g, oldColor.b, 1);
		Color clearColor = new Color(oldColor.r, oldColor.g, oldColor.b, 0);
		// The peak is opaque only after a Maxed fill; otherwise the fade runs from clear to clear
		// unless useWhite is set.
		Color peakColor = _reachedMaxCombo ? opaqueColor : clearColor; // re-use the old color
		
		// force white if it's set
		if (useWhite)
			peakColor = Color.white;
		
		// Color.Lerp clamps t to 1, so the glow holds its peak for the first half of the drain and
		// then fades; with depleteTime 1 and 0.25 s left, t is 0.5.
		comboBarGlow.color = Color.Lerp(clearColor, peakColor, _depleteTimer * 2 / depleteTime);
	}
	
	void UpdateDepleteDisplay()
	{
		// The frame tracks the remaining time: with 0.5 of 1 s left and 10 frames, this floors to
		// 5.
		float lerpedFrame = Mathf.Lerp(0, _totalFrames, _depleteTimer / depleteTime);
		_currentFrame = Mathf.FloorToInt(lerpedFrame);
		animatedAtlasedTexture.currentFrame = _animationFrames[_currentFrame];
		
		_depleteTimer -= Time.deltaTime;
		if (_depleteTimer <= 0)
		{
			_state = ComboState.Normal;
			_depleteTimer = depleteTime;
		}
	}
	
	bool _shouldUpdate;
	/// <summary>
	/// Turning powerups off also zeroes the target, frame and angle and redraws the needle once,
	/// because Update stops running.
	/// </summary>
	public void SetUsingPowerups(bool powerups)
	{
		_shouldUpdate = powerups;
		inactiveNeedle.renderer.enabled = !powerups;
		activeNeedle.renderer.enabled = powerups;
		
		// if we're setting this to false, reset yr shit!
		if (!powerups)
		{
			UpdateComboState(0);
			_currentFrame = 0;
			_needleAngle = 0;
			UpdateNeedlePosition();
		}
	}
	
	public void ReportCurrentCombo(int currentCombo)
	{
		// if it's zero, deplete us
		if (currentCombo == 0)
		{
			_state = ComboState.Depleting;
			// The drain starts from the current fill: at frame 5 of 10 with depleteTime 1, the
			// timer is 0.5, so the first drained frame is still 5.
			_depleteTimer = depleteTime * ((float)_currentFrame / _totalFrames);
		}
		
		// set max combo stuff
		if ((currentCombo != 0) && (currentCombo % _gameSettings.powerupFrequency == 0))
			_state = ComboState.Maxed;

		// now update how big we are
		float comboBarRatio = (float)(currentCombo % _gameSettings.powerupFrequency) / _gameSettings.powerupFrequency;
		// Example: with frequency 5, combo 7 gives 0.4; combo 10 gives 0, while the Maxed state
		// still fills the bar first.
		UpdateComboState(comboBarRatio);
	}
	
	void UpdateNeedlePosition()
	{
		// 180 degrees from the left of the gauge to the right of our unfilled frame
		float ratio = (float)_currentFrame / (_animationFrames.Length - 1);
		ratio = Mathf.Clamp(ratio, 0, 1);
		
		// 180 degrees of freedoooom
		float nonAdjustedAngle = 180 * ratio;
		_needleAngle = Mathf.Lerp(_needleAngle, nonAdjustedAngle, needleLerpSpeed);
		
		// apply adjustment
		float needleAngle = 0;
		// The offset is added only past 45 degrees and below full, and it is dropped at once
		// otherwise.
		if (_needleAngle > 45 && ratio < 1)
		{
			_needleAdjustment = Mathf.Lerp(_needleAdjustment, needleAdjustmentMax, needleLerpSpeed);
			needleAngle = _needleAngle + _needleAdjustment;
		}
		else
		{
			_needleAdjustment = 0;
			needleAngle = _needleAngle;
		}
		
		// quiver force
		if (ratio != 0)
		{
			// The shake grows with the fill; at zero there is none and the inactive needle is
			// shown.
			float quiver = ratio * quiverForce;
			needleAngle += Random.Range(-quiver, quiver);
			inactiveNeedle.renderer.enabled = false;
			activeNeedle.renderer.enabled = true;
		}
		else
		{
			inactiveNeedle.renderer.enabled = true;
			activeNeedle.renderer.enabled = false;
		}
		
		// set it!
		comboNeedle.eulerAngles = new Vector3(0, 0, needleAngle);
	}
	#endregion
	
	void UpdateComboText()
	{
		// Needs _gameManager, which CheckForGameManager has already set before Update reaches this
		// point.
		_currentComboText = Mathf.Lerp(_currentComboText, _gameManager.currentComboLength, textLerpSpeed);
		comboText.text = Mathf.Round(_currentComboText).ToString();
	}
	
	public void Reset()
	{
		_currentFrame = _targetFrame = 0;
		// The timer becomes 0 at frame 0, so the next Update draws frame 0 and returns to Normal
		// with target 0.
		ReportCurrentCombo(0);
	}

	#region helper functions
	bool CheckForGameManager()
	{
		_gameManager = gameGUIManager.gameManager;
		if (_gameManager == null)
			return false;
		return true;
	}

	private int _totalFrames {
		// Index of the last frame, used as the full-bar value.
		get { return _animationFrames.Length - 1; }
	}

	private GameSettings _gameSettings {
		get { return GameSettings.getSettings(); }
	}
	#endregion
}
