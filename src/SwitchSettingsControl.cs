/*
 * Mirrors a PlayerPrefs-backed setting on a Switch. Awake treats any non-zero stored int as on,
 * and every frame Update writes activatedIntValue when on or 0 when off.
 */
using UnityEngine;

public class SwitchSettingsControl : SettingsControl {
	
	public Switch switchObj;
	public int activatedIntValue;
	
	// Use this for initialization
	void Awake () {
		GetSettingValue();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateSettingValue(switchObj.isActivated);
	}
	
	void GetSettingValue() {
		GenericVariable value = GetPlayerPrefsValue();
		bool isActivated;
		if (((int)value.GetValue()) == 0) {
			isActivated = false;
		} else {
			isActivated = true;
		}
		
		switchObj.isActivated = isActivated;
	}
	
	void UpdateSettingValue(bool isActivated) {
		int valueToSave = switchObj.isActivated ? activatedIntValue : 0;
		SetPlayerPrefsData(valueToSave);
	}
}
