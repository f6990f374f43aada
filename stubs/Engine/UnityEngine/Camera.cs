// Stands in for the Unity engine: Camera (Camera.main, screen points; nothing is drawn).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float orthographicSize { get; set; } = 5f;

		// The first enabled camera, or a placeholder "Main Camera" made on demand.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.Objects)
				{
					if (!go.activeInHierarchy) continue;
					var cam = (Camera)go.Existing(typeof(Camera));
					if (cam != null && cam.enabled) return cam;
				}
				GameObject made = EngineHost.NewPlaceholder("Main Camera");
				made.tag = "MainCamera";
				return made.AddComponent<Camera>();
			}
		}

		// The stand-in has no geometry: physics follows the host's touch, whatever the ray.
		public Ray ScreenPointToRay(Vector3 position) { return default(Ray); }

		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}
}
