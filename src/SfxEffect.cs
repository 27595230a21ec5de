using UnityEngine;

/// <summary>
/// A change made to a sound's AudioSource through Sfx.ApplyEffect.
/// </summary>
public abstract class SfxEffect
{
	public abstract void Apply(AudioSource source);
}
