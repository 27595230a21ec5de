/*
 * Moves a level-up label from a start point to an end point in stages with iTween, pausing
 * partway, then snaps it back to the start when the last move finishes.
 */
using UnityEngine;

public class LevelUpEffect : MonoBehaviour {

	public TextMesh levelUpText;
	
	private Vector3 _resetPos = Vector3.zero;
	
	public void SetLevel(int levelNum) {
		string levelNumText = string.Format("{0:00}", levelNum);
		// Every 1 gets a leading space, e.g. 10 shows " 10" and 11 shows " 1 1"; above 99 the text
		// becomes xx.
		levelUpText.text = levelNumText.Replace("1", " 1");
		
		if (levelNum > 99)
			levelUpText.text = "xx";
	}
	
	public void Go(Vector3 startPos, Vector3 endPos) {
		TweenWithDelay(startPos, endPos);
	}
	
	void DoneMoving() {
		transform.position = _resetPos;
	}
	
	private void TweenWithDrift(Vector3 startPos, Vector3 endPos) {
		transform.position = _resetPos = startPos;
		float totalAnimDuration = GameSettings.getSettings().levelUpTweenDuration + GameSettings.getSettings().levelUpPauseDuration;
		
		Vector3 direction = endPos - startPos;
		float pauseFraction = GameSettings.getSettings().levelUpPauseDuration/totalAnimDuration;
		
		// pausePos2 lies twice levelUpPausePosPercent along the path, so for values above 0.5 it
		// passes endPos.
		Vector3 pausePos = startPos + (direction*GameSettings.getSettings().levelUpPausePosPercent);
		Vector3 pausePos2 = pausePos + (direction*GameSettings.getSettings().levelUpPausePosPercent);
		
		float timeToPausePos = totalAnimDuration*GameSettings.getSettings().levelUpPausePosPercent;
		// E.g. tween 1, pause 0.5 and percent 0.4 give a total of 1.5: the first leg takes 0.6 s,
		// the drift reaches 80% at 1.1 s, and the last leg takes 0.4 s.
		float timeToPausePos2 = totalAnimDuration*pauseFraction+timeToPausePos;
		
		iTween.MoveTo(gameObject, iTween.Hash("position", pausePos, "time", timeToPausePos, "easetype", "easeOutSine"));
		iTween.MoveTo(gameObject, iTween.Hash("position", pausePos2, "delay", timeToPausePos, "time", GameSettings.getSettings().levelUpPauseDuration, "easetype", "linear"));
		iTween.MoveTo(gameObject, iTween.Hash("position", endPos, "delay", timeToPausePos2, "time", totalAnimDuration-timeToPausePos2, "easetype", "easeInSine", "oncomplete", "DoneMoving", "oncompletetarget", gameObject));
	}
	
	private void TweenWithDelay(Vector3 startPos, Vector3 endPos) {
		transform.position = _resetPos = startPos;
		float totalAnimDuration = GameSettings.getSettings().levelUpTweenDuration + GameSettings.getSettings().levelUpPauseDuration;
		
		Vector3 direction = endPos - startPos;
		
		Vector3 pausePos = startPos + (direction*GameSettings.getSettings().levelUpPausePosPercent);
		// E.g. tween 1, pause 0.5 and percent 0.4: the label reaches 40% at 0.4 s, holds until 0.9
		// s, then exits over 0.6 s to end at 1.5 s.
		float timeToPausePos = GameSettings.getSettings().levelUpPausePosPercent*GameSettings.getSettings().levelUpTweenDuration;
		float timeToExitPos = timeToPausePos + GameSettings.getSettings().levelUpPauseDuration;
		
		iTween.MoveTo(gameObject, iTween.Hash("position", pausePos, "time", timeToPausePos, "easetype", "easeOutSine"));
		// On completion iTween calls DoneMoving, which returns the object to the stored start.
		iTween.MoveTo(gameObject, iTween.Hash("position", endPos, "delay", timeToExitPos, "time", totalAnimDuration-timeToExitPos, "easetype", "easeInSine", "oncomplete", "DoneMoving", "oncompletetarget", gameObject));
	}
}
