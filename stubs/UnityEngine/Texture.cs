// Part of the Unity engine stand-in: UnityEngine.Texture, Texture2D and MovieTexture (sizes held, no pixels).
namespace UnityEngine
{
	public class Texture : Object
	{
		int m_Width;
		int m_Height;

		internal Texture(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : base(width, height) { }

		/// There is no screen to read: the texture keeps what it had.
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }
	}

	/// A movie placeholder: once played it runs for its duration in real time, then stops.
	public sealed class MovieTexture : Texture
	{
		float m_Duration;
		AudioClip m_AudioClip;
		bool m_Playing;
		float m_StartTime;

		/// Host-facing: a movie of the given size and length in seconds, with its sound track (may be null).
		public MovieTexture(int width, int height, float duration, AudioClip audioClip) : base(width, height)
		{
			m_Duration = duration;
			m_AudioClip = audioClip;
		}

		public AudioClip audioClip { get { return m_AudioClip; } }

		public bool isPlaying { get { return m_Playing && Time.realtimeSinceStartup - m_StartTime < m_Duration; } }

		/// Starts from the beginning unless it is playing.
		public void Play()
		{
			if (isPlaying) return;
			m_Playing = true;
			m_StartTime = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}
}
