using UnityEngine;

/// <summary>
/// Tap polling for the scenes' state functions.
/// </summary>
public static class Clicker
{
	private static bool sEnabled = true;

	/// <summary>
	/// The object whose collider was touched down this frame, or null (also while disabled).
	/// </summary>
	public static GameObject Get()
	{
		if (!sEnabled || !Input.GetMouseButtonDown(0))
		{
			return null;
		}
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit))
		{
			return null;
		}
		return hit.collider.gameObject;
	}

	public static void SetEnabled(bool enabled)
	{
		sEnabled = enabled;
	}
}
