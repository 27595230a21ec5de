/*
 * Fires every child of particleEffect, or of this object if none is set, at the mouse's world
 * position on each left click.
 */
using UnityEngine;

public class FxPreview : MonoBehaviour {
	
	public GameObject particleEffect; // The particle effect you want to test.
	
	void Update () {
		if(Input.GetMouseButtonDown(0))
			Detonate();
	}
	
	void Detonate() {
		Transform specialFx = particleEffect ? particleEffect.transform : transform;
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
		foreach(Transform tr in specialFx) {
			tr.position = mousePos;
			Emit(tr);
		}
	}
	
	void Emit(Transform effect) {
		if (effect.particleEmitter) {
			// Legacy emitters get one burst and then have continuous emission turned off; particle
			// systems are simply played.
			effect.particleEmitter.Emit();
			effect.particleEmitter.emit = false;
		} else if (effect.particleSystem) {
			effect.particleSystem.Play();
		}
	}
}
