/*
 * Moves this object toward a chosen target each frame while autopilot is on, and swaps control
 * between itself and a LockedCursorMover. Start caches the transform and picks a bounds renderer.
 * Autopilot needs both ActivateAutoPilot and a target from SwitchTarget.
 */
using UnityEngine;

public class MouseFollower : MonoBehaviour
{
    public bool allowRightExtension = true;
    public bool allowLeftExtension = true;
    public CursorSwapper cursorSwapper;
    public float leftExtensionPercentage = 1f;
    public float rightExtensionPercentage = 1f; 
	public LockedCursorMover lockedCursorMover;
	public Camera cameraToUse;
	public float xDistanceFromCamera;
	public Renderer rendererToUseForBounds;
	public float autoPilotLerpSpeed = 0.33f;
	private bool _useAutoPilot = false;
	private Transform _lerpTarget;
		
	private Renderer rendererToUse;
	private Transform _transform;
	
	void Start()
	{
		// Uses this object's own renderer if it has one, otherwise the assigned
		// rendererToUseForBounds.
		rendererToUse = renderer;

		if ( renderer == null )
		{
			rendererToUse = rendererToUseForBounds;	
		}

		_transform = transform;
	}
	
	void Update()
	{		
		if ( _transform == null )
		{
			_transform = transform;	
		}
		
		if ( _useAutoPilot && _lerpTarget != null )
		{
			// Aims one unit below the target but keeps this object's z, so depth never changes.
			Vector3 targetPosition = _lerpTarget.position - (Vector3.up * 1f);
			targetPosition = new Vector3(targetPosition.x, targetPosition.y, _transform.position.z);
			// Each frame closes a fixed fraction of the remaining gap: at 0.33, moving from x=0
			// toward x=9 gives 2.97, then about 4.96.
			_transform.position = Vector3.Lerp(_transform.position, targetPosition, autoPilotLerpSpeed);
		}
		else
		{// not running with autopilot, or no target assigned
		
			if ( cameraToUse == null || rendererToUse == null )
			{
				return;
			}
		}
	}
	
	public void ActivateAutoPilot()
	{
		_useAutoPilot = true;
	}
	
	public void DeactivateAutoPilot()
	{
		_useAutoPilot = false;
	}
	
	public void SwitchTarget( Transform newTarget )
	{
		_lerpTarget = newTarget;
	}

	/// <summary>
	/// Exactly one of the two movers is enabled at a time. lockedCursorMover must be assigned, or
	/// this method and UseLockedCursorMover throw.
	/// </summary>
	public void UseMouseFollow()
	{
		Screen.lockCursor = false;
		this.enabled = true;
		lockedCursorMover.enabled = false;
	}

	public void UseLockedCursorMover()
	{
		this.enabled = false;
		lockedCursorMover.enabled = true;
	}
}
