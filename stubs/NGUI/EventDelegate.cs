// Stand-in for NGUI's EventDelegate: a callback (a delegate, or a method name on a target script) and helpers for lists of them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// An argument of the method, as the inspector sets it.
	[Serializable]
	public class Parameter
	{
		public string value;
	}

	// Set from JSON for inspector wiring: the script, the name of its method and the arguments it is given.
	MonoBehaviour mTarget;
	string mMethodName;
	Parameter[] mParameters;
	[NonSerialized] Callback mCallback;
	public bool oneShot;

	public static EventDelegate current;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
			return false;
		int count = mParameters == null ? 0 : mParameters.Length;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			// The method of that name that takes the arguments; parameters left over keep their defaults.
			MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
				x => x.Name == mMethodName && x.GetParameters().Length >= count && (x.GetParameters().Length == count || x.GetParameters()[count].IsOptional));
			if (m != null)
			{
				object[] args = new object[m.GetParameters().Length];
				for (int i = 0; i < args.Length; i++)
				{
					args[i] = i < count ? (object)mParameters[i].value : Type.Missing;
				}
				try
				{
					m.Invoke(mTarget, args);
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				return true;
			}
		}
		Debug.LogError("EventDelegate: no method " + mMethodName + " on " + mTarget.GetType().Name);
		return false;
	}

	// Runs every delegate of the list; the list may be changed by the callbacks themselves.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		EventDelegate[] copy = list.ToArray();
		foreach (EventDelegate del in copy)
		{
			if (del == null)
				continue;
			if (del.oneShot)
				list.Remove(del);
			EventDelegate prev = current;
			current = del;
			try
			{
				del.Execute();
			}
			finally
			{
				current = prev;
			}
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		Set(list, del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null)
			return;
		list.Clear();
		if (del != null)
			list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
			return null;
		foreach (EventDelegate d in list)
			if (d != null && d.mCallback != null && d.mCallback.Equals(callback))
				return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return false;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate d = list[i];
			if (d != null && d.mCallback != null && d.mCallback.Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
