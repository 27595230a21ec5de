/*
 * Animates a score readout: SetTargetValue or AddToTargetValue start a count-up that Update
 * interpolates over timeToCountUp seconds, FadeIn and FadeOut blend the colour of all three texts
 * over that same time, and Update lays the title and number side by side every frame, in the
 * editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BonusMGCounter : MonoBehaviour {
	public float timeToCountUp;
	public TextMesh title;
	public TextMesh tagalong;
	public TextMesh numberText;
	public float spacing;
	public float offset;
	
	private ulong _displayValue;
	private ulong _targetValue;
	private ulong _lastTargetValue;
	private float _timeCounting;
	private float _timeFading;
	private Color _srcColor;
	private Color _targetColor;
	private Color whiteClear = new Color(1f, 1f, 1f, 0f);
	
	void Update() {
		if (_displayValue != _targetValue) {
			_timeCounting += Time.deltaTime;
			// Lerp clamps its fraction at 1, so the count lands exactly on the target; e.g. going
			// from 100 to 300 over 2 seconds shows 200 after one second.
			_displayValue = (ulong)Mathf.Lerp(_lastTargetValue, _targetValue, _timeCounting / timeToCountUp);
			numberText.text = string.Format("{0:n0}", _displayValue);
		}
		if (_timeFading < timeToCountUp) {
			_timeFading += Time.deltaTime;
			Color c = Color.Lerp(_srcColor, _targetColor, _timeFading / timeToCountUp);
			title.color = c;
			tagalong.color = c;
			numberText.color = c;
		}
		// Title x is minus the number's half-width and number x is the title's half-width, each
		// pushed out by spacing/2 and shifted by offset; half-widths 2 and 3 with spacing 1 give
		// -2.5 and 3.5.
		float titleXPos = -numberText.renderer.bounds.extents.x-spacing/2+offset;
		float numXPos = title.renderer.bounds.extents.x+spacing/2+offset;
		
		Vector3 pos = numberText.transform.localPosition;
		pos.x = numXPos;
		numberText.transform.localPosition = pos;
		
		pos = title.transform.localPosition;
		pos.x = titleXPos;
		title.transform.localPosition = pos;
		tagalong.transform.localPosition = new Vector3(pos.x, tagalong.transform.localPosition.y, 0f);
	}
	
	public void SetTargetValue(ulong target) {
		_targetValue = target;
		_timeCounting = 0f;
		// Counting restarts from zero rather than from the value now shown.
		_lastTargetValue = 0;
		
		if (_targetValue < _displayValue) {
			numberText.text = string.Format("{0:n0}", target);
		}
	}
	
	public void AddToTargetValue(ulong additional) {
		_lastTargetValue = _targetValue;
		_targetValue += additional;
		_timeCounting = 0f;
	}
	
	public void FadeIn() {
		title.color = whiteClear;
		tagalong.color = whiteClear;
		numberText.color = whiteClear;
		_srcColor = whiteClear;
		_targetColor = Color.white;
		_timeFading = 0f;
	}
	
	public void FadeOut() {
		title.color = Color.white;
		tagalong.color = Color.white;
		numberText.color = Color.white;
		_srcColor = Color.white;
		_targetColor = whiteClear;
		_timeFading = 0f;
	}
}
