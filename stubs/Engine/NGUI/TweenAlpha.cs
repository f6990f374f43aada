// Replaces NGUI: TweenAlpha, fades the object's widget to an alpha over a duration.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;

	float mFactor;
	float mAlpha = 1f;
	UIWidget mWidget;

	float value
	{
		get { return mWidget != null ? mWidget.alpha : mAlpha; }
		set { mAlpha = value; if (mWidget != null) mWidget.alpha = value; }
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = go.GetComponent<TweenAlpha>();
		if (comp == null) comp = go.AddComponent<TweenAlpha>();
		comp.mWidget = go.GetComponent<UIWidget>();
		comp.from = comp.value;
		comp.to = alpha;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.enabled = true;
		if (duration <= 0f)
		{
			comp.value = alpha;
			comp.enabled = false;
		}
		return comp;
	}

	/// <summary>
	/// Unlike NGUI's UITweener, this stub has no animation curve, delay, looping style or
	/// onFinished callbacks.
	/// </summary>
	void Update()
	{
		mFactor += Time.deltaTime / duration;
		if (mFactor >= 1f)
		{
			value = to;
			enabled = false;
			return;
		}
		value = Mathf.Lerp(from, to, mFactor);
	}
}
