/*
 * Shorthands that set or shift one axis of a transform's world position, local position or local
 * scale, or set a whole vector at once. Transform hands these out as Vector3 struct copies, so
 * each single-axis method reads the vector, edits one component and writes the whole vector back.
 */
using UnityEngine;

// Extension methods of Transform
public static class ExtensionTransform
{
	// World position: SetPositionX/Y/Z return the value they replace.
	public static float SetPositionX(this Transform t, float x)
	{
		Vector3 v = t.position;
		float old = v.x;
		v.x = x;
		t.position = v;
		// The old value lets a caller undo the move: with x at 2, SetPositionX(5) moves to 5 and
		// returns 2.
		return old;
	}

	public static float SetPositionY(this Transform t, float y)
	{
		Vector3 v = t.position;
		float old = v.y;
		v.y = y;
		t.position = v;
		return old;
	}

	public static float SetPositionZ(this Transform t, float z)
	{
		Vector3 v = t.position;
		float old = v.z;
		v.z = z;
		t.position = v;
		return old;
	}

	public static void SetPosition(this Transform t, Vector3 v)
	{
		t.position = v;
	}

	public static void SetPosition(this Transform t, float x, float y, float z)
	{
		t.position = new Vector3(x, y, z);
	}

	public static void AddPositionX(this Transform t, float x)
	{
		// Adds to the current world x; from x 1.5, AddPositionX(-0.5) leaves 1.0.
		Vector3 v = t.position;
		v.x += x;
		t.position = v;
	}

	public static void AddPositionY(this Transform t, float y)
	{
		Vector3 v = t.position;
		v.y += y;
		t.position = v;
	}

	// Local position
	public static void SetLocalPosition(this Transform t, Vector3 v)
	{
		// Local values are measured in the parent's space, so they match world values only when
		// the parent sits at the origin unrotated and unscaled.
		t.localPosition = v;
	}

	public static void SetLocalPosition(this Transform t, float x, float y, float z)
	{
		t.localPosition = new Vector3(x, y, z);
	}

	public static void SetLocalPositionX(this Transform t, float x)
	{
		Vector3 v = t.localPosition;
		v.x = x;
		t.localPosition = v;
	}

	public static void SetLocalPositionY(this Transform t, float y)
	{
		Vector3 v = t.localPosition;
		v.y = y;
		t.localPosition = v;
	}

	public static void SetLocalPositionZ(this Transform t, float z)
	{
		Vector3 v = t.localPosition;
		v.z = z;
		t.localPosition = v;
	}

	public static void AddLocalPositionX(this Transform t, float x)
	{
		Vector3 v = t.localPosition;
		v.x += x;
		t.localPosition = v;
	}

	public static void AddLocalPositionY(this Transform t, float y)
	{
		Vector3 v = t.localPosition;
		v.y += y;
		t.localPosition = v;
	}

	// Local scale
	public static void SetLocalScale(this Transform t, float x, float y, float z)
	{
		t.localScale = new Vector3(x, y, z);
	}

	public static void SetLocalScaleX(this Transform t, float x)
	{
		Vector3 v = t.localScale;
		v.x = x;
		t.localScale = v;
	}
}
