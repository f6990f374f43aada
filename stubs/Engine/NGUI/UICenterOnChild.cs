// Replaces NGUI: UICenterOnChild. Moves the scroll view (this object's parent) so a child sits at the view's centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	Transform mPanel;
	Vector3 mCenter;

	void Awake()
	{
		mPanel = transform.parent != null ? transform.parent : transform;
		mCenter = mPanel.position;
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		mPanel.position += mCenter - target.position;
	}
}
