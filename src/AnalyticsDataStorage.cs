/*
 * Buffers analytics events in memory and later replays them to the PELRODORAnalytics object owned
 * by AnalyticsManager. Callers either store a whole payload under an event key with AddEventData,
 * or count occurrences of a data key with AddNumericEventData. FireAllRecordedEvents walks the
 * buffer and hands each recognised event key to a private handler. That handler unboxes the values
 * it expects and calls the matching analytics method, and the buffer is emptied afterwards. The
 * single instance is created on demand by GetInstance and survives scene loads, so events recorded
 * in one scene can be fired from another.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsDataStorage : MonoBehaviour
{
	#region INSTANCE
	private static AnalyticsDataStorage instance = null;
	#endregion //INSTANCE

	/// <summary>
	/// The outer key is an EVENT_ constant; the inner key is a DATA_ constant or, for counted
	/// events, any string; the value is boxed. Handlers use exact unboxing casts, so the stored
	/// type must match: a boxed int read with a float cast throws InvalidCastException.
	/// </summary>
	private Dictionary<string, Dictionary<string, System.Object>> dataContainer = new Dictionary<string, Dictionary<string, System.Object>>();
	
	private PELRODORAnalytics pelrodorAnalytics = new PELRODORAnalytics();

	/// <summary>
	/// Gets the get instance.
	/// </summary>
	/// <value>The get instance.</value>
	public  static AnalyticsDataStorage GetInstance
	{
		get {
			// AddComponent runs Awake right away, which assigns instance, so later calls return
			// this same object without creating another.
			if(instance == null) {
				GameObject c = new GameObject("AnalyticsDataStorage");
				c.AddComponent<AnalyticsDataStorage>();
				AnalyticsDataStorage s = c.GetComponent<AnalyticsDataStorage>();
				return s;
			}

			return instance;
		}
	}

	#region UNITY_FUNCTIONS
	void Awake () 
	{
		instance = this;
		DontDestroyOnLoad(this);

        // Replaces the field initialiser's object with the manager's, so these events reach the
        // same analytics object as direct AnalyticsManager calls. GetAnalytics returns whatever
        // Initialize last created, which is null before Initialize has run. A later Initialize
        // call creates a new object that this field does not follow.
        pelrodorAnalytics = AnalyticsManager.Instance.GetAnalytics();
	}

	#endregion //UNITY_FUNCTIONS

    /// <summary>
    /// Creates a new data with event key and storing it to dictionary
    /// </summary>
    /// <param name="eventKey">Event key.</param>
    /// <param name="value">Value.</param>
	public void AddEventData(string eventKey, Dictionary<string, System.Object> value)
	{
		// The first payload for a key is kept: a repeated key leaves the stored dictionary as it
		// was and only logs. The caller's dictionary is stored by reference, so any changes made
		// to it afterwards are what gets fired.
		if(!dataContainer.ContainsKey(eventKey)) {
			dataContainer.Add(eventKey, value);
			LogContent(eventKey, new KeyValuePair<string, Dictionary<string, System.Object>>(eventKey, value));
		} else {
            Debug.Log("[" + eventKey + "] found! Updating content of this key!");
		}
	}
	
    /// <summary>
    /// Adds new data 1 to existing event key
    /// </summary>
    /// <param name="eventKey">Event key.</param>
    /// <param name="dataKey">Data key.</param>
	public void AddNumericEventData(string eventKey, string dataKey)
	{
        // create data if key not found
        if(!dataContainer.ContainsKey(eventKey)) {
            // Counts with boxed ints starting at 1. Example: three calls with the same event key
            // and the data key "swipe" leave {"swipe": 3}, and GameBoardEvent later sends "swipe"
            // three times.
            dataContainer.Add(eventKey,  new Dictionary<string, System.Object>(){
                {dataKey, 1}
            });
            
            LogContent(eventKey, new KeyValuePair<string, Dictionary<string, System.Object>>(eventKey,  new Dictionary<string, System.Object>(){
                {dataKey, 1}
            }));
        } else {

            // update key if key exist but Data key not found
            if(!dataContainer[eventKey].ContainsKey(dataKey)) {
                dataContainer[eventKey].Add(dataKey, 1);

                // Only the newly added data key is logged, not the event's other entries.
                LogContent(eventKey, new KeyValuePair<string, Dictionary<string, System.Object>>(eventKey,  new Dictionary<string, System.Object>(){
                    {dataKey, 1}
                }));

            } else {

                // Assumes the existing value is a boxed int; a value of another type stored by
                // AddEventData under the same keys makes this cast throw.
                int val = (int)dataContainer[eventKey][dataKey];
                dataContainer[eventKey][dataKey] = val + 1;
                Debug.Log("DataKey[" + dataKey + "] already Exist! Updating content Value to: " + dataContainer[eventKey][dataKey]);
            }

        }
	}

    /// <summary>
    /// Cleans the storage.
    /// </summary>
	public void CleanStorage()
	{
		dataContainer.Clear();
	}

    /// <summary>
    /// Retrieves all data.
    /// </summary>
    /// <returns>The all data.</returns>
	public Dictionary<string, Dictionary<string, System.Object>> RetrieveAllData()
	{
		// Returns the live container, not a copy, so callers see later additions and the clearing
		// done by FireAllRecordedEvents.
		return dataContainer;
	}
	
    /// <summary>
    /// Logs the content.
    /// </summary>
    /// <param name="eventString">Event string.</param>
    /// <param name="data">Data.</param>
	private void LogContent(string eventString, KeyValuePair<string, Dictionary<string, System.Object>> data)
	{		
		Debug.Log("Event Name: " + eventString);
        foreach (var eventData in data.Value) {			
            Debug.Log("ContentKey:" + eventData.Key + "| ContentValue:" + eventData.Value);
		}	
	}
    
    /// <summary>
    /// This will fire all recorded events on dictionary including using dictionary content and send it to analytics manager
    /// </summary>
	public void FireAllRecordedEvents()
	{
		Debug.LogWarning("FireAllRecordedEvents");
        // Each key matches at most one branch; keys without a branch are skipped but still cleared
        // at the end. A handler runs before its log. If a handler throws (a missing data key gives
        // KeyNotFoundException, a wrong type gives InvalidCastException), the loop exits before
        // CleanStorage and every buffered event stays in place.
        foreach (KeyValuePair<string, Dictionary<string, System.Object>> eventData in dataContainer) {
			
			if(eventData.Key == AnalyticsDataKeys.EVENT_LEVEL_PLAY_KEY) {                
				PlayLevelEvent(eventData);
				LogContent(eventData.Key, eventData);
			}
			
			if(eventData.Key == AnalyticsDataKeys.EVENT_LEVEL_SUCCESS_KEY) {                
                SuccessLevelEvent(eventData);
				LogContent(eventData.Key, eventData);
			}
			
			if(eventData.Key == AnalyticsDataKeys.EVENT_LEVEL_FAILED_KEY) {                
				FailedLevelEvent(eventData);
				LogContent(eventData.Key, eventData);
			}
			
			if(eventData.Key == AnalyticsDataKeys.EVENT_GAME_BOARD_ACTION_KEY) {				
                GameBoardEvent(eventData);
				LogContent(eventData.Key, eventData);
			}
			
			if(eventData.Key == AnalyticsDataKeys.EVENT_SELECT_GOLD_KEY) {
				SelectGoldEvent(eventData);
				LogContent(eventData.Key, eventData);
			}
			
			if(eventData.Key == AnalyticsDataKeys.EVENT_GET_GOLD_KEY) {
                GetGoldEvent(eventData);
				LogContent(eventData.Key, eventData);
			}
			
			if(eventData.Key == AnalyticsDataKeys.EVENT_SELECT_ITEM_KEY) {
                SelectItemEvent(eventData);
				LogContent(eventData.Key, eventData);
			}
			
			if(eventData.Key == AnalyticsDataKeys.EVENT_GET_ITEM_KEY) {
                GetItemEvent(eventData);
				LogContent(eventData.Key, eventData);
			}

		} // end for

		// finally clean the container
		CleanStorage();
	}	

    private void GameBoardEvent(KeyValuePair<string, Dictionary<string, object>> data)
    {
        // Each data key is an action name and its value is a count, sent as that many separate
        // GameBoardAction calls. Example: {"swipe": 2, "tap": 1} produces three calls, and a count
        // of 0 sends nothing.
        foreach (var eventData in data.Value) {            
            int val = (int)eventData.Value;
            
            for(int i = 0; i < val; i++) {
                this.pelrodorAnalytics.GameBoardAction(eventData.Key.ToString());
            }
        }
        
    }

    private void PlayLevelEvent(KeyValuePair<string, Dictionary<string, object>> data)
    {
        int levelNumber = (int)data.Value[AnalyticsDataKeys.DATA_LEVEL_NUMBER_KEY];
        int levelTarget = (int)data.Value[AnalyticsDataKeys.DATA_LEVEL_TARGET_SCORE_KEY];
        string levelType = (string)data.Value[AnalyticsDataKeys.DATA_LEVEL_TYPE_KEY];
        bool isPlayRetry = (bool)data.Value[AnalyticsDataKeys.DATA_LEVEL_RETRY_KEY];
        // All five data keys must be present; the screen source is stored as an int and converted
        // to the enum here.
        Analytics.ScreenType screenType = (Analytics.ScreenType)(int)data.Value[AnalyticsDataKeys.DATA_SCREEN_SOURCE_KEY];
        this.pelrodorAnalytics.PlayLevel(levelNumber, levelType, levelTarget, isPlayRetry, screenType);

    }
    
    private void FailedLevelEvent(KeyValuePair<string, Dictionary<string, object>> data)
    {
        float percentCompleted = (float)data.Value[AnalyticsDataKeys.DATA_LEVEL_PERCENT_COMPLETED_KEY];
        int score = (int)data.Value[AnalyticsDataKeys.DATA_LEVEL_SCORE_KEY];
        // Level failure is sent with 0 as the third argument, where
        // AnalyticsManager.LevelDesignLevelFailed passes the screen scroll depth.
        this.pelrodorAnalytics.LevelFailed(score, percentCompleted, 0);
    }
    
    private void SuccessLevelEvent(KeyValuePair<string, Dictionary<string, object>> data)
    {
        int score = (int)data.Value[AnalyticsDataKeys.DATA_LEVEL_SCORE_KEY];
        int playCount = (int)data.Value[AnalyticsDataKeys.DATA_LEVEL_PLAY_COUNT_KEY];
        int movesUsed = (int)data.Value[AnalyticsDataKeys.DATA_LEVEL_MOVE_USED_KEY];
        int movesLimit = (int)data.Value[AnalyticsDataKeys.DATA_LEVEL_MOVE_CONSTAINT_KEY];
        // The move limit is sent as a string; the play count goes in the fourth position and 0 in
        // the fifth.
        this.pelrodorAnalytics.LevelSuccess(score, movesUsed, movesLimit.ToString(), playCount, 0);
    }

     /// <summary>
     /// Handles select gold event
     /// </summary>
     /// <param name="data">Data.</param>
    private void SelectGoldEvent(KeyValuePair<string, Dictionary<string, object>> data)
    {
        int goldAmount = (int)data.Value[AnalyticsDataKeys.DATA_GOLD_AMOUNT_KEY];
        this.pelrodorAnalytics.SelectGold(goldAmount);
    }

    /// <summary>
    /// Handles the get gold event
    /// </summary>
    /// <param name="data">Data.</param>
    private void GetGoldEvent(KeyValuePair<string, Dictionary<string, object>> data)
    {        
        int goldAmount = (int)data.Value[AnalyticsDataKeys.DATA_GOLD_AMOUNT_KEY];
        Analytics.ScreenType screen = (Analytics.ScreenType)(int)data.Value[AnalyticsDataKeys.DATA_SCREEN_SOURCE_KEY];
        this.pelrodorAnalytics.GetGold(goldAmount, screen);
    }

    /// <summary>
    /// Handles select item event
    /// </summary>
    /// <param name="data">Data.</param>
    private void SelectItemEvent(KeyValuePair<string, Dictionary<string, object>> data)
    {
        string itemId = (string)data.Value[AnalyticsDataKeys.DATA_ITEM_ID_KEY];
        this.pelrodorAnalytics.SelectItem(itemId);
    }
    
    /// <summary>
    /// Handles get item event
    /// </summary>
    /// <param name="data">Data.</param>
    private void GetItemEvent(KeyValuePair<string, Dictionary<string, object>> data)
    {
        string itemId = (string)data.Value[AnalyticsDataKeys.DATA_ITEM_ID_KEY];
        this.pelrodorAnalytics.GetItem(itemId);
    }
}
