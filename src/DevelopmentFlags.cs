#if UNITY_EDITOR
#endif

/// <summary>
/// Development flags. Contains all constants related to development for debugging, etc
/// </summary>
public class DevelopmentFlags
{
		// --- Constants ---
		public const string VERSION_PATH_TEXT = "Assets/StreamingAssets/VersionNumber.txt";
		public const string VERSION_STREAM_PATH = "VersionNumber.txt";
		public const bool IS_AMAZON_IN_APP = false;
	
		// --- Public Members ---
		public static bool DEBUG_MODE = UnityEngine.Debug.isDebugBuild;
		public static string GetVersionNumber()
		{
				string version = FileManager.LoadAppFile(VERSION_STREAM_PATH);
				return version;
		}
}
