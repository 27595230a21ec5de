/*
 * Blows a pill's child pieces apart and puts them back. Start records each direct child's local
 * position and world rotation once. ResetPill restores those values and zeroes velocity, and
 * ExplodePill applies an impulse explosion from this object's position to every child rigidbody.
 * Both methods match the names that TutorialController broadcasts.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialPillExplode : MonoBehaviour {

	public float explosionForce;
	public float explosionRadius;
		
	List<TransformInfo> info = new List<TransformInfo>();
		
	// Use this for initialization
	void Start () {
		// The snapshot is taken once, so later resets always return to the first recorded pose.
		if(info.Count == 0) {
			foreach(Transform t in transform) {		
				info.Add(new TransformInfo(t, t.localPosition, t.rotation));
			}
		}
	}

	/// <summary>
	/// On the first enable, OnEnable runs before Start, so the list is still empty and the reset
	/// does nothing.
	/// </summary>
	public void OnEnable () {
		ResetPill();
	}
	
	public void ExplodePill() {
		foreach(Transform t in transform) {
			t.rigidbody.AddExplosionForce(explosionForce, transform.position, explosionRadius, 0, ForceMode.Impulse);
		}
	}
	
	public void ResetPill() {
		foreach(TransformInfo i in info) {
			i.transform.localPosition = i.position;
			i.transform.rotation = i.rotation;
			i.transform.rigidbody.velocity = Vector3.zero;
		}
	}
}

/// <summary>
/// A pose snapshot for one piece: the position is local, the rotation is world.
/// </summary>
struct TransformInfo {
	public Transform transform;
	public Vector3 position;
	public Quaternion rotation;
	
	public TransformInfo(Transform transform, Vector3 position, Quaternion rotation) {
		this.transform = transform;
		this.position = position;
		this.rotation = rotation;
	}
}
