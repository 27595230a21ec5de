using UnityEngine;

/// <summary>
/// Scales the pitch by how far value is toward maxValue: minPitch at 0, normal pitch at maxValue.
/// For example (0, 1, 0.5) plays the sound an octave down.
/// </summary>
public class ScaledPitchEffect : SfxEffect
{
	private float _value;
	private float _maxValue;
	private float _minPitch;

	public ScaledPitchEffect(float value, float maxValue, float minPitch)
	{
		_value = value;
		_maxValue = maxValue;
		_minPitch = minPitch;
	}

	public override void Apply(AudioSource source)
	{
		source.pitch = Mathf.Lerp(_minPitch, 1f, _value / _maxValue);
	}
}
