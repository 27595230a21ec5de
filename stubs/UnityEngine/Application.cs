// Part of the Unity engine stand-in: UnityEngine.Application (level loads through Engine's scene registry, Quit/OpenURL recorded), RuntimePlatform, ThreadPriority.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsPlayer = 2,
		IPhonePlayer = 8
	}

	public enum ThreadPriority
	{
		Low = 0,
		Normal = 2
	}

	public sealed class Application
	{
		internal static string s_LoadedLevelName = "";

		/// The last level loaded with LoadLevel (additive loads leave it as it is).
		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		public static string dataPath { get { return Engine.dataPath; } }

		public static bool isPlaying { get { return true; } }

		public static bool isEditor { get { return false; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }

		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

		/// At the end of this frame: everything but DontDestroyOnLoad objects goes, then the level is built.
		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(name, false, null);
		}

		/// At the end of this frame the level is built beside the current one; then the operation is done.
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.RequestLoad(levelName, true, operation);
			return operation;
		}

		/// Recorded in Engine.quitRequested; the player exits at the end of the frame, saving PlayerPrefs then.
		public static void Quit()
		{
			Engine.quitRequested = true;
		}

		/// Recorded in Engine.openedUrls.
		public static void OpenURL(string url)
		{
			Engine.openedUrls.Add(url);
		}

		internal static void ResetState()
		{
			s_LoadedLevelName = "";
			backgroundLoadingPriority = ThreadPriority.Normal;
		}
	}
}
