using UnityEngine;

/// <summary>
/// The music player, kept across scene loads. Plays one of tracks in a loop with the ambience clip
/// under it, whose loudness follows the combo. The pitch drops in slow motion (and a flashbang),
/// rises while invincible and can be made to follow Time.timeScale. Volume is the profile's
/// musicVolume. Fades and timers run on real time.
/// </summary>
public class MusicSettings : Settings<MusicSettings>
{
	public AudioClip[] tracks;
	public AudioClip ambience;
	public float slowMoPitch = 0.5f;
	public float invinciblePitch = 1.1f;

	private AudioSource _music;
	private AudioSource _ambience;
	private float _volume = 1f;
	private float _ambienceLevel;
	private float _slowMo;
	private bool _isInvincible;

	private bool _respectTimeScale;
	private float _respectStart;
	private float _respectSeconds;

	private bool _stopping;
	private float _stopStart;
	private float _stopSeconds;
	private float _fade = 1f;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		_music = gameObject.AddComponent<AudioSource>();
		_ambience = gameObject.AddComponent<AudioSource>();
	}

	void Start()
	{
		_volume = ProfileManager.GetCurrentProfile().musicVolume;
		Apply();
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		if (_stopping && now >= _stopStart)
		{
			_fade = _stopSeconds > 0f ? 1f - (now - _stopStart) / _stopSeconds : 0f;
			if (_fade <= 0f)
			{
				_fade = 0f;
				_stopping = false;
				_music.Stop();
				_ambience.Stop();
			}
		}
		Apply();
	}

	/// <summary>
	/// Plays the profile's start track unless music is playing; a running stop is called off.
	/// </summary>
	public void StartMusic()
	{
		if (!_music.isPlaying)
		{
			PlaySong(ProfileManager.GetCurrentProfile().GetStartTrack());
			return;
		}
		_stopping = false;
		_fade = 1f;
		Apply();
	}

	/// <summary>
	/// Plays tracks[track] (from 0) from its start, looped, at full volume.
	/// </summary>
	public void PlaySong(int track)
	{
		_stopping = false;
		_fade = 1f;
		_music.clip = tracks[track];
		_music.loop = true;
		_music.Play();
		_ambience.clip = ambience;
		_ambience.loop = true;
		_ambience.Play();
		Apply();
	}

	/// <summary>
	/// After delay seconds, fades the music to silence over seconds, then stops it.
	/// </summary>
	public void StopMusic(float delay, float seconds)
	{
		_stopping = true;
		_stopStart = Time.realtimeSinceStartup + delay;
		_stopSeconds = seconds;
	}

	public float volume
	{
		set
		{
			_volume = value;
			Apply();
		}
	}

	/// <summary>
	/// Loudness of the ambience layer, 0 to 1 (larger values count as 1).
	/// </summary>
	public void SetAmbienceLevel(float level)
	{
		_ambienceLevel = Mathf.Clamp01(level);
		Apply();
	}

	/// <summary>
	/// Drops the music fully into slow motion; the flashbang then eases it out with
	/// LerpToSlowMoOff and ResetSlowMo.
	/// </summary>
	public void Flashbang()
	{
		_slowMo = 1f;
		Apply();
	}

	/// <summary>
	/// t is how far the music is into slow motion: 0 normal, 1 fully slowed (clamped).
	/// </summary>
	public void LerpToSlowMoOn(float t)
	{
		_slowMo = Mathf.Clamp01(t);
		Apply();
	}

	/// <summary>
	/// t is how much slow motion is left, falling to 0 as it ends (clamped).
	/// </summary>
	public void LerpToSlowMoOff(float t)
	{
		_slowMo = Mathf.Clamp01(t);
		Apply();
	}

	public void ResetSlowMo()
	{
		_slowMo = 0f;
		Apply();
	}

	public void MakeInvincible()
	{
		_isInvincible = true;
		Apply();
	}

	public void MakeVincible()
	{
		_isInvincible = false;
		Apply();
	}

	/// <summary>
	/// Makes the pitch follow Time.timeScale, eased in over seconds.
	/// </summary>
	public void RespectTimeScale(float seconds)
	{
		_respectTimeScale = true;
		_respectStart = Time.realtimeSinceStartup;
		_respectSeconds = seconds;
		Apply();
	}

	public void DisrespectTimeScale()
	{
		_respectTimeScale = false;
		Apply();
	}

	private void Apply()
	{
		float timeScaleWeight = 0f;
		if (_respectTimeScale)
		{
			timeScaleWeight = _respectSeconds > 0f ? Mathf.Clamp01((Time.realtimeSinceStartup - _respectStart) / _respectSeconds) : 1f;
		}

		float pitch = Mathf.Lerp(1f, slowMoPitch, _slowMo) * (_isInvincible ? invinciblePitch : 1f) * Mathf.Lerp(1f, Time.timeScale, timeScaleWeight);
		_music.pitch = pitch;
		_ambience.pitch = pitch;
		_music.volume = _volume * _fade;
		_ambience.volume = _volume * _fade * _ambienceLevel;
	}
}
