// Stands in for NGUI: EventDelegate, a call kept as a target MonoBehaviour plus a method name (survives
// Instantiate, the target remapped to the copy) or as a C# callback; and the list helpers Execute/Add/Set.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call)
	{
		mCallback = call;
		if (call != null && call.Target is MonoBehaviour mb) { mTarget = mb; mMethodName = call.Method.Name; }
	}
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

	// A call whose target was destroyed is skipped, as the target reads as null then.
	public bool Execute()
	{
		if (!ReferenceEquals(mTarget, null) && mTarget == null) return false;
		if (mCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			for (var t = mTarget.GetType(); mCallback == null && t != null; t = t.BaseType)
			{
				var m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
				if (m != null) mCallback = (Callback)m.CreateDelegate(typeof(Callback), mTarget);
			}
			if (mCallback == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); return false; }
		}
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	// Runs every delegate of the list; the list may change while it runs.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
		{
			var del = list[i];
			if (del != null) del.Execute();
			if (i < list.Count && list[i] != del) i--;
		}
	}

	// Adds the callback unless the list already holds it.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (var d in list)
			if (d != null && (d.mCallback == callback || (callback.Target is MonoBehaviour mb && d.mTarget == mb && d.mMethodName == callback.Method.Name))) return d;
		var ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}
}
