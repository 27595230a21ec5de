// UVAnimator: A component that allows for offsetting the UV of an object on a per frame basis
//
// The idea is to alter the UV of the attached primitive directly
// this is different then what Unity does out of the box with Meshes and Materials


using UnityEngine;

public class UVAnimator : MonoBehaviour {

	public	bool    animateX = true;
	
	public 	float	animateSpeed = 1.0f;
			
	private Quad	_myQuad;
	
	//initialize
	void Start () {
		
		// Requires a Quad on the same object; without one FixedUpdate throws.
		_myQuad = gameObject.GetComponent < Quad >(); 
		
	}
	
	/// <summary>
	/// Runs on the fixed timestep, so animateSpeed is UV units per physics step and only one axis
	/// moves, chosen by animateX.
	/// </summary>
	void FixedUpdate ()
	{
		_myQuad.uvOffset += (animateX) ? Vector2.right * animateSpeed : Vector2.up * animateSpeed;
	}
	
}
