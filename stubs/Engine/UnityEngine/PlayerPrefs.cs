// Stands in for the Unity engine: PlayerPrefs, kept in a file in the data folder (Application.persistentDataPath).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Each change writes the whole file at once, unlike Unity, which keeps changes in memory until
	/// Save or quit.
	/// </summary>
	public sealed class PlayerPrefs
	{
		const string FileName = "playerprefs.json";

		static string loadedDir;
		static Dictionary<string, string> prefs = new Dictionary<string, string>();

		// Re-reads the file whenever the data folder changed.
		static Dictionary<string, string> Prefs
		{
			get
			{
				string dir = Application.persistentDataPath;
				if (dir != loadedDir)
				{
					loadedDir = dir;
					string path = Path.Combine(dir, FileName);
					prefs = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
						: new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		public static string GetString(string key)
		{
			string value;
			return Prefs.TryGetValue(key, out value) ? value : "";
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			Prefs.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		public static void Save()
		{
			var p = Prefs;
			Directory.CreateDirectory(loadedDir);
			File.WriteAllText(Path.Combine(loadedDir, FileName), JsonSerializer.Serialize(p));
		}
	}
}
