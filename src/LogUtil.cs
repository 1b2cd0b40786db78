using UnityEngine;

/// <summary>
/// Logging entry points of the game's services.
/// </summary>
public static class LogUtil
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
	}
}
