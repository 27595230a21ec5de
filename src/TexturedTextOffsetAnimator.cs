/*
 * Resets the material's _OffsetAdd to startingOffset on enable, then adds frameSpeed each frame,
 * unscaled by frame time.
 */
using UnityEngine;

public class TexturedTextOffsetAnimator : MonoBehaviour {

	public float	startingOffset;	
	public float	frameSpeed;

	void OnEnable () {
		renderer.material.SetFloat("_OffsetAdd", startingOffset);
	}

	void Update () {
		renderer.material.SetFloat("_OffsetAdd", renderer.material.GetFloat("_OffsetAdd") + frameSpeed);
	}
}
