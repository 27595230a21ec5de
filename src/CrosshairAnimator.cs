/*
 * Animates a crosshair directly from input in Update, ignoring input while attract mode is on. A
 * click starts a glow flash and stops any spin. A colour change flips the spin direction and spins
 * the outer corners, inner cross and centre cross together for spinTime seconds; afterwards they
 * ease back to identity rotation. A flash ends numFlashFrames frames after it was last started,
 * and the glow size saved at its start is then restored.
 */
using UnityEngine;

public class CrosshairAnimator : MonoBehaviour
{
	// shots ring
	public float expandTime = 0.5f;
	public Transform outerCorners;
	public Vector2 outerCornersMin;
	public Vector2 outerCornersMax;
	public Transform innerCross;
	public Vector2 innerCrossMin;
	public Vector2 innerCrossMax;
	public Transform centerCross;	
	public float fasterLerpSpeed;
	public float slowerLerpSpeed;
	private bool _clicked = false;
	private float _timer = 0f;
	private Transform _outerCorners;
	private Transform _innerCross;
	private Transform _centerCross;

	// line rotation
	public float rotationSpeed;
	public Vector3 rotateDirectionMin;
	public Vector3 rotateDirectionMax;
	private Vector3 _rotateDirection;
	public float fasterRotateLerpSpeed;
	public float slowerRotateLerpSpeed;
	private float _rotateLerpSpeed;
	private Quaternion _rotationTarget;
	private float _spinTimer;
	
	public Quad glow;
	private bool _isFlashing = false;
	private Vector2 _preFlashSize;
	public Vector2 flashSize;
	public Color flashColor;
	public int numFlashFrames;
	private int _currentFlashFrame;
	private bool _canStorePreFlash = true;
	
	public float spinTime;
	private bool _isSpinTime = false;
	
	private bool _shouldRotate;
	
	private bool _attractMode;
	private float _timeToFire;
	
	public void Start()
	{
		_outerCorners = outerCorners.transform;
		_innerCross = innerCross.transform;
		_centerCross = centerCross.transform;
	}
	
	private void Update()
	{
		// time to fire tracking
		_timeToFire -= Time.deltaTime / Time.timeScale;
		
		// clicking behaviors
		if (Input.GetButtonDown("Fire") && !_attractMode)
			InputMouseClicked();
		
		// if we are clicked, expand and check to restore
		if (_clicked)
		{
			// Called every frame while _clicked is set, so the frame countdown keeps restarting
			// until expandTime passes.
			StartFlash();
			if (_timer > expandTime)
			{
				_clicked = false;
			}
			
			_timer += Time.deltaTime;
		}
		
		// clicking behaviors
		if (Input.GetButtonDown("Color Change") && !_attractMode)
			InputColorChange();
		
		
		// Ends the spin after spinTime seconds.
		if (_spinTimer > spinTime)
			StopSpinTime();
		
		// check if we need to spin, spin it
		if (_isSpinTime)
		{
			_rotateDirection = Vector3.Lerp(_rotateDirection, rotateDirectionMax, _rotateLerpSpeed);
			_spinTimer += Time.deltaTime;
			Vector3 rot = _rotateDirection * Time.deltaTime * rotationSpeed;
			_outerCorners.Rotate(rot);
			_innerCross.Rotate(rot);
			_centerCross.Rotate(rot);
		}
		else // lerp it back to zero rotation
		{
			_rotateDirection = Vector3.Lerp(_rotateDirection, rotateDirectionMin, _rotateLerpSpeed);
			// All three parts take the outer corners' eased rotation, which keeps them aligned.
			Quaternion newRot = Quaternion.Lerp(_outerCorners.rotation, 
				_rotationTarget, _rotateLerpSpeed);
			_centerCross.rotation = _innerCross.rotation = _outerCorners.rotation = newRot;
		}
		
		if (_isFlashing)
		{
			// With numFlashFrames set to 3, the flash stops on the fourth frame after the last
			// StartFlash.
			if (_currentFlashFrame == 0)
				StopFlash();
			_currentFlashFrame--;
		}
	}
	
	// mouse input
	void InputMouseClicked()
	{
		_clicked = true;
		_timer = 0f;
		StopSpinTime();
	}
	
	void MissInput()
	{
		_clicked = true;
		_timer = 0f;
		StopSpinTime();
	}
	
	public void InputColorChange()
	{
		// switch directions based on controls
		rotateDirectionMax *= -1;
		rotateDirectionMin *= -1;
		_rotateDirection = rotateDirectionMin;
		
		_isSpinTime = true;
		_spinTimer = 0f;
		_rotateLerpSpeed = fasterRotateLerpSpeed;
	}
	
	private void StartFlash()
	{
		_isFlashing = true;
		
		// Saves the size only on the first call of a flash, so repeated calls don't store the
		// flash size as the original.
		if (_canStorePreFlash)
			_preFlashSize = glow.size;
		
		_canStorePreFlash = false;
		
		glow.size = flashSize;
		glow.color = flashColor;
		
		_currentFlashFrame = numFlashFrames;
	}
	
	private void StopFlash()
	{
		_isFlashing = false;
		glow.size = _preFlashSize;
		// The size is restored here, and the colour comes back through QuadColorChanger.
		glow.GetComponent<QuadColorChanger>().UpdateColor();
		
		_canStorePreFlash = true;
	}
	
	private void StopSpinTime()
	{
		_isSpinTime = false;
		_rotateLerpSpeed = slowerRotateLerpSpeed;
		
		_rotationTarget = Quaternion.identity;
		
		_spinTimer = 0f;
	}
	
	public void SetAttractMode(bool attract)
	{
		_attractMode = attract;
	}
	
	/// <summary>
	/// Sets the attract flag, which blocks click and colour-change input.
	/// </summary>
	public void ActivateAutoPilot()
	{
		_attractMode = true;
	}
	
	public void DeactivateAutoPilot()
	{
		_attractMode = false;
	}
}
