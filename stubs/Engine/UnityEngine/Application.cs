// Stands in for the Unity engine: Application (scene loads, data folders, quit, log callback).
using System;
using System.IO;

namespace UnityEngine
{
	public class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logHandler;
		static bool inLogHandler;

		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = 30;
		/// <summary>
		/// Fixed false here; Unity gives true when run inside the Editor.
		/// </summary>
		public static bool isEditor { get { return false; } }

		/// <summary>
		/// Fixed here; Unity reports the real network state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".card-rpg");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void LoadLevel(string name) { EngineHost.LoadScene(name); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			var op = new AsyncOperation();
			EngineHost.LoadScene(levelName, op);
			return op;
		}

		public static void Quit() { EngineHost.quitAsked = true; }

		/// <summary>
		/// Only prints the address; Unity opens it in a browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void RegisterLogCallback(LogCallback handler) { logHandler = handler; }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (logHandler == null || inLogHandler) return;
			inLogHandler = true;
			try { logHandler(condition, stackTrace ?? Environment.StackTrace, type); }
			catch (Exception e) { Console.WriteLine("Exception in log callback: " + e); }
			finally { inLogHandler = false; }
		}
	}
}
