/*
 * Keeps a start-level slider in step with the profile. The slider's range ends at the level unlock
 * product's maximum data value. Its value is clamped to the limit the player has bought, and the
 * result is shown and saved. UpdateState does all of this on each call, and reads the saved start
 * level only on its first call.
 */
using UnityEngine;

public class StartingLevelSlider : MonoBehaviour {
	public Slider slider;
	public Transform sliderLimitIndicator;
	public TextMesh sliderLimitIndicatorText;
	public TextMesh levelText;

	public int startingLevel
	{
		get { return (int)slider.currentValue; }
	}

	private PlayerProfile _profile
	{
		get { return ProfileManager.GetCurrentProfile(); }
	}

	private GameSettings _gameSettings
	{
		get { return GameSettings.getSettings(); }
	}

	private Vector3 _sliderLimitStartPos;
	private bool _initialized;
	
	public void UpdateState()
	{
		if (!_initialized)
			Initialize();

		// The clamp happens before the label and the save, so both see the limited value.
		SetSliderMax();
		ApplySliderLimit();
		levelText.text = ((int)slider.currentValue).ToString();
		UpdatePlayerProfile();
	}

	private void Initialize()
	{
		slider.currentValue = _profile.startLevel;
		_initialized = true;
	}

	private void SetSliderMax()
	{
		Product p = _gameSettings.levelUnlockProduct;
		int maxStartLevel = Settings<ProductSettings>.Instance.GetProductByName(p.name).GetMaxDataValue().intValue;
		slider.maxValue = maxStartLevel;
	}

	private void ApplySliderLimit()
	{
		Product product = _gameSettings.levelUnlockProduct;
		ProductInfo info = _profile.GetProductInfo(product);

		// If the product is unowned, the limit is 1 and the indicator sits at value 1. If it is
		// owned, the limit comes from the product data: a limit of 5 clamps a slider at 8 down to
		// 5. Values below 1 become 1.
		int upperLimit = 1;

		if (info == null)
		{
			sliderLimitIndicatorText.text = "'Unlock Level' purchase required";
			sliderLimitIndicator.position = slider.mainFill.transform.position + (Vector3.right * slider.GetOffsetForValue(1f));
		}
		else
		{
			int sliderValueLimit = info.GetData().intValue;
			sliderLimitIndicatorText.text = "Max: " + sliderValueLimit;
			sliderLimitIndicator.position = slider.mainFill.transform.position + (Vector3.right * slider.GetOffsetForValue(sliderValueLimit));
			upperLimit = sliderValueLimit;
		}

		slider.currentValue = Mathf.Clamp(slider.currentValue, 1f, upperLimit);
	}

	private void UpdatePlayerProfile()
	{
		// Saves only on a change, so repeated calls without any movement do not write the profile.
		if (startingLevel != _profile.startLevel)
		{
			_profile.startLevel = startingLevel;
			_profile.Save();
		}
	}
}
