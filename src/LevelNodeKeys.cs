/*
 * Static string keys naming a level number and its earned and needed keys.
 */
using UnityEngine;

public class LevelNodeKeys
{
	public LevelNodeKeys()
	{
	}

	public static string JSON_LEVEL_NUM = "Level";
	public static string JSON_NUM_KEYS_EARNED = "JSON_NUM_KEYS_EARNED";
	public static string JSON_NUM_KEYS_NEEDED = "JSON_NUM_KEYS_NEEDED";
}
