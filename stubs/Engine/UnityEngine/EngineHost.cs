// Stands in for the Unity engine: the player loop (frames, life cycle, destroys, scene loads) that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static string pendingScene;
		static AsyncOperation pendingOp;
		internal static bool quitAsked;

		public static bool QuitRequested { get; private set; }
		public static event Action<string> SceneLoaded;

		public static IEnumerable<GameObject> Objects { get { return objects.FindAll(go => !go.destroyed); } }

		public static IEnumerable<GameObject> Roots
		{
			get { return objects.FindAll(go => !go.destroyed && go.transform.parent == null); }
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		// ---- scenes ----

		public static void RegisterScene(string name, Action build)
		{
			if (!builders.ContainsKey(name)) sceneOrder.Add(name);
			builders[name] = build;
		}

		public static void LoadScene(string name) { LoadScene(name, null); }

		internal static void LoadScene(string name, AsyncOperation op)
		{
			if (name == null || !builders.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingScene = name;
			pendingOp = op;
		}

		static void FinishSceneLoad()
		{
			string name = pendingScene;
			AsyncOperation op = pendingOp;
			pendingScene = null;
			pendingOp = null;
			foreach (GameObject root in Roots)
				if (!root.dontDestroyOnLoad) DestroyNow(root);
			objects.RemoveAll(go => go.destroyed);
			Application.loadedLevelName = name;
			try { builders[name](); }
			catch (Exception e) { Debug.LogException(e); }
			if (op != null) op.isDone = true;
			int level = sceneOrder.IndexOf(name);
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb.awoken) Send(mb, "OnLevelWasLoaded", level);
			ProcessDestroys();
			SceneLoaded?.Invoke(name);
		}

		// ---- frames ----

		public static void Step()
		{
			Time.Advance();
			Input.NextFrame();
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (Runs(mb) && !mb.started)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			// FixedUpdate runs exactly once a frame here, before Update. Unity runs it as many
			// times as the fixed timestep fits into the frame's time, which may be none at all.
			foreach (string message in new[] { "FixedUpdate", "Update" })
				foreach (MonoBehaviour mb in LiveBehaviours())
					if (Runs(mb) && mb.started) Send(mb, message);
			Coroutine.StepAll();
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (Runs(mb) && mb.started) Send(mb, "LateUpdate");
			ProcessDestroys();
			if (pendingScene != null) FinishSceneLoad();
			if (quitAsked)
			{
				quitAsked = false;
				QuitRequested = true;
				foreach (MonoBehaviour mb in LiveBehaviours())
					if (mb.awoken) Send(mb, "OnApplicationQuit");
			}
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> LiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (!go.destroyed)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
			return list;
		}

		// ---- input ----

		public static void Tap(GameObject go) { Input.pendingTap = go; }

		public static void Type(string text) { TouchScreenKeyboard.Take(text); }

		// ---- reset ----

		public static void Reset()
		{
			foreach (GameObject root in Roots) DestroyNow(root);
			objects.Clear();
			toDestroy.Clear();
			Coroutine.running.Clear();
			pendingScene = null;
			pendingOp = null;
			quitAsked = false;
			QuitRequested = false;
			Input.Reset();
			Time.Reset();
			Application.loadedLevelName = "";
			Application.targetFrameRate = 30;
			Application.logHandler = null;
			Resources.loaded.Clear();
		}

		// ---- life cycle ----

		internal static Component AddComponent(GameObject go, System.Type type, Action<Component> beforeAwake)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: " + type + " is not a component that can be added.");
				return null;
			}
			var c = (Component)Blank(type);
			go.Attach(c);
			beforeAwake?.Invoke(c);
			// On an object inactive in the hierarchy, Awake waits until it becomes active.
			if (c is MonoBehaviour mb && !go.asset && go.activeInHierarchy) Awaken(mb);
			return c;
		}

		static void Awaken(MonoBehaviour mb)
		{
			mb.awoken = true;
			Send(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		internal static void Activate(GameObject root)
		{
			if (root.activeInHierarchy) ActivationChanged(root, true);
		}

		// Runs Awake/OnEnable or OnDisable on the objects whose activeInHierarchy just changed.
		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go.asset || go.destroyed || go.activeInHierarchy != nowActive) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				if (nowActive)
				{
					if (!mb.awoken) Awaken(mb);
					else if (mb.enabled) Send(mb, "OnEnable");
				}
				else
				{
					if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
					Coroutine.StopAll(mb);
				}
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj)
		{
			if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (toDestroy.Count > 0)
			{
				Object[] batch = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object obj in batch) DestroyNow(obj);
			}
			objects.RemoveAll(go => go.destroyed);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				DestroyTree(go);
				go.transform.SetParentRaw(null);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else
				obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			bool active = go.activeInHierarchy;
			foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && !c.gameObject.asset)
			{
				if (active && mb.awoken && mb.enabled) Send(mb, "OnDisable");
				if (mb.awoken) Send(mb, "OnDestroy");
				Coroutine.StopAll(mb);
			}
			c.destroyed = true;
		}

		// ---- reflection ----

		static readonly Dictionary<(System.Type, string, int), MethodInfo> methods = new Dictionary<(System.Type, string, int), MethodInfo>();
		static readonly Dictionary<System.Type, List<FieldInfo>> fields = new Dictionary<System.Type, List<FieldInfo>>();
		static readonly Dictionary<string, System.Type> componentTypes = new Dictionary<string, System.Type>();

		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static bool IsEngineBase(System.Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		}

		// A method of the script class or its bases, public or not.
		internal static MethodInfo FindMethod(System.Type type, string name, int paramCount)
		{
			var key = (type, name, paramCount);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (System.Type t = type; found == null && t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && m.GetParameters().Length == paramCount) { found = m; break; }
			return methods[key] = found;
		}

		internal static object Call(Component target, MethodInfo m, params object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// Calls a life-cycle message; one that returns IEnumerator runs as a coroutine.
		internal static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
			if (m == null) return;
			// In this stub, any message that returns an IEnumerator becomes a coroutine, Awake and
			// Update included. Unity runs only some messages that way, such as Start, and Awake
			// cannot be a coroutine.
			if (Call(mb, m, args) is IEnumerator routine && mb.gameObject.activeInHierarchy) Coroutine.Start(mb, routine);
		}

		internal static List<FieldInfo> InstanceFields(System.Type type)
		{
			if (fields.TryGetValue(type, out List<FieldInfo> list)) return list;
			list = new List<FieldInfo>();
			for (System.Type t = type; t != null && !IsEngineBase(t); t = t.BaseType) list.AddRange(t.GetFields(Declared));
			return fields[type] = list;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}

		internal static System.Type ComponentType(string name)
		{
			if (componentTypes.TryGetValue(name, out System.Type found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				System.Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (System.Type t in types)
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
				if (found != null) break;
			}
			return componentTypes[name] = found;
		}

		// A new object of the type; one without a parameterless constructor is made blank.
		internal static object Blank(System.Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// ---- placeholders ----

		public static GameObject NewPlaceholder(string name) { return new GameObject(name) { placeholder = true }; }

		static readonly HashSet<System.Type> filling = new HashSet<System.Type>();

		// The array lengths used when a fill names none (the Player sets the scenes' table).
		public static Func<FieldInfo, int> ArrayLength;

		// Gives every null serialized GameObject or component field a placeholder child named after it.
		public static void FillSerializedFields(Component c, Func<FieldInfo, int> arrayLength = null)
		{
			arrayLength = arrayLength ?? ArrayLength;
			System.Type type = c.GetType();
			// A type already being filled further up is left as it is, so that the filling ends.
			if (!filling.Add(type)) return;
			try
			{
				foreach (FieldInfo f in InstanceFields(type))
				{
					if (!IsSerialized(f)) continue;
					System.Type ft = f.FieldType;
					// An array made in code gets its null elements filled.
					if (f.GetValue(c) is Array made && ft.IsArray && Fillable(ft.GetElementType()))
					{
						for (int i = 0; i < made.Length; i++)
							if (made.GetValue(i) == null) made.SetValue(PlaceholderFor(c, f.Name + i, ft.GetElementType()), i);
						continue;
					}
					// Unity leaves an unassigned reference field null. This stub instead gives it
					// a placeholder child. For an array field, it makes a new array whose length
					// comes from ArrayLength and fills every element with a placeholder.
					if (f.GetValue(c) != null) continue;
					if (ft.IsArray && ft.GetArrayRank() == 1 && Fillable(ft.GetElementType()))
					{
						int n = arrayLength == null ? 0 : arrayLength(f);
						Array arr = Array.CreateInstance(ft.GetElementType(), n);
						for (int i = 0; i < n; i++) arr.SetValue(PlaceholderFor(c, f.Name + i, ft.GetElementType()), i);
						f.SetValue(c, arr);
					}
					else if (Fillable(ft))
						f.SetValue(c, PlaceholderFor(c, f.Name, ft));
				}
			}
			finally { filling.Remove(type); }
		}

		static bool Fillable(System.Type t)
		{
			return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
		}

		static object PlaceholderFor(Component owner, string name, System.Type type)
		{
			Transform child = owner.transform.FindExisting(name) ?? owner.transform.NewChild(name);
			if (type == typeof(GameObject)) return child.gameObject;
			if (type == typeof(Transform)) return child;
			return child.gameObject.Existing(type) ?? AddComponent(child.gameObject, type, c => FillSerializedFields(c));
		}
	}
}
