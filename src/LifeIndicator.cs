using UnityEngine;
using System.Collections;

/// <summary>
/// Runs in the editor too, so Start records the rotation there as well.
/// </summary>
[ExecuteInEditMode]
public class LifeIndicator : MonoBehaviour
{
	public GameObject light;
	public AnimateOrbExplode explode;
	public Quad coloredLight;
	
	bool _isExploded;
	bool _isImploded;
	Quaternion _originalRotation;
	
	#region init
	void Start()
	{
		_originalRotation = transform.rotation;
	}
	#endregion
	
	public void TurnOff()
	{
		foreach (Renderer r in light.GetComponentsInChildren<Renderer>(true))
			r.enabled = false;
	}
	
	// reset immediately
	public void Reset()
	{
		StopCoroutine("DoExplode");
		StopCoroutine("DoImplode");
		
		// turn back on the light glow thing
		foreach (Renderer r in light.GetComponentsInChildren<Renderer>(true))
			r.enabled = true;
		
		// turn off the explode and reset the rotation (parent)
		explode.renderer.enabled = false;
		// Undoes the 180-degree turn that DoImplode applies.
		explode.transform.rotation = _originalRotation;
		
		// clear flags
		_isExploded = _isImploded = false;
	}
	
	// animate a transition to implode/explode
	public void Explode()
	{
		// The flag blocks repeat explodes until Reset clears it.
		if (!_isExploded)
		{
			StopCoroutine("DoExplode");
			StartCoroutine("DoExplode");
			_isExploded = true;
		}
	}
	
	private IEnumerator DoExplode()
	{
		// turn off the light thing
		foreach (Renderer r in light.GetComponentsInChildren<Renderer>(true))
			r.enabled = false;
		// turn on the explode
		explode.renderer.enabled = true;
		
		// play the explode and wait'n'see if it done
		explode.Play();
		while(explode.isPlaying)
			yield return null;
		
		// turn off the light thing
		explode.renderer.enabled = false;
	}
	
	public void Implode()
	{
		if (!_isImploded)
		{
			StopCoroutine("DoImplode");
			StartCoroutine("DoImplode");
			_isImploded = true;
		}
	}
	
	private IEnumerator DoImplode()
	{
		// turn off the light thing
		foreach (Renderer r in light.GetComponentsInChildren<Renderer>(true))
			r.enabled = false;
		
		// turn on the implode (by rotating the transform - to reverse the anim)
		explode.transform.Rotate(Vector3.forward * 180);
		// turn on the explode
		explode.renderer.enabled = true;
		
		// play the explode and wait'n'see if it done
		explode.PlayBackwards();
		while(explode.isPlayingBackwards)
			yield return null;
		
		// turn off the light thing
		explode.renderer.enabled = false;
		// Reset turns the light back on, stops both coroutines and clears the flags.
		Reset();
	}
}
