using UnityEngine;

/// <summary>
/// One sound: the AudioSource on its own GameObject. The setters return the Sfx so calls chain.
/// Sounds started by SfxSettings.PlaySound* destroy their object once they stop playing; sounds
/// made by CreateSound belong to the caller.
/// </summary>
public class Sfx : MonoBehaviour
{
	[HideInInspector]
	public bool destroyWhenDone;

	private float _basePitch = 1f;
	private bool _respectTimeScale;

	public bool loop
	{
		get { return audio.loop; }
		set { audio.loop = value; }
	}

	public void PlaySound()
	{
		audio.Play();
	}

	/// <summary>
	/// AudioSource priority: 0 is the most important, 256 the least.
	/// </summary>
	public Sfx Priority(int priority)
	{
		audio.priority = priority;
		return this;
	}

	public Sfx ApplyEffect(SfxEffect effect)
	{
		effect.Apply(audio);
		_basePitch = audio.pitch;
		UpdatePitch();
		return this;
	}

	/// <summary>
	/// From now on the pitch follows Time.timeScale, so the sound slows down with the game.
	/// </summary>
	public Sfx RespectTimeScale()
	{
		_respectTimeScale = true;
		UpdatePitch();
		return this;
	}

	void Update()
	{
		UpdatePitch();
		if (destroyWhenDone && !audio.isPlaying)
		{
			Destroy(gameObject);
		}
	}

	private void UpdatePitch()
	{
		if (_respectTimeScale)
		{
			audio.pitch = _basePitch * Time.timeScale;
		}
	}
}
