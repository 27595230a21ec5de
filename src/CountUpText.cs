using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a number on its TextMesh and counts it up from the number on show to a target value over
/// duration seconds.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class CountUpText : MonoBehaviour {
	public float duration = 1.0f;
	public string format = "{0:n0}";

	private ulong _targetValue;
	private ulong _currentValue;
	private TextMesh _textMesh;

	public void SetTargetValue(ulong target) {
		_targetValue = target;
	}

	/// <summary>
	/// Shows value at once; a later count starts from it.
	/// </summary>
	public void SetText(ulong value) {
		_currentValue = value;
		if (_textMesh == null)
			_textMesh = GetComponent<TextMesh>();
		_textMesh.text = string.Format(format, value);
	}

	/// <summary>
	/// Starts counting on its own; a count already running is replaced.
	/// </summary>
	public void Play() {
		StopCoroutine("CountUp");
		StartCoroutine("CountUp");
	}

	/// <summary>
	/// Counts to the target and ends showing exactly the target.
	/// </summary>
	public IEnumerator CountUp() {
		ulong startValue = _currentValue;
		float timer = 0.0f;

		while (timer < duration) {
			double difference = (double)_targetValue - (double)startValue;
			SetText((ulong)(startValue + difference * (timer / duration)));
			timer += Time.deltaTime;
			yield return null;
		}

		SetText(_targetValue);
	}

	/// <summary>
	/// Stops a running count and shows the target.
	/// </summary>
	public void SnapToFinal() {
		StopCoroutine("CountUp");
		SetText(_targetValue);
	}
}
