// Replaces iTween (tweening library): MoveTo and ScaleTo over frames, with the keys the game passes.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutCubic,
		easeOutExpo,
		easeInOutBack,
		easeOutBack,
	}

	string mType;
	Hashtable mArgs;
	float mTime;
	float mDelay;
	EaseType mEase;
	bool mLocal;
	bool mRunning;
	float mElapsed;
	Vector3 mFrom;
	Vector3 mTo;

	// Pairs of key and value: "x", 1.0f, "time", 0.5f...
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	// Keys: x, y, z (the others keep their value), time (default 1), delay, easetype (default
	// easeOutExpo), islocal (default false), oncomplete, oncompletetarget.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	// Tweens the local scale; keys as MoveTo.
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", args);
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		// A new tween replaces the running one of the same kind on the object.
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.mType == type) Destroy(old);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.mType = type;
		tween.mArgs = args;
		tween.mTime = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.mDelay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.mEase = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		tween.mLocal = args.Contains("islocal") && (bool)args["islocal"];
	}

	Vector3 Current
	{
		get
		{
			if (mType == "scale") return transform.localScale;
			return mLocal ? transform.localPosition : transform.position;
		}
		set
		{
			if (mType == "scale") transform.localScale = value;
			else if (mLocal) transform.localPosition = value;
			else transform.position = value;
		}
	}

	void Update()
	{
		if (!mRunning)
		{
			mDelay -= Time.deltaTime;
			if (mDelay > 0f) return;
			mRunning = true;
			mFrom = Current;
			mTo = mFrom;
			if (mArgs.Contains("x")) mTo.x = Convert.ToSingle(mArgs["x"]);
			if (mArgs.Contains("y")) mTo.y = Convert.ToSingle(mArgs["y"]);
			if (mArgs.Contains("z")) mTo.z = Convert.ToSingle(mArgs["z"]);
		}
		mElapsed += Time.deltaTime;
		if (mElapsed < mTime)
		{
			float t = Ease(mEase, mElapsed / mTime);
			Current = mFrom + (mTo - mFrom) * t;
			return;
		}
		Current = mTo;
		Destroy(this);
		if (mArgs.Contains("oncomplete"))
		{
			GameObject receiver = mArgs.Contains("oncompletetarget") ? (GameObject)mArgs["oncompletetarget"] : gameObject;
			receiver.SendMessage((string)mArgs["oncomplete"], SendMessageOptions.DontRequireReceiver);
		}
	}

	static float Ease(EaseType ease, float t)
	{
		const float s = 1.70158f;
		switch (ease)
		{
		case EaseType.easeOutCubic:
			t -= 1f;
			return t * t * t + 1f;
		case EaseType.easeInOutBack:
			float s2 = s * 1.525f;
			t *= 2f;
			if (t < 1f) return 0.5f * (t * t * ((s2 + 1f) * t - s2));
			t -= 2f;
			return 0.5f * (t * t * ((s2 + 1f) * t + s2) + 2f);
		case EaseType.easeOutBack:
			t -= 1f;
			return t * t * ((s + 1f) * t + s) + 1f;
		default:
			return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}
}
