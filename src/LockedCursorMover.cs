/*
 * Drives an in-world cursor object from mouse movement while the system cursor is locked and
 * hidden. The cursor is kept inside a box of xDistanceFromCamera by yDistanceFromCamera around
 * cameraToUse. After moving, each frame casts a ray through every camera in camerasToTest at the
 * cursor's screen point and sends OnCursorEnter, OnCursorOver, OnCursorExit and OnCursorDown
 * messages to the objects hit. Hover particles start once the cursor has rested over something for
 * hoverParticleTimeStart seconds. In autopilot the mouse is ignored, and the cursor eases toward a
 * target transform with no hit testing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LockedCursorMover : MonoBehaviour 
{
	public Crosshair crosshair;
	
	public Camera cameraToUse;
	public List<Camera> camerasToTest;
	public float xDistanceFromCamera;
	public float yDistanceFromCamera;

	public ParticleSystem hoverParticles;
	public float hoverParticleTimeStart = 1.0f;
	public bool shouldStopParticlesOnMove;
	public bool isSlowMo;
	
	public float sensitivity = 1.0f;
	private Vector3 delta;
	
	private List<GameObject> _overLastFrame;
	private List<GameObject> _overNoLonger;
	
	private bool _useAutoPilot = false;
	private Transform _lerpTarget;
	private float _hoverParticleTimer;
	private bool _hoveredOverSomething;

	
	private GameManager __game;

	/* initialization stuff */
	private void Start()
	{
		Screen.lockCursor = true;
		Screen.showCursor = false;
		_overLastFrame = new List<GameObject>();
		_overNoLonger = new List<GameObject>();
		_useAutoPilot = false;
	}
	
	private void OnApplicationFocus(bool focus)
	{
		// The lock state is applied now and again one frame later by RelockCursor.
		StartCoroutine(RelockCursor(focus));
		Screen.lockCursor = focus;
		Screen.showCursor = !focus;
	}
	
	private IEnumerator RelockCursor(bool focus)
	{
		yield return 0;

		Screen.lockCursor = focus;
	}
	
	private void OnEnable()
	{
		sensitivity = ProfileManager.GetCurrentProfile().mouseSensitivity;
	}

	// Update is called once per frame
	private void Update () 
	{
		if (_useAutoPilot)
		{
			if (_lerpTarget != null)
			{
				// Aims one unit below the target but keeps the cursor's own z, so it moves only in
				// its x-y plane. Each frame covers _autopilotLerpSpeed of the remaining distance;
				// for example, 0.1 closes 10% per frame.
				Vector3 targetPosition = _lerpTarget.position - Vector3.up * 1.0f;
				targetPosition = new Vector3(targetPosition.x, targetPosition.y, transform.position.z);
				transform.position = Vector3.Lerp(transform.position, targetPosition, _autopilotLerpSpeed);
			}
			
			return;
		}
		
		// In slow motion the cursor slows with Time.timeScale; otherwise it moves at full speed.
		float timeScale = isSlowMo ? Time.timeScale : 1.0f;
		
		// Example: axis 2, scale 0.5, sensitivity 1.5 and time scale 1 move the cursor 1.5 units
		// in x.
		delta.Set(Input.GetAxis ("Mouse X") * _mouseSensitivityScale * sensitivity * timeScale, Input.GetAxis ("Mouse Y") *  _mouseSensitivityScale * sensitivity * timeScale, 0.0f);
		transform.Translate(delta);
		
		if (cameraToUse == null)
			return;
		
		if (Mathf.Abs(transform.position.x - cameraToUse.transform.position.x) > xDistanceFromCamera)
		{
			// Pushes the cursor back onto the edge of the box. Camera x 0, limit 5 and cursor x 7
			// give an excess of 2 and a move of -2, leaving x at 5.
			delta.Set((Mathf.Abs(transform.position.x - cameraToUse.transform.position.x) - xDistanceFromCamera) * (transform.position.x > cameraToUse.transform.position.x ? -1.0f : 1.0f), 0.0f, 0.0f);
			transform.Translate(delta);
		}
		
		if (Mathf.Abs(transform.position.y - cameraToUse.transform.position.y) > yDistanceFromCamera)
		{
			delta.Set(0, (Mathf.Abs(transform.position.y - cameraToUse.transform.position.y) - yDistanceFromCamera) * (transform.position.y > cameraToUse.transform.position.y ? -1.0f : 1.0f), 0.0f);
			transform.Translate(delta);
		}
		
		// _overNoLonger starts as last frame's hits. TestCamera removes each object that is still
		// hit, so whatever remains has been left.
		_overNoLonger.Clear();
		_overNoLonger.AddRange(_overLastFrame);
		_overLastFrame.Clear();
		
		// Order matters: exit messages are sent only while testing the last camera in the list.
		for (int i = 0; i < camerasToTest.Count; ++i)
		{
			TestCamera(camerasToTest[i]);
		}
		
		if (hoverParticles != null)
		{
			// delta holds the last translation made this frame. That is a clamp correction instead
			// of the mouse movement whenever a clamp ran.
			if (delta.sqrMagnitude > 0.0f && shouldStopParticlesOnMove)
			{
				hoverParticles.enableEmission = false;
				_hoverParticleTimer = 0.0f;
			}

			// The timer grows only while some camera hit something this frame; otherwise the
			// particles are cleared and the timer restarts.
			if (_hoveredOverSomething)
			{
				_hoverParticleTimer += Time.deltaTime;
			}
			else
			{
				hoverParticles.Clear();
				hoverParticles.enableEmission = false;
				_hoverParticleTimer = 0.0f;
			}
			
			if (_hoverParticleTimer >= this.hoverParticleTimeStart)
			{
				hoverParticles.enableEmission = true;
			}
			
			_hoveredOverSomething = false;
		}
		
		if(sensitivity != ProfileManager.GetCurrentProfile().mouseSensitivity)
		{
			sensitivity = ProfileManager.GetCurrentProfile().mouseSensitivity;
		}
	}

	private void TestCamera(Camera camera)
	{
		// The cursor's screen point is taken from cameraToUse and re-projected as a ray from the
		// camera under test. That camera's culling mask serves as the layer mask.
		Ray r = camera.ScreenPointToRay(cameraToUse.WorldToScreenPoint(transform.position));
		RaycastHit[] hits = Physics.RaycastAll(r, 10000.0f, camera.cullingMask);
		
		/* Check for cursor enter events */
		foreach (RaycastHit hit in hits)
		{
			if (_overNoLonger.Contains(hit.transform.gameObject))
			{
				_overNoLonger.Remove(hit.transform.gameObject);
			}
			else if (!_overLastFrame.Contains(hit.transform.gameObject))
			{
				// An object an earlier camera already hit this frame gets no second enter message.
				hit.transform.gameObject.SendMessage("OnCursorEnter", SendMessageOptions.DontRequireReceiver);
			}
			
			_overLastFrame.Add(hit.transform.gameObject);
			_hoveredOverSomething = true;
			// Sent once per camera that hits the object, with the cursor's screen position.
			hit.transform.gameObject.SendMessage("OnCursorOver", cameraToUse.WorldToScreenPoint(transform.position), SendMessageOptions.DontRequireReceiver);
		}
		
		/* Check for cursor exit events, once the last camera has taken out what it still hits */
		foreach (GameObject go in _overNoLonger)
		{
			if (go != null && camera == camerasToTest[camerasToTest.Count - 1])
			{
				go.SendMessage("OnCursorExit", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		/* Check for cursor down events */
		if (Input.GetMouseButtonDown(0))
		{
			r = camera.ScreenPointToRay(cameraToUse.WorldToScreenPoint(transform.position));
			hits = Physics.RaycastAll(r, 10000.0f, camera.cullingMask);

			// RaycastAll's hit order is not by distance, so the hits are sorted and only the
			// nearest gets the down message.
			Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
			foreach (RaycastHit hit in hits)
			{
				hit.transform.gameObject.SendMessage("OnCursorDown", cameraToUse.WorldToScreenPoint(transform.position), SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
	}
	
	public Vector3 GetCursorPos()
	{
		// Screen position of the cursor through cameraToUse; Slider reads its input position from
		// here.
		return cameraToUse.WorldToScreenPoint(transform.position);
	}
	
	public void ActivateAutoPilot()
	{
		_useAutoPilot = true;
	}
	
	public void DeactivateAutoPilot()
	{
		_useAutoPilot = false;
	}
	
	public void SwitchToNoTarget()
	{
		_lerpTarget = null;
	}
	
	public void SwitchTarget(Transform newTarget)
	{
		_lerpTarget = newTarget;
	}
	
	private GameManager _game
	{
		get
		{
			if (__game == null)
				__game = FindObjectOfType(typeof(GameManager)) as GameManager;
			return __game;
		}
	}
	
	private float _autopilotLerpSpeed
	{
		get
		{
			return _game.attractMode.autopilotLerpSpeed;
		}
	}
	
	private float _mouseSensitivityScale
	{
		get
		{
			return Settings<InputSettings>.Instance.mouseSensitivityScale;
		}
	}
}
