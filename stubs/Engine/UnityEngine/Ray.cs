// Stands in for the Unity engine: Ray and RaycastHit.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Transform transform { get; set; }
		public Vector3 point { get; set; }
	}
}
