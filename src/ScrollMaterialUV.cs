using UnityEngine;

public class ScrollMaterialUV : MonoBehaviour {

	public Vector2  scrollSpeed;
	
	// Use this for initialization
	void Start () {}
        
    // Update is called once per frame 
	void Update() {
		// Offset grows without bound; the scroll speed is scaled by frame time so it is frame-rate
		// independent.
		renderer.material.mainTextureOffset += scrollSpeed * Time.deltaTime;
	}
}
