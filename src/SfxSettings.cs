using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays sound effects by name. The names are the names of the clips in sounds. Every call hands
/// back an Sfx, a silent one when the name is unknown or a limited sound was held back. Volume is
/// the current profile's sfxVolume.
/// </summary>
public class SfxSettings : Settings<SfxSettings>
{
	public AudioClip[] sounds;
	/// <summary>
	/// Seconds of real time in which a limited sound is not started again.
	/// </summary>
	public float limitTime = 0.05f;

	private Dictionary<string, AudioClip> _clips;
	private Dictionary<string, float> _lastStarted = new Dictionary<string, float>();

	public Sfx PlaySound(string name)
	{
		return PlaySound(name, Vector3.zero);
	}

	/// <summary>
	/// Starts the sound at position; its object goes when the sound ends.
	/// </summary>
	public Sfx PlaySound(string name, Vector3 position)
	{
		Sfx sfx = CreateSound(name);
		sfx.transform.position = position;
		sfx.destroyWhenDone = true;
		sfx.PlaySound();
		return sfx;
	}

	/// <summary>
	/// With limit set, a sound started less than limitTime ago is not started again: a silent Sfx
	/// comes back instead, so a burst of hits makes one sound.
	/// </summary>
	public Sfx PlaySoundLimited(string name, Vector3 position, bool limit)
	{
		float now = Time.realtimeSinceStartup;
		float last;
		if (limit && _lastStarted.TryGetValue(name, out last) && now - last < limitTime)
		{
			Sfx silent = CreateSound(name);
			silent.destroyWhenDone = true;
			return silent;
		}

		_lastStarted[name] = now;
		return PlaySound(name, position);
	}

	/// <summary>
	/// Makes the sound without starting it. The caller plays it and destroys its object.
	/// </summary>
	public Sfx CreateSound(string name)
	{
		if (_clips == null)
		{
			_clips = new Dictionary<string, AudioClip>();
			foreach (AudioClip clip in sounds)
			{
				_clips[clip.name] = clip;
			}
		}

		AudioClip sound;
		if (!_clips.TryGetValue(name, out sound))
		{
			Debug.LogWarning("No sound named " + name);
		}

		GameObject go = new GameObject("Sfx " + name);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = sound;
		source.volume = ProfileManager.GetCurrentProfile().sfxVolume;
		return go.AddComponent<Sfx>();
	}
}
