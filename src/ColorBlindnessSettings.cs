/*
 * Lets the player pick one colour-blindness mode and stores it on the current profile. On start,
 * or when TakeUpdate is called, it reads the profile's setting and applies it. It then snaps a
 * selector onto the matching option. A clicked button is matched to an enum value by name and
 * applied the same way. Applying a mode marks the chosen label as enabled and the rest as
 * disabled. It moves the selector target, which Update eases toward each frame, and it refreshes
 * the game GUI colours once a ColorManager instance exists.
 */
using UnityEngine;
using System.Collections;

public enum COLORBLINDNESS_SETTING
{
	NONE,
	PROTANOPIA, 
	TRITANOPIA,
	ACHROMATOPSIA,
	DEUTERANOPIA,
}

public class ColorBlindnessSettings : ButtonManager
{
	public ColorBlindSetting[] settings;
	public Transform selector;
	public Quad enabledColorHolder;
	public Color disabledColor;

	public float paletteFadeTime = 0.3f;

	public Color enabledColor
	{
		get
		{
			return enabledColorHolder.color;
		}
	}
	private COLORBLINDNESS_SETTING _currentSetting;

	public float selectorLerpSpeed;
	private Vector3 _selectorPositionTarget;

	private void Start()
	{
		SetInitialSetting();
	}

	private void Update()
	{
		UpdateSelectorDisplay();
	}

	public void TakeUpdate()
	{
		SetInitialSetting();
	}

	private void SetInitialSetting()
	{
		// Falls back to NONE when there is no current profile.
		COLORBLINDNESS_SETTING currentSettingValue = COLORBLINDNESS_SETTING.NONE;
		if (ProfileManager.GetCurrentProfile() != null)
		{
			currentSettingValue = ProfileManager.GetCurrentProfile().colorblindnessSetting;
		}
		UpdateColorBlindSettings(currentSettingValue);
		// Passing true places the selector on its target at once instead of easing it there.
		UpdateSelectorDisplay(true);
	}

	/// <summary>
	/// Returns the first label whose value matches, or null when none does.
	/// </summary>
	private ColorBlindSetting GetSettingObjectFromValue(COLORBLINDNESS_SETTING settingValue)
	{
		foreach (ColorBlindSetting setting in settings)
		{
			if (setting.settingValue == settingValue)
			{
				return setting;
			}
		}
		return null;
	}

	private void UpdateColorBlindSettings(COLORBLINDNESS_SETTING newSettingValue)
	{
		_currentSetting = newSettingValue;
		ColorBlindSetting selectedSetting = GetSettingObjectFromValue(_currentSetting);

		UpdateProfile(_currentSetting);
		// A coroutine is used because the palette may be applied before a ColorManager instance
		// exists.
		StartCoroutine(TryUpdatePalette(selectedSetting.paletteIndex));
		UpdateSelectorPosition(selectedSetting.icon.position);
		UpdateTextFormatting(selectedSetting);
	}

	private void UpdateProfile(COLORBLINDNESS_SETTING newSettingValue)
	{
		ProfileManager.GetCurrentProfile().ChangeColorblindnessSetting(newSettingValue);
	}

	private IEnumerator TryUpdatePalette(int paletteIndex)
	{
		// Polls once per frame until the instance appears.
		while (ColorManager.instance == null)
		{
			yield return 0; 
		}

		UpdatePalette(paletteIndex);
	}

	private void UpdatePalette(int paletteIndex)
	{
		GameGUIManager guiManager = Settings<GlobalReferenceSettings>.Instance.game.guiManager;
		guiManager.SetInitialColor();
		guiManager.PlayLevelUpColorFade();
	}

	private void UpdateSelectorPosition(Vector3 newPosition)
	{
		// Only x and y follow the option icon; the selector keeps its own depth.
		_selectorPositionTarget = new Vector3(newPosition.x, newPosition.y, selector.position.z);
	}

	private void UpdateTextFormatting(ColorBlindSetting newSetting)
	{
		foreach (ColorBlindSetting setting in settings)
		{
			if (newSetting == setting)
			{
				setting.EnableColor();
			}
			else
			{
				setting.DisableColor();
			}
		}
	}

	private void UpdateSelectorDisplay(bool updateImmediately = false)
	{
		if (updateImmediately)
		{
			selector.position = _selectorPositionTarget;
		}
		else
		{
			// Each frame covers a fixed share of the remaining distance, set by selectorLerpSpeed.
			selector.position = Vector3.Lerp(selector.position, _selectorPositionTarget, selectorLerpSpeed);
		}
	}

	public override void OnButtonClicked(Button button)
	{
		// A button named "Protanopia" becomes "PROTANOPIA" and matches that value. A name that
		// matches no value changes nothing.
		foreach (COLORBLINDNESS_SETTING setting in System.Enum.GetValues(typeof(COLORBLINDNESS_SETTING)))
		{
			if (setting.ToString() == button.name.ToUpper())
			{
				UpdateColorBlindSettings(setting);
				return;
			}
		}
	}
}
