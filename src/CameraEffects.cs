/*
 * Shakes the camera with iTween, then snaps it back to the position and rotation recorded in Start
 * once the shake time has passed.
 */
using UnityEngine;
using System.Collections;

public class CameraEffects : MonoBehaviour {
	private Vector3 _startPos;
	private Quaternion _startRot;
	
	void Start() {
		_startPos = transform.position;
		_startRot = transform.rotation;
	}
	
	public void ShakeCamera() {
		iTween.ShakePosition(gameObject, new Vector3(1,1,0)*GameSettings.getSettings().shakePositionMagnitude, GameSettings.getSettings().shakeTime);
		// The rotation shake and the reset below use a fixed 1 second, not shakeTime.
		iTween.ShakeRotation(gameObject, Vector3.forward*GameSettings.getSettings().shakeRotationMagnitude, 1);
		
		StopCoroutine("ResetStateAfter");
		StartCoroutine(ResetStateAfter(1f));
	}
	
	public void ShakeCameraSmall() {
		iTween.ShakePosition(gameObject, new Vector3(1,1,0)*GameSettings.getSettings().smallShakePositionMagnitude, GameSettings.getSettings().smallShakeTime);
		iTween.ShakeRotation(gameObject, Vector3.forward*GameSettings.getSettings().smallShakeRotationMagnitude, GameSettings.getSettings().smallShakeTime);
		
		StopCoroutine("ResetStateAfter");
		StartCoroutine(ResetStateAfter(GameSettings.getSettings().smallShakeTime));
	}
	
	IEnumerator ResetStateAfter(float time) {
		// Waiting 2% past the shake time lets the iTween shake finish before the pose is restored.
		yield return new WaitForSeconds(time*1.02f);
		transform.position = _startPos;
		transform.rotation = _startRot;
	}
}
