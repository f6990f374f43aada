using UnityEngine;

// Extension methods of GameObject
public static class ExtensionGameObject
{
	// The component of type T, added when the object has none.
	public static T GetSafeComponent<T>(this GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component == null)
		{
			component = go.AddComponent<T>();
		}
		return component;
	}

	public static void AddChild(this GameObject parent, GameObject child)
	{
		child.transform.parent = parent.transform;
	}

	public static void SetText(this GameObject go, string text)
	{
		go.GetComponent<TextMesh>().text = text;
	}
}
