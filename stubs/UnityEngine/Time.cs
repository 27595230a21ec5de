// Part of the Unity engine stand-in: UnityEngine.Time, the frame clock advanced by Engine.Step.
namespace UnityEngine
{
	public class Time
	{
		internal static float s_DeltaTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_Time;
		internal static float s_RealTime;
		internal static float s_LevelLoadTime;
		internal static float s_SmoothDeltaTime;
		internal static float s_TimeScale = 1f;
		internal static float s_FixedDeltaTime = 0.02f;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;

		/// Scaled seconds of this frame; inside FixedUpdate the fixed step, as in Unity.
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }

		/// Scaled seconds since the start.
		public static float time { get { return s_Time; } }

		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }

		public static float smoothDeltaTime { get { return s_SmoothDeltaTime; } }

		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }

		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } }

		/// Real seconds of this frame (sound plays in real time).
		internal static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

		public static float realtimeSinceStartup { get { return s_RealTime; } }

		/// Frames run since the start (Engine.Step counts them).
		public static int frameCount { get { return s_FrameCount; } }

		internal static void BeginFrame(float seconds)
		{
			s_FrameCount++;
			s_RealTime += seconds;
			s_UnscaledDeltaTime = seconds;
			s_DeltaTime = seconds * s_TimeScale;
			s_Time += s_DeltaTime;
			s_SmoothDeltaTime = s_FrameCount == 1 ? s_DeltaTime : s_SmoothDeltaTime + (s_DeltaTime - s_SmoothDeltaTime) * 0.2f;
		}

		internal static void ResetState()
		{
			s_DeltaTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_Time = 0f;
			s_RealTime = 0f;
			s_LevelLoadTime = 0f;
			s_SmoothDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
			s_InFixedStep = false;
		}
	}
}
