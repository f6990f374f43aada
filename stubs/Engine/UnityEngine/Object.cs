// Stands in for the Unity engine: Object, the base of every engine object (null semantics, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		// A destroyed object compares equal to null, as in Unity.
		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xa = Alive(x), ya = Alive(y);
			if (!xa || !ya) return xa == ya;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return Alive(exists); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) { return Clone(original, null, default(Quaternion)); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				// A plain object is copied field by field here, so its arrays and lists stay
				// shared with the original. Unity's Instantiate gives the copy its own serialized
				// data.
				var copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(go, null, map);
			root.name = go.name + "(Clone)";
			if (position.HasValue)
			{
				root.transform.position = position.Value;
				root.transform.rotation = rotation;
			}
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);
			if (root.activeSelf) EngineHost.Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.SetActiveRaw(src.activeSelf);
			go.tag = src.tag;
			go.layer = src.layer;
			go.placeholder = src.placeholder;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyLocal(src.transform);
			if (parent != null) go.transform.SetParentRaw(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)EngineHost.Blank(c.GetType());
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// Copies the serialized state: every field of an engine stand-in type, the serialized ones of
		// the game's types. References into the cloned hierarchy point at the clones.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).SetEnabledRaw(b.enabled);
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in EngineHost.InstanceFields(from.GetType()))
			{
				if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
				if (!engineType && !EngineHost.IsSerialized(f)) continue;
				f.SetValue(to, Remap(f.GetValue(from), map));
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return o != null && map.TryGetValue(o, out Object m) ? m : value;
			if (value is Array a)
			{
				var copy = (Array)a.Clone();
				if (copy.Rank == 1)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		public static void Destroy(Object obj)
		{
			if (Alive(obj)) EngineHost.QueueDestroy(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.dontDestroyOnLoad = true;
		}
	}
}
