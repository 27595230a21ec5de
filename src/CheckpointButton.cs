/*
 * Forwards a cursor press to its StartingLevelCheckpoints group, passing itself as the pressed
 * button.
 */
using UnityEngine;

public class CheckpointButton : MonoBehaviour {

	public StartingLevelCheckpoints checkpoints;
	
	void OnCursorDown() {
		checkpoints.ReportButtonPressed(this);
	}
}
