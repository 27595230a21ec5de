// Part of the Unity engine stand-in: UnityEngine.Screen (size set by the host through Engine.SetScreenSize; cursor flags held).
namespace UnityEngine
{
	public sealed class Screen
	{
		internal static int s_Width = 1280;
		internal static int s_Height = 720;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }

		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; } = true;

		internal static void ResetState()
		{
			s_Width = 1280;
			s_Height = 720;
			lockCursor = false;
			showCursor = true;
		}
	}
}
