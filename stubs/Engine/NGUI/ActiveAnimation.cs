// Replaces NGUI: ActiveAnimation, plays a clip and runs onFinished when it has ended.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	Animation mAnim;
	Direction mLastDirection;
	Direction mDisableDirection;
	bool mNotify;

	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		if (!anim.gameObject.activeInHierarchy)
		{
			if (enableBeforePlay != EnableCondition.EnableThenPlay) return null;
			NGUITools.SetActive(anim.gameObject, true);
		}
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		aa.mAnim = anim;
		aa.mDisableDirection = (Direction)(int)disableCondition;
		aa.onFinished.Clear();
		aa.mLastDirection = playDirection;
		aa.mNotify = true;
		aa.enabled = true;
		anim.Play(clipName);
		return aa;
	}

	// The callers add to onFinished after Play returns, so the end is reported in the next
	// Update, once the clip has stopped.
	void Update()
	{
		if (mAnim != null && mAnim.isPlaying) return;
		enabled = false;
		if (!mNotify) return;
		mNotify = false;
		EventDelegate.Execute(onFinished);
		if (mDisableDirection != Direction.Toggle && mLastDirection == mDisableDirection)
		{
			NGUITools.SetActive(gameObject, false);
		}
	}
}
