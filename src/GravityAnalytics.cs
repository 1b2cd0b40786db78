/*
 * Collects one level's analytics as typed key/value pairs in four dictionaries behind a lazily
 * created shared instance. Reset clears them and seeds defaults, the SetData overloads overwrite
 * or insert, AddData accumulates ints, and the getters return 0, 0f, false or an empty string for
 * missing keys. List-like values such as created or triggered bombs are separate string entries
 * keyed by a base key plus an index, which GetListStringData gathers back. GravityAnalyticsKeys
 * holds the key names and each objective type's report text.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GravityAnalyticsKeys
{
	public static string LEVEL = "level";
	public static string SCORE = "score";
	public static string MOVES_LIMIT = "moveslimit";
	public static string MOVES_USED = "movesused";
	public static string OBJECTIVE_GOAL = "objectivegoal";
	public static string OBJECTIVE_CURRENT = "objectivecurrent";
	public static string OBJECTIVE_TYPE = "objectivetype";
	public static string COMPLETION = "completion";
	public static string IS_RETRY = "retry";
	public static string SHUFFLE_COUNT = "shufflecount";

	/// <summary>
	/// Base keys for the indexed string entries read by GetBombsCreated and GetBombsTriggered.
	/// </summary>
	public static string KEY_CREATED = "Created_";
	public static string KEY_TRIGGERED = "Triggered_";

	public static string STATUS_SUCCESS = "Success";
	public static string STATUS_FAIL = "Fail";
	public static string RESULT = "result";

	public static string TARGET_SCORE = "Target_Score_Objective";
	public static string DESTROY_BLOCKER = "Destroy_Blockers_Objective";
	public static string COLLECT_CUBES = "Collect_Cubes_Objective";
	public static string CLEAR_IMPURITIES = "Clear_Impurities_Objective";
	public static string COLLECT_OBJECTS = "Collect_Objects_Objective";
	public static string DEFEAT_BOSS = "Defeat_Boss_Objective";
	public static string REMOVE_DISEASE = "Remove_Disease_Objective";

	public static string SHAKE_USE_COUNTER = "Shake_Used";
	public static string SHAKE_FILLED_COUNTER = "Shake_Filled";
}

public class GravityAnalytics
{
	private Dictionary<string, int> intData;
	private Dictionary<string, float> floatData;
	private Dictionary<string, bool> boolData;
	private Dictionary<string, string> stringData;

	private Dictionary<ObjectiveType, string> objectiveTypeData;

	/// <summary>
	/// Set on the first read of Instance and reused after that; the constructor is public, so
	/// separately built instances keep their own data.
	/// </summary>
	private static GravityAnalytics instance;

	/// <summary>
	/// Only the objective-type map is filled here; the data dictionaries stay empty until Reset or
	/// a setter adds entries.
	/// </summary>
	public GravityAnalytics()
	{
		intData = new Dictionary<string, int> ();
		floatData = new Dictionary<string, float> ();
		boolData = new Dictionary<string, bool> ();
		stringData = new Dictionary<string, string> ();

		this.objectiveTypeData = new Dictionary<ObjectiveType, string> ();
		this.objectiveTypeData.Add (ObjectiveType.TARGET_SCORE, GravityAnalyticsKeys.TARGET_SCORE );
		this.objectiveTypeData.Add (ObjectiveType.CLEAR_IMPURITIES, GravityAnalyticsKeys.CLEAR_IMPURITIES );
		this.objectiveTypeData.Add (ObjectiveType.COLLECT_CUBES, GravityAnalyticsKeys.COLLECT_CUBES );
		this.objectiveTypeData.Add (ObjectiveType.COLLECT_OBJECTS, GravityAnalyticsKeys.COLLECT_OBJECTS );
		this.objectiveTypeData.Add (ObjectiveType.DEFEAT_BOSS, GravityAnalyticsKeys.DEFEAT_BOSS );
		this.objectiveTypeData.Add (ObjectiveType.DESTROY_BLOCKER, GravityAnalyticsKeys.DESTROY_BLOCKER );
		this.objectiveTypeData.Add (ObjectiveType.REMOVE_DISEASE, GravityAnalyticsKeys.REMOVE_DISEASE );
	}

	public static GravityAnalytics Instance
	{
		get
		{
			if (instance == null) {
				instance = new GravityAnalytics ();
			}

			return instance;
		}
	}

	/// <summary>
	/// Clear must come first because the seeding below uses Add, which throws on an existing key.
	/// The objective type is seeded with the enum name of TARGET_SCORE, not its
	/// GravityAnalyticsKeys text.
	/// </summary>
	public void Reset()
	{
		intData.Clear ();
		floatData.Clear ();
		boolData.Clear ();
		stringData.Clear ();

		intData.Add (GravityAnalyticsKeys.LEVEL, 0); 
		intData.Add (GravityAnalyticsKeys.SCORE, 0); 
		intData.Add (GravityAnalyticsKeys.MOVES_LIMIT, 0); 
		intData.Add (GravityAnalyticsKeys.MOVES_USED, 0); 
		intData.Add (GravityAnalyticsKeys.OBJECTIVE_GOAL, 0); 
		intData.Add (GravityAnalyticsKeys.OBJECTIVE_CURRENT, 0); 
		intData.Add (GravityAnalyticsKeys.SHUFFLE_COUNT, 0); 
		intData.Add (GravityAnalyticsKeys.SHAKE_USE_COUNTER, 0); 
		intData.Add (GravityAnalyticsKeys.SHAKE_FILLED_COUNTER, 0); 

		floatData.Add (GravityAnalyticsKeys.COMPLETION, (float)0); 

		boolData.Add (GravityAnalyticsKeys.IS_RETRY, false); 

		stringData.Add (GravityAnalyticsKeys.OBJECTIVE_TYPE, ObjectiveType.TARGET_SCORE.ToString() ); 
	}

	public void SetData(string key, int dataValue)
	{
		if (intData.ContainsKey (key)) {
			intData [key] = dataValue;
		} else {
			intData.Add (key, dataValue);
		}
	}

	/// <summary>
	/// A missing key starts at dataValue, as if from 0; after Reset, AddData(SHUFFLE_COUNT, 1)
	/// twice leaves 2.
	/// </summary>
	public void AddData(string key, int dataValue)
	{
		if (intData.ContainsKey (key)) {
			intData [key] += dataValue;
		} else {
			intData.Add (key, dataValue);
		}
	}

	public void SetData(string key, float dataValue)
	{
		if (floatData.ContainsKey (key)) {
			floatData [key] = dataValue;
		} else {
			floatData.Add (key, dataValue);
		}
	}

	public void SetData(string key, bool dataValue)
	{
		if (boolData.ContainsKey (key)) {
			boolData [key] = dataValue;
		} else {
			boolData.Add (key, dataValue);
		}
	}

	public void SetData(string key, string dataValue)
	{
		if (stringData.ContainsKey (key)) {
			stringData [key] = dataValue;
		} else {
			stringData.Add (key, dataValue);
		}	
	}

	public int GetIntData(string key)
	{
		if (intData.ContainsKey (key)) {
			return intData [key];
		}

		// Default
		return 0;
	}

	public float GetFloatData(string key)
	{
		if (floatData.ContainsKey (key)) {
			return floatData [key];
		}

		// Default
		return 0f;
	}

	public bool GetBoolData(string key)
	{
		if (boolData.ContainsKey (key)) {
			return boolData [key];
		}

		// Default
		return false;
	}

	public string GetStringData(string key)
	{
		if (stringData.ContainsKey (key)) {
			return stringData [key];
		}

		// Default
		return string.Empty;
	}

	/// <summary>
	/// One "key : value" line per entry, grouped int, float, bool, then string, each in its
	/// dictionary's enumeration order.
	/// </summary>
	public string GetAnalyticsReport()
	{
		string analyticsReport = "GRAVITY ANALYTICS: \n";

		foreach ( string key in intData.Keys)
		{
			analyticsReport += "\n" + key + " : " + intData [key];
		}
		foreach ( string key in floatData.Keys)
		{
			analyticsReport += "\n" + key + " : " + floatData [key];
		}
		foreach ( string key in boolData.Keys)
		{
			analyticsReport += "\n" + key + " : " + boolData [key];
		}
		foreach ( string key in stringData.Keys)
		{
			analyticsReport += "\n" + key + " : " + stringData [key];
		}

		return analyticsReport;
	}

	/// <summary>
	/// Probes baseKey plus 0, 1 and so on up to one less than the total number of string entries,
	/// keeping found values in index order and skipping gaps. An entry is returned only when its
	/// index is below that total; with objectivetype, Created_0 and Created_1 stored, indexes 0 to
	/// 2 are probed and both bombs are returned.
	/// </summary>
	public List<string> GetListStringData (string baseKey)
	{
		List<string> combinedList = new List<string> ();

		for (int i = 0; i < this.stringData.Count; i++) {
			string key = baseKey + i.ToString ();
			if (this.stringData.ContainsKey (key)) {
				combinedList.Add (this.stringData [key]);
			}
		}

		return combinedList;
	}

	public List<string> GetBombsCreated()
	{
		return GetListStringData (GravityAnalyticsKeys.KEY_CREATED);
	}

	public List<string> GetBombsTriggered()
	{
		return GetListStringData (GravityAnalyticsKeys.KEY_TRIGGERED);
	}

	/// <summary>
	/// For totals of 10 or more the result is acquired/total clamped to 0..1. For totals above 1
	/// and below 10, exactly floor(total * 0.9) reports 0.9 and anything above it 1: with total 5,
	/// floor(4.5) = 4, so 4 gives 0.9, 5 gives 1 and 3 gives 0.6. The match uses exact float
	/// equality, so only whole-number counts hit it.
	/// </summary>
	public float GetObjectivePercentageComplete(float acquiredObjectives, float totalObjectives)
	{
		float percentageComplete = 0f;

		if (totalObjectives < 10f) {
			// If total objectives is 1 or less, return 1.0f if at least 1 was acquired, otherwise 0.9f
			if (totalObjectives <= 1f) {

				if (acquiredObjectives < 1f)
					percentageComplete = 0.9f;
				else
					percentageComplete = 1f;

			} else {

				// Since we are always rounding up, we want the matching floored value to give 90% (so that it doesn't land on 100%)
				float flooredMatch = Mathf.Floor(totalObjectives * 0.9f);

				// No special case for returning 100% - that should always be expected anyway if it ends up there
				if(acquiredObjectives == flooredMatch)
					percentageComplete = 0.9f;
				else if(acquiredObjectives > flooredMatch)
					percentageComplete = 1f;
				else
					percentageComplete = Mathf.Clamp (acquiredObjectives / totalObjectives, 0f, 1f);

			}
		} else {
			percentageComplete = Mathf.Clamp (acquiredObjectives / totalObjectives, 0f, 1f);
		}

		return percentageComplete;
	}

	/// <summary>
	/// Throws KeyNotFoundException for any ObjectiveType outside the seven registered in the
	/// constructor.
	/// </summary>
	public string GetReferenceObjectiveType( ObjectiveType objectiveType )
	{
		return this.objectiveTypeData [objectiveType];
	}

}
