using UnityEngine;

/// <summary>
/// Debug log tagged with its channel.
/// </summary>
public static class DebugEx
{
	public static void Print(Channel channel, string message)
	{
		Debug.Log("[" + channel + "] " + message);
	}
}
