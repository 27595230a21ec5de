using UnityEngine;

/// <summary>
/// Destroys its object once the particle system stops, including immediately if it was never
/// playing.
/// </summary>
public class AutodestructParticles : MonoBehaviour {

	public ParticleSystem particles;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (!particles.isPlaying) {
			Destroy(gameObject);
		}
	}
}
