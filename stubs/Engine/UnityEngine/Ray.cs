// Stands in for the Unity engine: Ray and RaycastHit.
namespace UnityEngine
{
	// The stand-in has no geometry: a ray carries nothing.
	public struct Ray
	{
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
	}
}
