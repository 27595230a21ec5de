using UnityEngine;

public class PowerupShield : MonoBehaviour {
	public float speed = 2.0f;

	public bool alignRotation = true;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {		
		renderer.material.mainTextureOffset += Vector2.up * Time.deltaTime * speed;
		// A random tint each frame gives the flicker, always at half alpha.
		renderer.material.SetColor("_TintColor", new Color(Random.value, Random.value, Random.value, 0.5f));

		if(alignRotation) {
			// Forces a fixed tilt every frame, overriding any parent rotation.
			transform.eulerAngles = new Vector3(10, 0, 0);
		}
	}
}
