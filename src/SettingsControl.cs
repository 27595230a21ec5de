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

	
/// <summary>
/// Reads and writes one PlayerPrefs key, falling back to defaultValue when the key is missing.
/// </summary>
public class SettingsControl : MonoBehaviour
{
	public string playerPrefsKeyName;
	public SettingsControlType type;
	public GenericVariable defaultValue;

	protected GenericVariable GetPlayerPrefsValue()
	{
		// Works on a clone so the shared default is never modified.
		GenericVariable tmpVar = defaultValue.Clone();
		object tmpDefaultVal = tmpVar.GetValue();

		switch (type)
		{
			case SettingsControlType.Int:
				// The casts require the default's stored type to match type, or they throw.
				tmpVar.intValue = PlayerPrefs.GetInt(playerPrefsKeyName, (int)tmpDefaultVal);
				break;
			case SettingsControlType.Float:
				tmpVar.floatValue = PlayerPrefs.GetFloat(playerPrefsKeyName, (float)tmpDefaultVal);
				break;
			case SettingsControlType.String:
				tmpVar.stringValue = PlayerPrefs.GetString(playerPrefsKeyName, (string)tmpDefaultVal);
				break;
		}
		return tmpVar;
	}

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
