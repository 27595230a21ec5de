/*
 * Ties a Switch to one boolean-like setting of the current profile. Awake and TakeUpdate read the
 * profile into the switch. Update then writes the switch state back every frame. When the state
 * differs from the last written value, it restarts a half-second timer, so quick repeated toggles
 * save the profiles once.
 */
using UnityEngine;
using System.Collections;

public class SwitchProfileControl : MonoBehaviour {

	public ModifiableProfileVariables variable;
	public Switch switchObj;

	private bool _oldValue;
	
	// Use this for initialization
	void Awake () {
		GetSettingValue();
	}
	
	public void TakeUpdate() {
		GetSettingValue();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateSettingValue(switchObj.isActivated);
	}
	
	void GetSettingValue() {
		switch(variable) {
		case ModifiableProfileVariables.SHOW_TUTORIAL:
			switchObj.isActivated = ProfileManager.GetCurrentProfile().showTutorial;
			break;
		case ModifiableProfileVariables.VSYNC:
			// VSync is stored as an int: any non-zero value shows as on, and turning it on stores
			// 2.
			switchObj.isActivated = ProfileManager.GetCurrentProfile().vsync != 0;
			break;
		case ModifiableProfileVariables.QUICK_TRANSITION_MODE:
			switchObj.isActivated = ProfileManager.GetCurrentProfile().isQuickTransitionMode;
			break;
		case ModifiableProfileVariables.SHOW_VIDEO_PANELS:
			switchObj.isActivated = ProfileManager.GetCurrentProfile().showVideoPanels;
			break;
		default:
			switchObj.isActivated = false;
			break;
		}
		
		// Calling Update here writes the loaded value back and records it in _oldValue, so later
		// frames schedule a save only when the switch changes.
		Update();
	}
	
	void UpdateSettingValue(bool isActivated) {
		switch(variable) {
		case ModifiableProfileVariables.SHOW_TUTORIAL:
			ProfileManager.GetCurrentProfile().showTutorial = switchObj.isActivated;
			DelayedSave(isActivated);
			break;
		case ModifiableProfileVariables.VSYNC:
			ProfileManager.GetCurrentProfile().vsync = isActivated ? 2 : 0;
			DelayedSave(isActivated);
			break;
		case ModifiableProfileVariables.QUICK_TRANSITION_MODE:
			ProfileManager.GetCurrentProfile().isQuickTransitionMode = isActivated;
			DelayedSave(isActivated);
			break;

		case ModifiableProfileVariables.SHOW_VIDEO_PANELS:
			ProfileManager.GetCurrentProfile().showVideoPanels = isActivated;
			DelayedSave(isActivated);
			break;

		default:
			switchObj.isActivated = false;
			break;
		}

		_oldValue = isActivated;
	}

	private void DelayedSave(bool isActive) {
		if (_oldValue == isActive) {
			return;
		}
		// Stopping and then restarting by name resets the half-second wait. A coroutine is stopped
		// by string only if it was started by string, so both calls use the name.
		StopCoroutine("SaveCoroutine");
		StartCoroutine("SaveCoroutine");
	}

	private IEnumerator SaveCoroutine() {
		yield return new WaitForSeconds(.5f);
		ProfileManager.SaveProfiles();
	}
}
