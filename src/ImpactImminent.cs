/*
 * Draws indicators that circle a tracked object and ease from radius to targetRadius, and destroys
 * itself once that object is gone or inactive.
 */
using UnityEngine;

public class ImpactImminent : MonoBehaviour {
	public GameObject[] indicators;
	public GameObject thingToTrack = null;
	public float radius = 3f;
	public float targetRadius = 3f;
	public float movementSpeed = 1.5f;
	public float spinSpeed = 15f;
	
	void Start() {
		
	}
	
	void Update() {
		if(thingToTrack == null || !thingToTrack.activeSelf) {
			Destroy(this.gameObject);
			return;
		}
		
		for(int i = 0; i < indicators.Length; i++) {
			GameObject indicator = indicators[i];
			
			Vector3 localPos = indicator.transform.localPosition.normalized * radius;
			indicator.transform.position = transform.TransformPoint(localPos);
		}
		
		// This step and the spin below are per frame, not per second: radius 3, target 0 and speed
		// 1.5 arrive in two frames.
		radius = Mathf.MoveTowards(radius, targetRadius, movementSpeed);
		
		transform.Rotate(Vector3.forward, spinSpeed);
		
		transform.position = new Vector3(thingToTrack.transform.position.x, thingToTrack.transform.position.y, transform.position.z);
	}
}
