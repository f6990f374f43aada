// Replaces NGUI: UIButton, runs its onClick list when clicked.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Sent by UICamera; a disabled button ignores it.
	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}
