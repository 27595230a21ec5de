// Part of the Unity engine stand-in: UnityEngine.QualitySettings (the level and vSync values held).
namespace UnityEngine
{
	public sealed class QualitySettings
	{
		// Levels 0..5: Fastest, Fast, Simple, Good, Beautiful, Fantastic.
		const int LevelCount = 6;
		const int DefaultLevel = 3;
		static int s_Level = DefaultLevel;
		static int s_VSyncCount = 1;

		/// "Good" (3 of 0..5) until set.
		public static int GetQualityLevel() { return s_Level; }

		/// Host-facing as well (scripts only read the level).
		public static void SetQualityLevel(int index) { s_Level = Mathf.Clamp(index, 0, LevelCount - 1); }

		public static int vSyncCount { get { return s_VSyncCount; } set { s_VSyncCount = Mathf.Clamp(value, 0, 2); } }

		internal static void ResetState()
		{
			s_Level = DefaultLevel;
			s_VSyncCount = 1;
		}
	}
}
