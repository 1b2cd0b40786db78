/*
 * Keeps one ProfileLevelMetric per level number and persists them as a single JSON string in
 * PlayerPrefs. The constructor loads saved data, so the first Instance access reads PlayerPrefs;
 * gameplay then reports level entries and round results through ReportLevelPlay and SaveLevelData,
 * and SaveProfileMetricAsJSON writes every level from 1 to LevelProgressionManager's level count
 * back out. Nothing is saved automatically; changes stay in memory until that save is called.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class ProfileLevelSystem {

	private const string PROFILE_LEVEL_PREFS_KEY = "PROFILE_LEVEL_PREFS_KEY";
	private Dictionary<int, ProfileLevelMetric> levelMetricList;

	//**********
	// Singleton
	//**********
	private ProfileLevelSystem() {
		// The dictionary has to exist before LoadProfileMetric adds to it.
		levelMetricList = new Dictionary<int, ProfileLevelMetric>();
		LoadProfileMetric();
	}

	private static ProfileLevelSystem sharedInstance = null;
	public static ProfileLevelSystem Instance {
		get{
			if (sharedInstance == null)
				sharedInstance = new ProfileLevelSystem();
			return sharedInstance;
		}
	}

	/// <summary>
	/// The first play of a level with no stored metric creates and stores one.
	/// </summary>
	public void ReportLevelPlay( int level ){
		if(levelMetricList.ContainsKey(level)){
			ProfileLevelMetric profMetric = levelMetricList[level];
			profMetric.ReportEnterLevel();
		}
		else {
			ProfileLevelMetric profMetric = new ProfileLevelMetric(level);
			profMetric.ReportEnterLevel();
			levelMetricList.Add(level, profMetric);
		}
	}

	public void SaveLevelData( int level, int roundScoreEarned, float totalSeconds, bool hasPassedRound ){

		if(levelMetricList.ContainsKey(level)){
			ProfileLevelMetric profMetric = levelMetricList[level];
			profMetric.SaveRoundData(roundScoreEarned, totalSeconds, hasPassedRound);
		}
		else {
			ProfileLevelMetric profMetric = new ProfileLevelMetric(level);
			profMetric.SaveRoundData(roundScoreEarned, totalSeconds, hasPassedRound);
			levelMetricList.Add(level, profMetric);
		}
	}

	/// <summary>
	/// An unknown level returns a fresh default metric that is not stored, so changes made to it
	/// are lost.
	/// </summary>
	public ProfileLevelMetric GetLevelData(int level){
		if(levelMetricList.ContainsKey(level)) {
			return levelMetricList[level];
		} else {
			return new ProfileLevelMetric(level);
		}
	}

	/// <summary>
	/// Clears the level data.
	/// </summary>
	public void ClearLevelData(){
		// Clears memory only; PlayerPrefs keeps the old data until the next save overwrites it.
		levelMetricList.Clear();
	}

	public void SaveProfileMetricAsJSON(){

		Dictionary<string, System.Object> jsonObj = new Dictionary<string, System.Object>();
		// Levels never played are written with default values (IsFirstPlay true, numbers 0)
		// because GetLevelData supplies a fresh metric.
		for(int i = 1; i <= LevelProgressionManager.Instance.GetTotalLevelNodes(); i++){
			ProfileLevelMetric profMet = this.GetLevelData(i);

			// Convert to json.
			Dictionary<string, System.Object> metricData = new Dictionary<string, System.Object>();

			metricData.Add("LatestScoreEarned", profMet.GetIntMetric("LatestScoreEarned"));
			metricData.Add("HighestScoreEarned", profMet.GetIntMetric("HighestScoreEarned"));
			metricData.Add("TotalSecondsPlayed", profMet.GetFloatMetric("TotalSecondsPlayed"));
			metricData.Add("TimesPlayed", profMet.GetIntMetric("TimesPlayed"));
			metricData.Add("TimesCompleted", profMet.GetIntMetric("TimesCompleted"));
			metricData.Add("TimesFailed", profMet.GetIntMetric("TimesFailed"));
			metricData.Add("IsFirstPlay", profMet.GetBooleanMetric("IsFirstPlay"));
			metricData.Add("NumStarsEarned", profMet.GetIntMetric("NumStarsEarned"));
			
			// Add level data to profile level data.
			jsonObj.Add(profMet.GetLevel().ToString(), metricData);
		}

		// Save to profile.
		PlayerPrefs.SetString(PROFILE_LEVEL_PREFS_KEY, Json.Serialize(jsonObj));
	}

	public void LoadProfileMetric(){
		string s = PlayerPrefs.GetString(PROFILE_LEVEL_PREFS_KEY, string.Empty);
		
		// With nothing saved, the dictionary stays empty and metrics are created as levels are
		// played.
		if(s != string.Empty) {
			var jsonObj = Json.Deserialize(s) as Dictionary<string,object>;

			// 1. Load level on All levels from levelNodes creates an emptry Profile Level Metric.
			for(int i = 1; i <= LevelProgressionManager.Instance.GetTotalLevelNodes(); i++){
				
				// Create profile metric and set the level.
				ProfileLevelMetric profMet = new ProfileLevelMetric(i);
				profMet.SetLevel(i);
				
				// Try to extract data on JSON object.
				if(jsonObj.ContainsKey(i.ToString())){
					var metricData = jsonObj[i.ToString()] as Dictionary<string, object>;
					
					// Values are parsed from their string form because MiniJSON returns numbers as
					// long or double rather than int or float.
					profMet.SaveLoadedData(
						int.Parse(metricData["LatestScoreEarned"].ToString()),
						int.Parse(metricData["HighestScoreEarned"].ToString()),
						float.Parse(metricData["TotalSecondsPlayed"].ToString()),
						int.Parse(metricData["TimesPlayed"].ToString()),
						int.Parse(metricData["TimesCompleted"].ToString()),
						int.Parse(metricData["TimesFailed"].ToString()),
						bool.Parse(metricData["IsFirstPlay"].ToString()),
						int.Parse(metricData["NumStarsEarned"].ToString())
						);
				}
				
				// Add throws on a key already present, so this relies on running from the
				// constructor while the dictionary is empty.
				levelMetricList.Add(i, profMet);
			}
		}
	}

}
