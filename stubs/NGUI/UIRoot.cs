// Stands in for NGUI: UIRoot, the top of a UI hierarchy; Broadcast sends a message down every active root.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	static UIRoot() { EngineHost.OnReset += () => list.Clear(); }
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static void Broadcast(string funcName)
	{
		foreach (var r in list.ToArray()) if (r != null) r.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}
}
