/*
 * Makes an object trail its parent on a damped spring around its starting local position. Awake
 * needs parent to be set. Each frame the parent's movement is cancelled, spring and damping forces
 * are added, and the offset is clamped to maxDistance.
 */
using UnityEngine;

public class SimpleSpring : MonoBehaviour 
{
	public float stiffness = 1;
	public float damping = .5f;
	public Transform parent;
	
	private Vector3 _velocity = Vector3.zero;
	private Vector3 _anchor;
	public Vector3 anchor
	{
		get {return _anchor;}
	}
	public float maxDistance;
	
	private Vector3 _lastParentPos;
	
	void Awake()
	{
		_anchor = transform.localPosition;
		_lastParentPos = parent.position;
	}
	
	private Vector3 force;
	void Update () 
	{
		// Takes back the parent's world movement since last frame, so a moving parent leaves the
		// object behind and the spring pulls it back.
		transform.localPosition -= parent.position - _lastParentPos;
		
		Vector3 dist = transform.localPosition - _anchor;
		
		// With stiffness 1, damping 0.5, an offset of (2,0,0) and no velocity, the force is
		// (-2,0,0) before scaling by time.
		force = -stiffness*dist - damping*_velocity;
		// Dividing by timeScale keeps the spring speed the same during slow motion; at a timeScale
		// of 0 (paused) the spring holds still.
		force *= Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : 0f;
		
		_velocity += force;
		
		transform.localPosition += _velocity;

		Debug.DrawRay(transform.position , dist*10, Color.yellow);
		
		// Past maxDistance the object is set to maxDistance from the anchor, along its direction
		// from the parent.
		if(Vector3.Distance(transform.localPosition,_anchor) > maxDistance)
		{
			transform.localPosition = _anchor + (transform.position - parent.position).normalized * maxDistance;	
		}
		
		_lastParentPos = parent.position;
	}
	
	public void Reset()
	{
		transform.localPosition = _anchor;
		_velocity = Vector3.zero;
	}
	
	public void AddForce(Vector3 vector)
	{
		_velocity += vector;
	}
}
