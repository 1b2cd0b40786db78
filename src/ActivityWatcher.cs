/*
 * Persists two flags in PlayerPrefs: whether the app has started before, and a one-shot login
 * marker. The component survives scene loads, and destroying it clears the started flag, so the
 * next check reports a first start.
 */
using UnityEngine;

public class ActivityWatcher : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		Object.DontDestroyOnLoad(this);
	}
	
	void OnDestroy()
	{
		ResetActivity();
	}
	
	#region Checkers
	private const string HAS_APPLICATION_STARTED_PREFS = "HAS_APPLICATION_STARTED_PREFS";
	private const string RECENTLY_LOGGED_IN_PREFS = "RECENTLY_LOGGED_IN_PREFS";


	public static bool IsApplicationFirstStart()
	{
		return PlayerPrefs.GetInt(HAS_APPLICATION_STARTED_PREFS, 0) == 0;
	}
	
	public static void ReportApplicationStarted()
	{
		PlayerPrefs.SetInt(HAS_APPLICATION_STARTED_PREFS,1);
	}

	private static void ResetActivity()
	{
		PlayerPrefs.SetInt(HAS_APPLICATION_STARTED_PREFS,0);
	}
	
	
	public static void ReportRecentlyLoggedIn()
	{
		PlayerPrefs.SetInt(RECENTLY_LOGGED_IN_PREFS, 1);
	}
	
	public static bool HasRecentlyLoggedIn()
	{
		if (PlayerPrefs.GetInt(RECENTLY_LOGGED_IN_PREFS, 0) == 1)
		{
			// Consumed on read, so a second call returns false until another report.
			PlayerPrefs.SetInt(RECENTLY_LOGGED_IN_PREFS, 0);
			return true;
		}
		return false;
	}
	#endregion
}
