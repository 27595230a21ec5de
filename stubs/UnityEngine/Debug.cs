// Part of the Unity engine stand-in: UnityEngine.Debug, writing to Engine.log (and Engine.logWriter); drawing does nothing.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { Engine.WriteLog(Text(message)); }

		public static void LogWarning(object message) { Engine.WriteLog("Warning: " + Text(message)); }

		public static void LogError(object message) { Engine.WriteLog("Error: " + Text(message)); }

		/// Logged and recorded in Engine.errors (the engine reports script exceptions this way).
		public static void LogException(Exception exception)
		{
			Engine.errors.Add(exception.ToString());
			Engine.WriteLog("Exception: " + exception);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
