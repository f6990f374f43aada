// Replaces NGUI: EventDelegate, a callback kept in a notification list.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	// An argument that the inspector gives the handler.
	public class Parameter
	{
		public Object obj;
	}

	Callback mCallback;
	MonoBehaviour mTarget;
	MethodInfo mMethod;
	Parameter[] mParameters;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	// A handler of the target named as the inspector names it.
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethod = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	// One argument per parameter of the handler.
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				mParameters = new Parameter[mMethod == null ? 0 : mMethod.GetParameters().Length];
				for (int i = 0; i < mParameters.Length; i++) mParameters[i] = new Parameter();
			}
			return mParameters;
		}
	}

	public void Execute()
	{
		if (mCallback != null) mCallback();
		else if (mMethod != null && mTarget != null)
		{
			object[] args = new object[parameters.Length];
			for (int i = 0; i < args.Length; i++) args[i] = mParameters[i].obj;
			EngineHost.Call(mTarget, mMethod, args);
		}
	}

	// Runs every delegate of the list, in order, on a copy so a callback may change the list.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}
}
