// Stands in for the Unity engine: Component, Behaviour and MonoBehaviour (enabled flag, coroutines, print).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public Animation animation { get { return go.animation; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public AudioSource audio { get { return go.audio; } }
		public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy && !go.asset)
					EngineHost.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}

		/// <summary>
		/// Sets the flag without the OnEnable or OnDisable message that the enabled setter sends.
		/// </summary>
		internal void SetEnabledRaw(bool value) { on = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
