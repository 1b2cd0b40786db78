/*
 * Logs messages in green in the Unity console using rich-text color tags.
 */
using UnityEngine;

public static class DebugUtils{

	public static void LogGreen(string text)
	{
		Debug.Log("<color=green>" + text + "</color>");
	}
}
