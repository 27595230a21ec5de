/*
 * Fires either the new or the old version of the selected particle effect at the mouse: left click
 * plays the new, right click the old, and the arrow keys, W/S or the scroll wheel cycle the
 * selection with wraparound.
 */
using UnityEngine;

public class FxComparison : MonoBehaviour {
	
	public ParticleFx[] particleFx;
	public int selectedFx = 0;
	
	void Update () {
		if(selectedFx < 0)
			selectedFx = 0;
		if(selectedFx > particleFx.Length-1 && particleFx.Length > 0)
			selectedFx = particleFx.Length-1;
		
		if(Input.GetMouseButtonDown(0))
			DoEffect(particleFx[selectedFx].newFxSystem);
		
		if(Input.GetMouseButtonDown(1))
			DoEffect(particleFx[selectedFx].oldFxSystem);
		
		if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W) || Input.GetAxis("Mouse ScrollWheel") > 0) {
			if(selectedFx < particleFx.Length-1)
				selectedFx++;
			else
				selectedFx = 0;
		}
		
		if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S) || Input.GetAxis("Mouse ScrollWheel") < 0) {
			if(selectedFx > 0)
				selectedFx--;
			else
				selectedFx = particleFx.Length-1;
		}
	}
	
	void DoEffect(GameObject container) {
		Transform specialFx = container ? container.transform : transform;
		// A depth of minus the camera's z puts the point on the z = 0 plane for a camera on the
		// negative z side facing it; e.g. a camera at z = -10 gives depth 10.
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
		foreach(Transform tr in specialFx) {
			tr.position = mousePos;
			Play(tr);
		}
	}
	
	void Play(Transform effect) {
		if (effect.particleEmitter) {
			effect.particleEmitter.Emit();
			effect.particleEmitter.emit = false;
		} else if (effect.particleSystem) {
			effect.particleSystem.Play();
		}
	}
}

[System.Serializable]
public class ParticleFx {
	public GameObject oldFxSystem;
	public GameObject newFxSystem;
}
