// Replaces NGUI: UIScrollView (this copy's MoveReset and cancelMove). Nothing drags it here.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	// Set by the game to keep a short list from being dragged.
	public bool cancelMove;

	Vector3 mStartPos;

	void Awake()
	{
		mStartPos = transform.localPosition;
	}

	// Puts the content back where it started.
	public void MoveReset()
	{
		transform.localPosition = mStartPos;
	}
}
