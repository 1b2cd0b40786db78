/*
 * Stores one level's play statistics in three dictionaries, one per value type, keyed by metric
 * name. ProfileLevelSystem creates one instance per level, filling it from saved data through
 * SaveLoadedData or updating it as the player enters levels and finishes rounds. Round results and
 * the star checks use the thresholds in GamePlayManager.Instance.ScoreReqData at the moment of the
 * call. The three star flags record, within one run, whether each star threshold has been
 * announced, and Reset clears them.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityCore;

public class ProfileLevelMetric {

	/// <summary>
	/// The same key can exist in more than one of these maps; reading a key from the wrong type's
	/// map returns that type's default.
	/// </summary>
	private Dictionary<string, int> intMetrics;
	private Dictionary<string, float> floatMetrics;
	private Dictionary<string, bool> booleanMetrics;
	private int level;

	//check if star is earned for the first time
	private bool starOneAchieved;
	/// <summary>
	/// These flags let each Is…StarEarned method report a crossing only once between Reset calls.
	/// </summary>
	private bool starTwoAchieved;
	private bool starThirdAchieved;

	public ProfileLevelMetric(int level) {
		this.level = level;
		intMetrics = new Dictionary<string, int>();
		floatMetrics = new Dictionary<string, float>();
		booleanMetrics = new Dictionary<string, bool>();

		// A new level starts as unplayed with no stars.
		PutMetric("IsFirstPlay", true);
		PutMetric("NumStarsEarned", 0);
	}

	/// <summary>
	/// Overwrites an existing entry or adds a new one; the float and bool overloads do the same.
	/// </summary>
	public void PutMetric(string key, int value){
		if(intMetrics.ContainsKey(key)){
			intMetrics[key] = value;
		}
		else
		{
			intMetrics.Add(key, value);
		}
	}

	public void PutMetric(string key, float value){
		if(floatMetrics.ContainsKey(key)){
			floatMetrics[key] = value;
		}
		else
		{
			floatMetrics.Add(key, value);
		}
	}

	public void PutMetric(string key, bool value){
		if(booleanMetrics.ContainsKey(key)){
			booleanMetrics[key] = value;
		}
		else
		{
			booleanMetrics.Add(key, value);
		}
	}

	public int GetIntMetric(string key){
		if(intMetrics.ContainsKey(key)){
			return intMetrics[key];
		}
		// A missing key reads as 0, so counters need no initial entry before being incremented.
		return 0;
	}

	public float GetFloatMetric(string key){
		if(floatMetrics.ContainsKey(key)){
			return floatMetrics[key];
		}
		return 0.0f;
	}

	public bool GetBooleanMetric(string key){
		if(booleanMetrics.ContainsKey(key)){
			return booleanMetrics[key];
		}
		return false;
	}

	public void SetLevel(int level){
		this.level = level;
	}

	/// <summary>
	/// Clears only the star flags; the stored metrics stay as they are.
	/// </summary>
	public void Reset(){
		starOneAchieved = false;
		starTwoAchieved = false;
		starThirdAchieved = false;
	}

	public void SaveRoundData( int roundScoreEarned, float totalSeconds, bool hasPassedRound )
	{
		// Save data here.
		float totalSecondsPlayed = GetFloatMetric("TotalSecondsPlayed");
		// Play time accumulates across rounds, while exactly one of TimesCompleted or TimesFailed
		// goes up per round.
		totalSecondsPlayed += totalSeconds;
		PutMetric("TotalSecondsPlayed", totalSecondsPlayed);

		if(hasPassedRound){
			int timesCompleted = GetIntMetric("TimesCompleted");
			timesCompleted++;
			PutMetric("TimesCompleted", timesCompleted);
		} else {
			int timesFailed = GetIntMetric("TimesFailed");
			timesFailed++;
			PutMetric("TimesFailed", timesFailed);
		}

		// Get score report.
		GravityScoreReqData scoreReq = GamePlayManager.Instance.ScoreReqData;

		// Star count earned
		if(HasEarnedFirstThreeStar(level, roundScoreEarned)) {
			// The reward is redeemed before the star count is updated, and only while the reward
			// manager still reports it available for this level.
			ProfileDataSystem.Instance.RedeemReward("threeStars", GetLevel(), true);
		}

		DetermineNumStarsEarned(roundScoreEarned, scoreReq);

		PutMetric("IsFirstPlay", false);
	}

	public bool HasEarnedFirstThreeStar( int levelId, int roundScoreEarned ) {
		GravityScoreReqData scoreReq = GamePlayManager.Instance.ScoreReqData;
		bool isScoreEqualOrGreater = roundScoreEarned>=scoreReq.threeStar; 
		bool isRewardAvailable = ProfileDataSystem.Instance.IsRewardAvailable("threeStars", levelId);
		return isScoreEqualOrGreater && isRewardAvailable;
	}

	public bool HasPreviousScoreStored(){
		int highestScoreEarned = GetIntMetric("HighestScoreEarned");
		// A highest score of 0 is treated as no score stored.
		if(highestScoreEarned == 0){
			return false;
		}
		else
		{
			return true;
		}
	}


	/// <summary>
	/// True only for the first call that reaches the one-star threshold since Reset: with oneStar
	/// 100, scores 90, 120 and 150 give false, true and false.
	/// </summary>
	public bool IsFirstStarEarned(int currentScore){
		GravityScoreReqData scoreReq = GamePlayManager.Instance.ScoreReqData;
		int oneStarScore = scoreReq.oneStar;

		if(currentScore >= oneStarScore){
			if(starOneAchieved == false){
				// The assignment sets the flag and yields true as the return value.
				return starOneAchieved = true;
			}
		}
		return false;
	}

	public bool IsSecondStarEarned(int currentScore){
		GravityScoreReqData scoreReq = GamePlayManager.Instance.ScoreReqData;
		int twoStarScore = scoreReq.twoStar;

		if(currentScore >= twoStarScore){
			if(starTwoAchieved == false){
				return starTwoAchieved = true;
			}
		}
		return false;
	}

	public bool IsThirdStarEarned(int currentScore){
		GravityScoreReqData scoreReq = GamePlayManager.Instance.ScoreReqData;
		int threeStarScore = scoreReq.threeStar;

		if(currentScore >= threeStarScore){
			if(starThirdAchieved == false){
				return starThirdAchieved = true;
			}
		}
		return false;
	}

	public bool IsRewardStillAvailable(int levelId) {
		bool isRewardAvailable = ProfileDataSystem.Instance.IsRewardAvailable("threeStars", levelId);
		return isRewardAvailable;
	}

	/// <summary>
	/// Determines the number stars earned
	/// </summary>
	/// <param name="roundScoreEarned">Round score earned</param>
	/// <param name="scoreReq">Score req</param>
	private void DetermineNumStarsEarned( int roundScoreEarned, GravityScoreReqData scoreReq ){
		// The star count never goes down: a stored 3 stays 3 after a two-star round, and a score
		// below oneStar leaves it unchanged.
		if(roundScoreEarned >= scoreReq.threeStar) {
			PutMetric("NumStarsEarned", Mathf.Max(GetIntMetric("NumStarsEarned"), 3));
		} else if(roundScoreEarned >= scoreReq.twoStar) {
			PutMetric("NumStarsEarned", Mathf.Max(GetIntMetric("NumStarsEarned"), 2));
		} else if(roundScoreEarned >= scoreReq.oneStar) {
			PutMetric("NumStarsEarned", Mathf.Max(GetIntMetric("NumStarsEarned"), 1));
		}
	}

	/// <summary>
	/// Overwrites all eight metrics with values parsed from saved JSON.
	/// </summary>
	public void SaveLoadedData(int latestScoreEarned, int highestScoreEarned, float totalSecondsPlayed, int timesPlayed, int timesCompleted, int timesFailed, bool isFirstPlay, int numStarsEarned ){

		// Save data here.
		PutMetric("LatestScoreEarned", latestScoreEarned);
		PutMetric("HighestScoreEarned", highestScoreEarned);
		PutMetric("TotalSecondsPlayed", totalSecondsPlayed);
		PutMetric("TimesPlayed", timesPlayed);
		PutMetric("TimesCompleted", timesCompleted);
		PutMetric("TimesFailed", timesFailed);
		PutMetric("IsFirstPlay", isFirstPlay);
		PutMetric("NumStarsEarned", numStarsEarned);
	}

	public void ReportEnterLevel(){
		int timesPlayed = GetIntMetric("TimesPlayed");
		timesPlayed++;
		PutMetric("TimesPlayed", timesPlayed);
	}

	public int GetLevel(){
		return this.level;
	}
}
