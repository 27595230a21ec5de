using UnityEngine;

/// <summary>
/// Radio group that picks the starting checkpoint, limited to levels the profile has reached.
/// </summary>
public class LevelStartCheckpoints : RadioButtons {
	public override void Initialize () {
		//get the right button to start as active out of all the buttons
		int startLevel = _profile.GetStartLevel();
		foreach(RadioButton rbtn in radioButtons) {
			if (startLevel == rbtn.data.intValue) {
				_activePosition = rbtn;
				rbtn.SetActive();
			} else {
				rbtn.SetInactive();
			}
		}
		
		if (_activePosition == null) {
			Debug.Log("No start level match was found.");
		}
		
		// Availability is refreshed after the active button is chosen so the display reflects
		// both.
		UpdateCheckpointAvailability();
		ResetDisplay();
		
		_isInitialized = true;
	}
	
	public override void OnButtonPressed() {
		SetStartLevel();
		UpdateCheckpointAvailability();
	}
	
	private void SetStartLevel() {
		// The achievement event fires only when the selection actually changes the start level.
		if (_profile.startLevel != _activePosition.data.intValue) {
			Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.SetStartingCheckpoint);
		}

		//set the pref for the start level with the proper int value stored in the RadioButton data variable
		_profile.SetStartLevel(_activePosition.data.intValue);
		
	}
	
	public void UpdateCheckpointAvailability() {
		int maxLevel = _profile.highestLevelReached;
		
		foreach(RadioButton rbtn in radioButtons) {
			rbtn.CheckActive();
			// Checkpoints up to and including the highest level reached are selectable.
			if (rbtn.data.intValue <= maxLevel) {
				rbtn.MakeAvailable();
			} else {
				rbtn.MakeUnavailable();
			}
		}
	}

	PlayerProfile _profile { 
		get {
			return ProfileManager.GetCurrentProfile();
		}
	}
}
