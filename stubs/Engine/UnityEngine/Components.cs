// Stands in for the Unity engine: the built-in components (animation, rendering, audio, particles, text); nothing is drawn or heard.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Plays end at once: nothing is drawn.
	public sealed class Animation : Behaviour, IEnumerable
	{
		[System.NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public bool isPlaying { get { return false; } }

		public AnimationState this[string name]
		{
			get
			{
				// Any name gets a state, made on first ask; Unity gives null for a clip the
				// component lacks.
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		/// <summary>
		/// Plays nothing yet reports true; Unity returns false when the clip is missing.
		/// </summary>
		public bool Play(string animation) { return true; }
		public void CrossFade(string animation) { }
		public void Stop() { }
		public bool IsPlaying(string name) { return false; }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(states.Values).GetEnumerator(); }
	}

	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		/// <summary>
		/// Always 0 here; Unity gives the clip's length in seconds.
		/// </summary>
		public float length { get { return 0f; } }
	}

	public class Renderer : Component
	{
		Material mat;
		[System.NonSerialized] bool own;

		// As in Unity, each renderer gets its own copy of the material on first ask.
		public Material material
		{
			get
			{
				if (!own || mat == null)
				{
					mat = mat == null ? (Material)EngineHost.Blank(typeof(Material)) : (Material)Instantiate(mat);
					own = true;
				}
				return mat;
			}
			set { mat = value; own = true; }
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider { }

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	// Audio plays nothing.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool isPlaying { get { return false; } }
		public float volume { get; set; } = 1f;
		public int timeSamples { get; set; }

		public void Play() { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Pause() { }
		public void Stop() { }
	}

	public class ParticleEmitter : Component
	{
		public float minEmission { get; set; }
		public float maxEmission { get; set; }
		public float minEnergy { get; set; }
		public float maxEnergy { get; set; }
		public float minSize { get; set; }
		public float maxSize { get; set; }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public float characterSize { get; set; } = 1f;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
	}
}
