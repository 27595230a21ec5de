using UnityEngine;

/// <summary>
/// Destroys its object as soon as its animation is no longer playing, including on the first frame
/// if it never started.
/// </summary>
public class AutodestructAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (!animation.isPlaying) {
			Destroy(gameObject);
		}
	}
}
