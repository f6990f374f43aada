// Stands in for Unity's player: one run of the game (server, data folder, scene table, frames, touches), for the Program and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
	public sealed class Session : IDisposable
	{
		// The server stand-in this session started, or the one it was given; null when GAME_SERVER named another.
		public readonly GameServer Server;
		// Every scene loaded, in order.
		public readonly List<string> Loads = new List<string>();

		readonly bool ownServer;
		// The settings and DataMgr as the session found them, given back on Dispose.
		readonly string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		readonly string oldServer = Environment.GetEnvironmentVariable("GAME_SERVER");
		readonly Dictionary<string, object> oldDataMgr = new Dictionary<string, object>();

		// Starts the server stand-in on the data folder unless one is given or GAME_SERVER is set; dataDir, if given, becomes GAME_DATA_DIR.
		public Session(string dataDir = null, GameServer server = null)
		{
			foreach (string name in DataMgrState) oldDataMgr[name] = DataMgrField(name).GetValue(null);
			if (dataDir != null) Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			if (server == null && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
			{
				// It keeps its accounts in the data folder, so a relaunch meets the same server.
				server = new GameServer(Application.persistentDataPath);
				server.Start();
				ownServer = true;
				Console.WriteLine("== server " + server.Url);
			}
			Server = server;
			if (server != null) Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
			EngineHost.Reset();
			NewProcess();
			SceneTable.Register();
			EngineHost.SceneLoaded += OnLoaded;
			EngineHost.LoadScene("00_Boot");
			EngineHost.Step();
		}

		public string Scene { get { return Application.loadedLevelName; } }

		public bool Quit { get { return EngineHost.QuitRequested; } }

		public void Step() { EngineHost.Step(); }

		public void Wait(int frames) { EngineHost.Run(frames); }

		// Runs frames until the condition holds (true) or maxFrames passed or the game quit (false).
		public bool RunUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames && !Quit; i++)
			{
				if (condition()) return true;
				EngineHost.Step();
			}
			return condition();
		}

		// The active object with that name, or at the end of that path (a/b/c, or the full path from the root); null if none.
		// NAME#N: the N-th such object (from 1) in the order they were made.
		public GameObject Find(string nameOrPath)
		{
			int hash = nameOrPath.LastIndexOf('#'), n;
			if (hash < 0 || !int.TryParse(nameOrPath.Substring(hash + 1), out n)) { hash = nameOrPath.Length; n = 1; }
			string name = nameOrPath.Substring(0, hash);
			return EngineHost.Objects.Where(go => go.activeInHierarchy && (go.name == name || ("/" + Path(go)).EndsWith("/" + name))).ElementAtOrDefault(n - 1);
		}

		// Waits (at most maxFrames) for the object to be active, then touches it: the press frame and the release frame.
		public bool Tap(string nameOrPath, int maxFrames = 3000)
		{
			GameObject go = null;
			if (!RunUntil(() => (go = Find(nameOrPath)) != null, maxFrames)) return false;
			EngineHost.Tap(go);
			EngineHost.Run(2);
			return true;
		}

		public void Type(string text) { EngineHost.Type(text); }

		// The path and text of every active TextMesh and UILabel.
		public List<string> Texts()
		{
			var list = new List<string>();
			foreach (GameObject go in EngineHost.Objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.GetComponents<Component>())
				{
					string text = (c as TextMesh)?.text ?? (c as UILabel)?.text;
					if (text != null) list.Add(Path(go) + ": " + text.Replace("\n", "\\n"));
				}
			}
			return list;
		}

		// Web views showing a page: loaded, and not hidden by the game since.
		public List<WebViewObject> Pages()
		{
			var list = new List<WebViewObject>();
			foreach (GameObject go in EngineHost.Objects)
				if (go.activeInHierarchy)
					foreach (WebViewObject w in go.GetComponents<WebViewObject>())
						if (w.callback != null && w.url + w.html != "" && !w.hidden) list.Add(w);
			return list;
		}

		// The Android back key on a page: the web view plug-in takes it and tells the page's callback "close"; the game hides the page or not.
		public bool Back()
		{
			List<WebViewObject> pages = Pages();
			if (pages.Count == 0) return false;
			pages[pages.Count - 1].callback("close");
			EngineHost.Run(2);
			return true;
		}

		// The loaded scene, its pages, then its texts.
		public string Look()
		{
			IEnumerable<string> lines = Pages().Select(w => "page " + (w.url ?? w.html)).Concat(Texts());
			return "scene " + Scene + "\n" + string.Join("\n", lines.Select(t => "  " + t));
		}

		public static string Path(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		void OnLoaded(string scene)
		{
			Loads.Add(scene);
			Console.WriteLine("== scene " + scene);
		}

		static readonly string[] DataMgrState = { "sDocumentPath", "sSaveFilePathCurrent", "sSaveFilePathOld", "sSaveCnt",
			"sDataChangeCnt", "sIsLoadError", "sExceptionStr", "sDataMap", "sPoolDiff" };

		static FieldInfo DataMgrField(string name)
		{
			return typeof(DataMgr).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
		}

		// What a new process starts with, for a session after another in the same process: the boot
		// flags, the save (its paths follow GAME_DATA_DIR), the player, and the statics that carry
		// over from one scene to the next.
		static void NewProcess()
		{
			SceneBase.IsBooted = false;
			SceneBase.IsForceBoot = true;
			SceneBase.IsMaintenance = false;
			// DataMgr takes its file paths once, when first used; the rest of it as it starts.
			const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic;
			Func<string, object> get = name => DataMgrField(name).GetValue(null);
			Action<string, object> set = (name, value) => DataMgrField(name).SetValue(null, value);
			Func<string, object> call = name => typeof(DataMgr).GetMethod(name, Static).Invoke(null, null);
			set("sDocumentPath", Zenlavan.GetDocumentPath());
			set("sSaveFilePathCurrent", call("GetCurrentSaveDirectoryPath") + "/" + get("SAVE_FILE"));
			set("sSaveFilePathOld", call("GetOldSaveDirectoryPath") + "/" + get("SAVE_FILE_OLD"));
			set("sSaveCnt", 0L);
			set("sDataChangeCnt", 0L);
			set("sIsLoadError", false);
			set("sExceptionStr", string.Empty);
			set("sDataMap", new Dictionary<string, string>());
			set("sPoolDiff", new HashSet<string>());
			// So does APIConnecter with its calls.
			APIConnecter.DoingCnt = 0;
			// The player: its tables empty, the rest as the game's own reset sets it.
			foreach (FieldInfo f in typeof(Player).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				var table = f.FieldType.IsArray ? (Array)f.GetValue(null) : null;
				if (table != null) f.SetValue(null, Array.CreateInstance(f.FieldType.GetElementType(), Enumerable.Range(0, table.Rank).Select(table.GetLength).ToArray()));
			}
			Player.Init(true);
			// No tutorial touch is waiting, and the gacha is not on the ranking's yellow pools.
			Tutorial.isTouch = false;
			Gacha2.sIsYellowOnly = false;
			// No billing answer is waiting.
			KpHandlerImpl.isProductPurchase = 0;
			// The main menu asks the server for its marks at most every 10 s of game time, which starts at 0 again.
			typeof(MainMenuController).GetField("NewMarkConnectLastTime", Static).SetValue(null, -(float)typeof(MainMenuController).GetField("NEW_MARK_INTERVAL", Static).GetValue(null));
			// The arena room opens on the player's page, with no bonus time rolled.
			typeof(InArena).GetField("NowPage", Static).SetValue(null, -1);
			Arena.BonusStart = false;
			// The ranking's tab (the first) and the card dock's filter and sort start unset (0).
			foreach (var (type, name) in new[] { (typeof(Ranking), "RankType"), (typeof(CardDockController), "SortType"), (typeof(CardDockController), "FilterParts"), (typeof(CardDockController), "FilterElements") })
			{
				FieldInfo f = type.GetField(name, Static);
				f.SetValue(null, Activator.CreateInstance(f.FieldType));
			}
			// AssetBundleManager counts the loads in flight; their frames are gone.
			AssetBundleManager.ClearWaiting();
			((System.Collections.IDictionary)typeof(AssetBundleManager).GetField("loadingDictionary", Static).GetValue(null)).Clear();
		}

		public void Dispose()
		{
			EngineHost.SceneLoaded -= OnLoaded;
			EngineHost.Reset();
			EngineHost.ArrayLength = null;
			foreach (var f in oldDataMgr) DataMgrField(f.Key).SetValue(null, f.Value);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
			Environment.SetEnvironmentVariable("GAME_SERVER", oldServer);
			if (ownServer) Server.Dispose();
		}
	}
}
