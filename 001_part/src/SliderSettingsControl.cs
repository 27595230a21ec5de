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
		GenericVariable tmpVar = GetPlayerPrefsValue();
		// The cast needs a float default; an Int default would throw here.
		slider.currentValue = (float)tmpVar.GetValue();
	}

	private void UpdateSettingValue(float newVal)
	{
		switch (type)
		{
			// Int settings are not written.
			case SettingsControlType.Int:
				break;
			case SettingsControlType.Float:
				SetPlayerPrefsData(newVal);
				break;
		}
	}
}
