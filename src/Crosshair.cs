/*
 * Animates a crosshair from game events. Fire, Miss, Jam and ColorSwitch set timers and targets,
 * and Update eases the ring radius and the line rotation toward them. Fire also starts two
 * coroutines: one swaps the glow to a flash size and colour for flashDuration, and one pushes
 * every corner spring outward for bumpForceFrames frames. Start records the ring radius, glow size
 * and glow alpha so that Flash and Reset can restore them. With testCrosshair set, buttons and the
 * Q key drive the same calls.
 */
using UnityEngine;
using System.Collections;

public class Crosshair : MonoBehaviour
{
	public bool testCrosshair;
	public int bumpForceFrames = 3;
	public float flashDuration = 0.3f;
	public float spinTime;
	/// <summary>
	/// Per-frame blend factor easing the spin direction toward rotateDirection.
	/// </summary>
	private float _rotateLerpSpeed = 0.6f;
	
	public Vector3 rotateDirection;
	private Vector3 _rotateDirection;
	public float rotationSpeed;
	private float _spinTimer;
	
	public float springStiffness;
	public float springDamping;
	public Transform[] transformsToSpin;
	public SimpleSpring[] corners;
	public Ring ring;
	public CrosshairCornerForce cornerForce;
	public CrosshairRingRadius ringRadius;
	
	private float _ringTimer;
	private float _targetRingRadius;
	
	/// <summary>
	/// Either 1 or -1; ColorSwitch flips it to reverse the spin.
	/// </summary>
	private int _rotateSign = 1;
	
	private float _timeToFire;
	
	// flashing
	public Quad glow;
	private float _preFlashAlpha;
	private float _startRingRadius;
	
	public Vector2 flashSize;
	private Vector2 _preFlashSize;
	public Color flashColor;
	
	void Start()
	{
		// record the things we'll change, to restore later
		_startRingRadius = ring.radius;
		_preFlashSize = glow.size;
		_preFlashAlpha = glow.color.a;
		
		// set the initial spring values
		foreach(SimpleSpring corner in corners)
		{
			corner.stiffness = springStiffness;
			corner.damping = springDamping;
		}
	}
	
	void Update()
	{
		HandleSpinning();
		HandleRing();
		
		if(testCrosshair)
			HandleInput();
	}
	
	// spin cross lines
	void HandleSpinning()
	{
		if (_spinTimer > 0)
		{
			_rotateDirection = Vector3.Lerp(_rotateDirection, rotateDirection, _rotateLerpSpeed);
			// Dividing by timeScale makes the spin step ignore time scaling, while _spinTimer
			// still counts scaled time.
			Vector3 rot = _rotateSign * _rotateDirection * (Time.deltaTime / Time.timeScale) * rotationSpeed;
			foreach(Transform bit in transformsToSpin)
				bit.Rotate(rot);
			
			_spinTimer -= Time.deltaTime;
		}
		else
			foreach(Transform bit in transformsToSpin)
				bit.rotation = Quaternion.Lerp(bit.rotation, Quaternion.identity, 0.1f);
	}
	
	void HandleRing()
	{
		_ringTimer -= Time.deltaTime;
		
		// When the timer has run out the ring eases back to its starting radius, 30% of the gap
		// each frame.
		if (_ringTimer < 0)
			_targetRingRadius = _startRingRadius;
		
		ring.radius = Mathf.Lerp(ring.radius, _targetRingRadius, 0.3f);
	}
	
	void HandleInput()
	{
		if (Input.GetButtonDown("Fire"))
			Fire();
		
		if (Input.GetButtonDown("Color Change"))
			ColorSwitch();
		
		if (Input.GetKeyDown(KeyCode.Q))
			Miss();
	}
	
	// Mothership compatibility functions
	void InputMouseClicked() // fire
		{ Fire(); }
	
	public void InputColorChange()
		{ ColorSwitch(); }
	
	// reset state
	public void Reset()
	{
		StopAllCoroutines();
		
		_ringTimer =
			_spinTimer = 0;
		
		ring.radius = _startRingRadius;
		foreach(Transform t in transformsToSpin)
			t.rotation = Quaternion.identity;
		
		glow.size = _preFlashSize;
		// The colour is restored first, then the saved alpha is written over it.
		glow.GetComponent<QuadColorChanger>().UpdateColor();
		Color c = glow.color;
		c.a = _preFlashAlpha;
		glow.color = c;
		
		foreach(SimpleSpring corner in corners)
			corner.Reset();
	}
	
	// crosshair API
	public void Fire()
	{
		_targetRingRadius = ringRadius.fire;
		_ringTimer = spinTime;
		// A negative timer stops any spin, so the lines ease back to identity.
		_spinTimer = -1;
		
		// Coroutines can't run on an inactive object, so only the ring change applies there.
		if (!gameObject.activeSelf || !enabled)
			return;
		
		StartCoroutine(Flash());
		StartCoroutine(Bump());
	}
	
	private IEnumerator Bump()
	{
		for (int i = 0; i < bumpForceFrames; ++i)
		{
			foreach (SimpleSpring corner in corners)
			{
				Vector3 force = Vector3.zero;
				// Pushes diagonally away from the centre: an upper-right corner gets (0.707,
				// 0.707) times cornerForce.fire after normalising.
				if (corner.transform.position.x > this.transform.position.x)
					force += Vector3.right;
				else
					force += Vector3.left;
				
				if (corner.transform.position.y > this.transform.position.y)
					force += Vector3.up;
				else
					force += Vector3.down;
				
				force.Normalize();
				corner.AddForce(force * cornerForce.fire);
			}
			// Waits one frame between pushes.
			yield return true;
		}
	}
	
	public void ColorSwitch()
	{
		_rotateSign = -_rotateSign;
		_spinTimer = spinTime;
	}
	
	public void Miss()
	{
		foreach(SimpleSpring corner in corners)
			corner.AddForce(Random.onUnitSphere * cornerForce.miss);
		
		_targetRingRadius = ringRadius.miss;
		_ringTimer = spinTime;
	}
	
	public void Jam()
	{
		_targetRingRadius = ringRadius.jam;
		_ringTimer = spinTime;
	}
	
	#region flash
	private IEnumerator Flash()
	{
		// bump the glow
		glow.size = flashSize;
		glow.color = flashColor;
		
		// A second Fire during this wait starts another Flash, and each one restores the glow when
		// its own wait ends.
		yield return new WaitForSeconds(flashDuration);
		
		// restore the size
		glow.size = _preFlashSize;
		glow.GetComponent<QuadColorChanger>().UpdateColor();

		// and the alpha
		Color c = glow.color;
		c.a = _preFlashAlpha;
		glow.color = c;
	}
	#endregion
}
