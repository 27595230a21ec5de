/*
 * Ties a slider to one PlayerPrefs key: Start subscribes to the slider's change event and then
 * loads the stored value, each change is written back, and OnDestroy unsubscribes.
 */
using UnityEngine;

/// <summary>
/// Slider stored straight in PlayerPrefs rather than the profile.
/// </summary>
public class SliderSettingsControl : SettingsControl
{
	public Slider slider;
	
	private void Start()
	{
		slider.ValueChanged += OnValueChanged;
		GetSettingValue();
	}

	private void OnDestroy()
	{
		slider.ValueChanged -= OnValueChanged;
	}
	
	private void OnValueChanged(SliderHandlerArgs e)
	{
		UpdateSettingValue(e.newValue);
	}
	
	private void GetSettingValue()
	{
		slider.currentValue = System.Convert.ToSingle(GetPlayerPrefsValue().GetValue());
	}

	private void UpdateSettingValue(float newVal)
	{
		switch (type)
		{
			case SettingsControlType.Int:
				// Int keys store the rounded value, so 2.6 saves 3; a String type matches no case
				// and writes nothing.
				SetPlayerPrefsData(Mathf.RoundToInt(newVal));
				break;
			case SettingsControlType.Float:
				SetPlayerPrefsData(newVal);
				break;
		}
	}
}
