// Stands in for the Unity engine: Debug, which writes to the console and raises the registered log callback.
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write(message, LogType.Log, ""); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, "Warning: "); }
		public static void LogError(object message) { Write(message, LogType.Error, "Error: "); }

		internal static void LogException(Exception e)
		{
			if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.WriteLine("Exception: " + e);
			Application.RaiseLog(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
		}

		// Pausing the editor: there is no editor.
		public static void Break() { }

		static void Write(object message, LogType type, string prefix)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(prefix + text);
			Application.RaiseLog(text, null, type);
		}
	}
}
