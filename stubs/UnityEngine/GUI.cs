// Part of the Unity engine stand-in: the immediate-mode UnityEngine.GUI, GUILayout and GUILayoutOption (texts noted in Engine.gui, nothing clicked).
namespace UnityEngine
{
	public class GUI
	{
		public static void Label(Rect position, string text) { Engine.gui.Add(text); }

		/// No one drags it: the value comes back as it went in.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

		public static void BeginHorizontal(params GUILayoutOption[] options) { }

		public static void EndHorizontal() { }

		public static void Label(string text, params GUILayoutOption[] options) { Engine.gui.Add(text); }

		public static void Box(string text, params GUILayoutOption[] options) { Engine.gui.Add(text); }

		/// Shown, never pressed.
		public static bool Button(string text, params GUILayoutOption[] options) { Engine.gui.Add(text); return false; }
	}
}
