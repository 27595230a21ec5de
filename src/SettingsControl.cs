/*
 * Lists the profile fields a control can edit. It also gives a base component that reads and
 * writes one PlayerPrefs key, with the value type chosen by its control type.
 */
using UnityEngine;

public enum ModifiableProfileVariables
{
	SHIP,
	MOUSE_SENSITIVITY,
	MUSIC_VOLUME,
	SFX_VOLUME,
	SHOW_TUTORIAL,
	VSYNC,
	QUICK_TRANSITION_MODE,
	SHOW_VIDEO_PANELS
}

	
public class SettingsControl : MonoBehaviour
{
	public string playerPrefsKeyName;
	public SettingsControlType type;
	public GenericVariable defaultValue;

	protected GenericVariable GetPlayerPrefsValue()
	{
		// The default is cloned so reads never change the shared default value.
		GenericVariable value = defaultValue.Clone();
		object fallback = value.GetValue();

		switch (type)
		{
			case SettingsControlType.Int:
				// The cast unboxes the default's stored value, so it has to hold the matching
				// type. An Int control whose default holds a float throws InvalidCastException.
				// Other control types return the unchanged clone.
				value.intValue = PlayerPrefs.GetInt(playerPrefsKeyName, (int)fallback);
				break;
			case SettingsControlType.Float:
				value.floatValue = PlayerPrefs.GetFloat(playerPrefsKeyName, (float)fallback);
				break;
			case SettingsControlType.String:
				value.stringValue = PlayerPrefs.GetString(playerPrefsKeyName, (string)fallback);
				break;
		}
		return value;
	}

	/// <summary>
	/// These writes are not flushed to disk here; PlayerPrefs.Save does that.
	/// </summary>
	protected void SetPlayerPrefsData(int i)
	{
		PlayerPrefs.SetInt(playerPrefsKeyName, i);
	}

	protected void SetPlayerPrefsData(float f)
	{
		PlayerPrefs.SetFloat(playerPrefsKeyName, f);
	}

	protected void SetPlayerPrefsData(string s)
	{
		PlayerPrefs.SetString(playerPrefsKeyName, s);
	}

}
