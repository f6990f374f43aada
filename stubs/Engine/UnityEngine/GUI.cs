// Stands in for the Unity engine: GUI, GUILayout and GUIStyle (immediate-mode GUI; OnGUI is never called, so nothing is drawn).
namespace UnityEngine
{
	public class GUI
	{
		/// <summary>
		/// This stub never reports a click, whereas in Unity the button returns true on the frame
		/// it is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static string TextField(Rect position, string text) { return text; }
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
	}

	public class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
	}

	public sealed class GUILayoutOption
	{
	}

	public sealed class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
	}

	public sealed class GUIStyleState
	{
		public Color textColor { get; set; }
	}
}
