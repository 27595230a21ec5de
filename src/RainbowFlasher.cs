/*
 * While flashing is on, cycles the color of a GeometricPrimitive or TextMesh on the same object
 * through the invincibility color list, blending smoothly between neighbouring entries. When
 * stopped, it restores the color captured at Awake.
 */
using UnityEngine;

public class RainbowFlasher : MonoBehaviour {
	
	public float colorChangeSpeed = 25;
	public bool flashOnAwake;
	public bool shouldRespectAlpha;
	
	private Color[] _rainbowColors { get { return Settings<GlobalReferenceSettings>.Instance.game.powerups.invincibilityColors; } }
	
	private bool _isFlashing;
	
	private float _currentColorId;
	private Color _startColor;
	
	private ComponentType _type;
	private GeometricPrimitive _gp;
	private TextMesh _textMesh;
	
	private void Awake() {
		DetectType();
		_startColor = GetCurrentColor();
		_isFlashing = flashOnAwake;
	}
	
	private void Update() {
		if (!_isFlashing) { return; }
		// The id advances by speed × time: at 25, a 0.1 s frame adds 2.5.
		_currentColorId += colorChangeSpeed * Time.deltaTime;
		// With 4 colors and an id of 7.25, low is 3, high wraps to 0, and the blend amount is
		// 0.25.
		int currentColorLowIndex = (int)_currentColorId % _rainbowColors.Length;
		int currentColorHighIndex = (currentColorLowIndex + 1) % _rainbowColors.Length;
		float lerpAmount = _currentColorId - Mathf.Floor(_currentColorId);
		Color currentColor = _rainbowColors[currentColorLowIndex],
			  nextColor = _rainbowColors[currentColorHighIndex],
			  finalColor = Color.Lerp(currentColor, nextColor, lerpAmount);
		// Keeps the starting alpha unless shouldRespectAlpha is set.
		if (!shouldRespectAlpha) { finalColor.a = _startColor.a; }
		SetColor(finalColor);
	}
	
	public void StartFlashing() {
		_isFlashing = true;
	}
	
	public void StopFlashing() {
		_isFlashing = false;
		SetColor(_startColor);
	}
	
	public void RandomizeSpeed() {
		colorChangeSpeed = Random.Range(25f, 50f);
	}
	
	private void DetectType() {
		_gp = GetComponent<GeometricPrimitive>();
		_textMesh = GetComponent<TextMesh>();
		// A GeometricPrimitive is used in preference to a TextMesh when both are present.
		if (_gp != null) {
			_type = ComponentType.Shape;
		} else if (_textMesh != null) {
			_type = ComponentType.Text;
		} else {
			Debug.Log("No acceptable component found.");
		}
	}
	
	private void SetColor(Color color) {
		switch (_type) {
			case ComponentType.Shape:
				_gp.color = color;
				break;
			case ComponentType.Text:
				_textMesh.color = color;
				break;
		}
	}
	
	private Color GetCurrentColor() {
		switch (_type) {
			case ComponentType.Shape:
				return _gp.color;
			case ComponentType.Text:
				return _textMesh.color;
			default:
				Debug.Log("No color detected.");
				return Color.clear;
		}
	}
}
