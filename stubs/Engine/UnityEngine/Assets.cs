// Stands in for the Unity engine: the blank assets (Texture, Texture2D, Material, Mesh, AudioClip); nothing is drawn or heard.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public sealed class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public Texture mainTexture { get; set; }
	}

	public sealed class Mesh : Object
	{
	}

	public sealed class AudioClip : Object
	{
	}
}
