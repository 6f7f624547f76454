// Stands in for Unity's engine: the log, one line on standard output per message.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => StandIn.Engine.Log(Text(message));
		public static void Log(object message, Object context) => Log(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => StandIn.Engine.Log("Warning: " + Text(message));
		public static void LogError(object message) => StandIn.Engine.Log("Error: " + Text(message));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

		public static void LogException(Exception exception)
		{
			string at = exception.StackTrace?.Split('\n')[0].Trim();
			StandIn.Engine.Log("Exception: " + exception.GetType().Name + ": " + exception.Message + (string.IsNullOrEmpty(at) ? "" : " " + at));
		}

		// Pauses the editor in Unity; a player carries on.
		public static void Break() { }

		static string Text(object message) => message?.ToString() ?? "Null";
	}
}
