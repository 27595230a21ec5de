/*
 * Sizes the BoxCollider to the main orthographic camera's visible width and height, with zero
 * depth.
 */
using UnityEngine;

public class ScreenResizer : MonoBehaviour {

	void Start()
	{
		BoxCollider b = GetComponent<BoxCollider>();
		b.size = new Vector3(Camera.main.orthographicSize * (2 * Camera.main.aspect), Camera.main.orthographicSize * 2, 0);
	}
	
	void Update() {
	}
}
