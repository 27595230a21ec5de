/*
 * Binds a slider to one profile value: mouse sensitivity, music volume or SFX volume. It reads the
 * value on start and on TakeUpdate, and writes slider changes back to the current profile. Saves
 * are debounced.
 */
using UnityEngine;
using System.Collections;

public class SliderProfileControl : MonoBehaviour
{

	public Slider slider;
	public ModifiableProfileVariables variable;

	private void Start()
	{
		slider.ValueChanged += OnValueChanged;
		GetSettingValue();
	}

	public void TakeUpdate()
	{
		GetSettingValue();
	}

	private void GetSettingValue()
	{
		switch (variable)
		{
			case ModifiableProfileVariables.MOUSE_SENSITIVITY:
				slider.currentValue = ProfileManager.GetCurrentProfile().mouseSensitivity;
				break;
			case ModifiableProfileVariables.MUSIC_VOLUME:
				slider.currentValue = ProfileManager.GetCurrentProfile().musicVolume;
				break;
			case ModifiableProfileVariables.SFX_VOLUME:
				slider.currentValue = ProfileManager.GetCurrentProfile().sfxVolume;
				break;
			default:
				// Any other variable shows 0 on the slider.
				slider.currentValue = 0;
				break;
		}
	}

	private void OnValueChanged(SliderHandlerArgs e)
	{
		switch (variable)
		{
			case ModifiableProfileVariables.MOUSE_SENSITIVITY:
				ProfileManager.GetCurrentProfile().mouseSensitivity = e.newValue;

				DelayedSave();
				break;
			case ModifiableProfileVariables.MUSIC_VOLUME:
				ProfileManager.GetCurrentProfile().musicVolume = e.newValue;
				// Music volume also goes to the music player at once, so the change is heard while
				// dragging.
				Settings<MusicSettings>.Instance.volume = ProfileManager.GetCurrentProfile().musicVolume;

				DelayedSave();
				break;
			case ModifiableProfileVariables.SFX_VOLUME:
				ProfileManager.GetCurrentProfile().sfxVolume = e.newValue;

				DelayedSave();
				break;
			default:
				Debug.Log("IMPROPER VALUE SET FOR SLIDER");
				break;
		}
	}

	/// <summary>
	/// Each change restarts the half-second wait, so a drag triggers one save 0.5 seconds after the
	/// last change. The coroutine is named so this restart can find and stop it.
	/// </summary>
	private void DelayedSave()
	{
		StopCoroutine("SaveCoroutine");
		StartCoroutine("SaveCoroutine");
	}

	private IEnumerator SaveCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		ProfileManager.SaveProfiles();
	}
}
