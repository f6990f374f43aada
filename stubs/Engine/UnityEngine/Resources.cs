// Stands in for the Unity engine: Resources, whose loads return blank placeholder assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Resources
	{
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// A blank prefab named after the path's last part.
		public static Object Load(string path) { return Load(path, typeof(GameObject)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			// Unlike Unity, which gives null for a path with no asset, this stub always answers,
			// reusing one placeholder per path and type.
			string key = path + "|" + systemTypeInstance.FullName;
			if (loaded.TryGetValue(key, out Object found) && found) return found;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object asset;
			if (systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				var prefab = new GameObject(name, true) { placeholder = true };
				asset = systemTypeInstance == typeof(GameObject) ? prefab : prefab.GetComponent(systemTypeInstance);
			}
			else
			{
				asset = (Object)EngineHost.Blank(systemTypeInstance);
				asset.name = name;
			}
			loaded[key] = asset;
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
