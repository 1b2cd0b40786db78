// Helper of the SDK stand-ins (publisher SDK, Facebook, Fyber, store): answers that the real SDKs get
// from a server or a store arrive on a later frame, never inside the call that asked for them.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkRunner : MonoBehaviour
{
	private static SdkRunner instance;
	internal static readonly Queue<Action> queue = new Queue<Action>();

	internal static void Later(Action action)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("SdkRunner");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<SdkRunner>();
		}
		queue.Enqueue(action);
	}

	void Update()
	{
		for (int n = queue.Count; n > 0; n--)
			queue.Dequeue()();
	}
}
