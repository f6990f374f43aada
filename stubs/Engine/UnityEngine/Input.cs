// Stands in for the Unity engine: Input, Physics and TouchScreenKeyboard, driven by the host's tap and type commands.
namespace UnityEngine
{
	public sealed class Input
	{
		internal static GameObject pendingTap, held, touched;
		internal static bool down, up;

		// The stand-in has no geometry: the touch is always at the middle of the screen.
		public static Vector3 mousePosition { get { return new Vector3(320f, 480f, 0f); } }

		public static LocationService location { get; } = new LocationService();

		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return button == 0 && held != null; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		// A tap presses on its frame and releases on the next, unless a new tap comes first.
		internal static void NextFrame()
		{
			down = up = false;
			touched = null;
			if (pendingTap != null)
			{
				down = true;
				touched = held = pendingTap;
				pendingTap = null;
			}
			else if (held != null)
			{
				up = true;
				touched = held;
				held = null;
			}
		}

		internal static void Reset()
		{
			pendingTap = held = touched = null;
			down = up = false;
			TouchScreenKeyboard.typed = null;
			TouchScreenKeyboard.open = null;
		}
	}

	public sealed class Physics
	{
		// Hits the object that the host's touch names, if it is active, on a layer of the mask and its collider enabled.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			hitInfo = default(RaycastHit);
			GameObject go = Input.touched;
			if (go == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) return false;
			Collider c = (Collider)go.Existing(typeof(Collider)) ?? go.AddComponent<BoxCollider>();
			if (!c.enabled) return false;
			hitInfo.collider = c;
			return true;
		}
	}

	public sealed class TouchScreenKeyboard
	{
		internal static string typed;
		internal static TouchScreenKeyboard open;

		public static bool hideInput { get; set; }
		public string text { get; set; }
		public bool done { get; private set; }

		// Takes the host's typed text, now or when it comes.
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			var k = new TouchScreenKeyboard { text = text };
			open = k;
			if (typed != null) Take(typed);
			return k;
		}

		internal static void Take(string text)
		{
			typed = text;
			if (open == null) return;
			open.text = text;
			open.done = true;
			open = null;
			typed = null;
		}
	}
}
