// Part of the Unity engine stand-in: UnityEngine.AudioClip and AudioSource (no sound; a source plays for its clip's length).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float m_Length;

		/// Host-facing: a silent clip with the given name and length in seconds.
		public AudioClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }
	}

	/// Plays in real (unscaled) time, |pitch| seconds of clip per second, as sound is not slowed by
	/// Time.timeScale; a looping source plays until stopped. A source stops when its object goes
	/// off; with playOnAwake (the default) its clip starts when the object wakes.
	public sealed class AudioSource : Behaviour, IEngineTick, ICloneHook
	{
		WakeWatch m_Wake;
		AudioClip m_Clip;
		float m_Volume = 1f;
		float m_Pitch = 1f;
		bool m_Loop;
		int m_Priority = 128;
		bool m_PlayOnAwake = true;
		bool m_Playing;
		float m_Time;
		float m_LastRealTime;

		public AudioSource() { m_Wake.Born(); }

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		/// 0 is the most important, 256 the least.
		public int priority { get { return m_Priority; } set { m_Priority = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		public bool isPlaying { get { Wake(); return m_Playing; } }

		/// Starts the clip from its beginning (nothing plays without a clip).
		public void Play()
		{
			m_Wake.Touch();
			if (m_Clip == null) return;
			m_Time = 0f;
			m_Playing = true;
			m_LastRealTime = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			m_Wake.Touch();
			m_Playing = false;
			m_Time = 0f;
		}

		void Wake()
		{
			if (!m_Wake.Check(this, enabled)) return;
			if (m_Wake.wokeBefore) Stop();
			m_Wake.MarkWoken();
			if (m_PlayOnAwake && m_Clip != null) Play();
		}

		void ICloneHook.OnCloned()
		{
			m_Wake.Forget();
		}

		void IEngineTick.EngineTick(float deltaTime)
		{
			Wake();
			float now = Time.realtimeSinceStartup;
			float dt = now - m_LastRealTime;
			m_LastRealTime = now;
			if (!enabled || !m_Playing) return;
			if (m_Clip == null) { Stop(); return; }
			m_Time += dt * Mathf.Abs(m_Pitch);
			float length = m_Clip.length;
			if (m_Time < length) return;
			if (m_Loop && length > 0f) m_Time %= length;
			else { m_Playing = false; m_Time = 0f; }
		}
	}
}
