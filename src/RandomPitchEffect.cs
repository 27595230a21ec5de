using UnityEngine;

/// <summary>
/// Plays the sound at a random pitch between minPitch and maxPitch.
/// </summary>
public class RandomPitchEffect : SfxEffect
{
	private float _minPitch;
	private float _maxPitch;

	public RandomPitchEffect(float minPitch, float maxPitch)
	{
		_minPitch = minPitch;
		_maxPitch = maxPitch;
	}

	public override void Apply(AudioSource source)
	{
		source.pitch = Random.Range(_minPitch, _maxPitch);
	}
}
