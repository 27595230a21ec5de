/*
 * Blinks this object's renderer, toggling its visibility every frequency seconds.
 */
using UnityEngine;

public class LoadingFlasher : MonoBehaviour {

	public float frequency;
	private float time;
	
	void Start() {
		time = frequency;
	}
	
	void Update () {
		time -= Time.deltaTime;
		if (time <= 0)
		{
			renderer.enabled = !renderer.enabled;
			time = frequency;
		}
	}
}
