/*
 * Holds the JSON key names for per-level metrics, plus a scene component that registers itself as
 * a shared instance. That component saves profile metrics through ProfileLevelSystem when the app
 * is paused or quits. It opens the "ProfileDataPanel" view on PageUp or through a debug button
 * handler.
 */
using UnityEngine;

public class MetricKeys{
	public const string JSON_LEVEL_NAME = "Level";
	public const string JSON_LATEST_SCORE_EARNED ="LatestScoreEarned";
	public const string JSON_HIGHEST_SCORE_EARNED	="HighestScoreEarned";
	public const string JSON_TOTAL_SECONDS_PLAYED	="TotalSecondsPlayed";
	public const string JSON_TIMES_PLAYED ="TimesPlayed";
	public const string JSON_TIMES_COMPLETED="TimesCompleted";
	public const string JSON_TIMES_FAILED="TimesFailed";
	public const string JSON_IS_FIRST_PLAY="IsFirstPlay";
	public const string JSON_NUM_STARS_EARNED="NumStarsEarned";
}

public class LevelMetricSaver : MonoBehaviour {
	/// <summary>
	/// Stays null until some instance runs Awake; if several exist, the last one to wake is
	/// returned.
	/// </summary>
	private static LevelMetricSaver sharedInstance = null;
	
	public static LevelMetricSaver Instance{
		get{
			return sharedInstance;
		}
	}
	void Awake () {
		sharedInstance = this;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.PageUp)){
			ViewHandler.Instance.Show("ProfileDataPanel");
		}
	}
	
	void OnApplicationPause(bool pauseState){
		// Unity passes true when the app goes to the background and false on resume, so metrics
		// are saved only on the way out.
		if(pauseState){
			ProfileLevelSystem.Instance.SaveProfileMetricAsJSON();
		}
	}
	
	void OnApplicationQuit(){
		ProfileLevelSystem.Instance.SaveProfileMetricAsJSON();
	}

	public void OnDebugButtonClicked(){
		ViewHandler.Instance.Show("ProfileDataPanel");
	}
}
