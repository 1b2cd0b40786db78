/*
 * Keeps a static, unpersisted boss-level game-complete flag, false until it is set.
 */
using UnityEngine;

public class DNCStaticGameVariables
{
	static bool isGameCompleteBossLevel = false;
	public static bool GetGameCompleteBossLevel()
	{
		return isGameCompleteBossLevel;
	}
	
	public static void SetGameCompleteBossLevel(bool value)
	{
		isGameCompleteBossLevel = value;
	}
}
