using System.IO;
using UnityEngine;

/// <summary>
/// Reads the game's data files (under StreamingAssets) and removes the player's own files (under
/// the persistent data path). Paths are relative, with '/' separators.
/// </summary>
public static class FileManager
{
	/// <summary>
	/// The file's text, or "" when there is no such file.
	/// </summary>
	public static string LoadAppFile(string relativePath)
	{
		string path = Application.streamingAssetsPath + "/" + relativePath;
		return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
	}

	public static void DeleteUserFile(string relativePath)
	{
		string path = Application.persistentDataPath + "/" + relativePath;
		if (File.Exists(path)) {
			File.Delete(path);
		}
	}
}
