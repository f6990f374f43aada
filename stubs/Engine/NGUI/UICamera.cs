// Replaces NGUI: UICamera, the event camera: the object pressed and released under the touch gets "OnClick" (the game also reads taps through Clicker).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> list = new List<UICamera>();
	static GameObject mPressed;

	// The layers whose objects this camera sends events to.
	public int eventReceiverMask = -1;

	void Awake()
	{
		list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	// The first enabled camera handles the touches for all of them.
	static UICamera eventHandler
	{
		get
		{
			foreach (UICamera cam in list)
				if (cam.enabled && cam.gameObject.activeInHierarchy) return cam;
			return null;
		}
	}

	void Update()
	{
		if (eventHandler != this) return;
		if (Input.GetMouseButtonDown(0)) mPressed = Raycast();
		if (Input.GetMouseButtonUp(0))
		{
			GameObject go = Raycast();
			if (go != null && go == mPressed) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			mPressed = null;
		}
	}

	// The object under the touch that an enabled camera's mask takes.
	static GameObject Raycast()
	{
		foreach (UICamera cam in list)
		{
			if (!cam.enabled || !cam.gameObject.activeInHierarchy) continue;
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, cam.eventReceiverMask)) return hit.collider.gameObject;
		}
		return null;
	}
}
