// Stands in for the Unity engine: the enums the game uses (Unity's names and values).
namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleCenter = 4
	}

	public enum TextAlignment
	{
		Center = 1
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		ASCIICapable = 1
	}
}
