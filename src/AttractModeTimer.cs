/*
 * Idle countdown. StartAttractModeTimer restarts a single coroutine, and each frame it adds
 * elapsed time; any mouse movement, held key or touch resets the count to zero. The loop ends once
 * the idle time reaches attractModeTimeDelay, or when A is pressed in the editor.
 */
using UnityEngine;
using System.Collections;

public class AttractModeTimer : MonoBehaviour {
	public float attractModeTimeDelay;
	private float _timer;
	
	void Start () {
	}
	
	void Update () {
	}
	
	public void StartAttractModeTimer() {
		// Clearing all coroutines first leaves at most one countdown running.
		StopAllCoroutines();
		StartCoroutine(RunAttractModeTimer());
	}
	
	public void StopAttractModeTimer() {
		StopAllCoroutines();
	}
	
	IEnumerator RunAttractModeTimer() {
		// initial setup
		_timer = 0;
		
		while (_timer < attractModeTimeDelay) {
			yield return null;
			_timer += Time.deltaTime;
			
			if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0 || Input.anyKey || Input.touchCount > 0)
			{
				_timer = 0;
			}
			
			// For testing
			if (Input.GetKeyDown(KeyCode.A) && Application.isEditor) {
				break;
			}
		}
	}
}
