using UnityEngine;

/// <summary>
/// A check box or tab button: check shows OnIcon or OffIcon, and SetEnabled turns its taps on or
/// off through its collider.
/// </summary>
public class CheckBoxController : MonoBehaviour
{
	public GameObject OnIcon;
	public GameObject OffIcon;

	private bool IsCheck = false;

	public bool check
	{
		get { return IsCheck; }
		set
		{
			IsCheck = value;
			OnIcon.SetActive(IsCheck);
			OffIcon.SetActive(!IsCheck);
		}
	}

	public void SetEnabled(bool enabled)
	{
		collider.enabled = enabled;
	}
}
