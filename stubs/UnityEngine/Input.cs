// Part of the Unity engine stand-in: UnityEngine.Input (keys, buttons, axes, mouse and typed text as the host sets them through Engine), KeyCode, Touch, TouchPhase.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public sealed class Input
	{
		/// Held state plus the edges of the frame: what the host pressed or released between two frames
		/// is "down" / "up" during the next one; a one-frame press is released after it.
		sealed class Switches<T>
		{
			public HashSet<T> held = new HashSet<T>();
			public HashSet<T> down = new HashSet<T>();
			public HashSet<T> up = new HashSet<T>();
			HashSet<T> pendingDown = new HashSet<T>();
			HashSet<T> pendingUp = new HashSet<T>();
			HashSet<T> releaseAfterFrame = new HashSet<T>();

			public void Set(T item, bool pressed, bool oneFrame)
			{
				if (pressed)
				{
					if (held.Add(item)) pendingDown.Add(item);
					if (oneFrame) releaseAfterFrame.Add(item);
				}
				else
				{
					if (held.Remove(item)) pendingUp.Add(item);
					releaseAfterFrame.Remove(item);
				}
			}

			public void BeginFrame()
			{
				down = pendingDown;
				up = pendingUp;
				pendingDown = new HashSet<T>();
				pendingUp = new HashSet<T>();
			}

			public void EndFrame()
			{
				down.Clear();
				up.Clear();
				foreach (T item in releaseAfterFrame)
				{
					if (held.Remove(item)) pendingUp.Add(item);
				}
				releaseAfterFrame.Clear();
			}
		}

		static Switches<KeyCode> s_Keys = new Switches<KeyCode>();		// mouse buttons are Mouse0.. here
		static Switches<string> s_Buttons = new Switches<string>();
		internal static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		internal static Vector3 s_MousePosition;
		internal static string s_PendingString;
		static string s_String = "";

		public static bool GetKeyDown(KeyCode key) { return s_Keys.down.Contains(key); }

		/// Keys by Unity's names: "a".."z", "0".."9", "escape", "return", "tab", "space", "up", ...
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

		/// <summary>
		/// A button name the host never set gives false here, where Unity throws an
		/// ArgumentException for a button not set up in the Input Manager.
		/// </summary>
		public static bool GetButton(string buttonName) { return s_Buttons.held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return s_Buttons.down.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return s_Buttons.up.Contains(buttonName); }

		/// The value the host set for the axis, else 0.
		public static float GetAxis(string axisName)
		{
			float value;
			// An unknown axis gives 0 here, where Unity throws an ArgumentException for an axis
			// not set up in the Input Manager.
			return s_Axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetMouseButton(int button) { return s_Keys.held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return s_Keys.down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return s_Keys.up.Contains(KeyCode.Mouse0 + button); }

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		/// The text typed during this frame.
		public static string inputString { get { return s_String; } }

		public static bool anyKey { get { return s_Keys.held.Count > 0 || s_Buttons.held.Count > 0; } }
		public static bool anyKeyDown { get { return s_Keys.down.Count > 0 || s_Buttons.down.Count > 0; } }

		/// No touch screen.
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }

		static KeyCode KeyFromName(string name)
		{
			if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return KeyCode.A + (name[0] - 'a');
			if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
			switch (name)
			{
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
				case "return": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "space": return KeyCode.Space;
				case "delete": return KeyCode.Delete;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "right": return KeyCode.RightArrow;
				case "left": return KeyCode.LeftArrow;
			}
			// Other names Unity accepts, such as "f1", "left shift" or "mouse 0", also reach this
			// throw in this stub.
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		internal static void SetKey(KeyCode key, bool pressed, bool oneFrame) { s_Keys.Set(key, pressed, oneFrame); }
		internal static void SetButton(string name, bool pressed, bool oneFrame) { s_Buttons.Set(name, pressed, oneFrame); }

		internal static void BeginFrame()
		{
			s_Keys.BeginFrame();
			s_Buttons.BeginFrame();
			s_String = s_PendingString ?? "";
			s_PendingString = null;
		}

		internal static void EndFrame()
		{
			s_Keys.EndFrame();
			s_Buttons.EndFrame();
			s_String = "";
		}

		internal static void ResetState()
		{
			s_Keys = new Switches<KeyCode>();
			s_Buttons = new Switches<string>();
			s_Axes = new Dictionary<string, float>();
			s_MousePosition = Vector3.zero;
			s_PendingString = null;
			s_String = "";
		}
	}
}
