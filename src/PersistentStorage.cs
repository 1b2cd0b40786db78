using UnityEngine;

/// <summary>
/// Keys and values kept across runs, in PlayerPrefs. A missing key reads as 0 or "".
/// </summary>
public static class PersistentStorage
{
	public static bool Exists(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Writes the value only when the key is absent; true when it wrote.
	/// </summary>
	public static bool SetStringIfNotExist(string key, string value)
	{
		if (Exists(key)) {
			return false;
		}
		SetString(key, value);
		return true;
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}
}
