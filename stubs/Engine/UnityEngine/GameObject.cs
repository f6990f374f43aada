// Stands in for the Unity engine: GameObject (active flag, tag, layer, components, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool placeholder, asset, dontDestroyOnLoad;
		bool active = true;
		Transform trans;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			trans = new Transform();
			Attach(trans);
			if (!asset) EngineHost.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return trans; } }
		/// <summary>
		/// Any string is kept here; Unity throws for a tag not defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept here; Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy) EngineHost.ActivationChanged(this, !before);
		}

		internal void SetActiveRaw(bool value) { active = value; }

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) { return EngineHost.AddComponent(this, componentType, null); }

		public Component AddComponent(string className)
		{
			Type t = EngineHost.ComponentType(className);
			if (t != null) return AddComponent(t);
			Debug.LogError("AddComponent: no component type named " + className);
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		internal Component Existing(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(Type type)
		{
			Component found = Existing(type);
			if (found != null) return found;
			// A placeholder has whatever component the code asks of it.
			if (placeholder && !destroyed && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
				return EngineHost.AddComponent(this, type, c => EngineHost.FillSerializedFields(c));
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			Type t = placeholder ? EngineHost.ComponentType(type) : null;
			return t != null ? GetComponent(t) : null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			Component found = FindInChildren(this, typeof(T));
			if (found == null && placeholder) return GetComponent<T>();
			return (T)(object)found;
		}

		static Component FindInChildren(GameObject go, Type type)
		{
			if (!go.activeInHierarchy) return null;
			Component own = go.Existing(type);
			if (own != null) return own;
			foreach (Transform child in go.transform)
			{
				Component found = FindInChildren(child.gameObject, type);
				if (found != null) return found;
			}
			return null;
		}

		// Finds only objects that exist and are active; a name with '/' is a path.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			int first = fromRoot ? 1 : 0;
			foreach (GameObject go in EngineHost.Objects)
			{
				if (go.name != parts[first] || !go.activeInHierarchy) continue;
				if (fromRoot && go.transform.parent != null) continue;
				Transform t = go.transform;
				for (int i = first + 1; t != null && i < parts.Length; i++) t = t.FindExisting(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, default(SendMessageOptions)); }

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.destroyed) continue;
					MethodInfo m = EngineHost.FindMethod(c.GetType(), methodName, 0);
					if (m == null) continue;
					received = true;
					EngineHost.Call(c, m);
				}
			if (!received && options != SendMessageOptions.DontRequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
