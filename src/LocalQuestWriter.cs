/*
 * Turns quest objects into JSON by two routes: player state (active quests, main and side
 * progress) becomes MiniJSON strings stored in PlayerPrefs, while quest definitions become
 * pretty-printed JsonFx files under StreamingAssets. Each writer builds fresh nested dictionaries
 * from the tables it is given and writes the whole result in one call. Main and side definition
 * writers share PopulateQuestPrerequisites. Side-quest writers walk reward/counter pairs by index,
 * so the progress entry and the definition entry for the same pair carry the same index key.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using JsonFx.Json;
public class LocalQuestWriter : QuestWriter {
	public const string STREAM_PATH = "GCData/QuestsData/";
	/// <summary>
	/// Computed once when the class is first used; the definition writers append a file name to it,
	/// giving &lt;dataPath&gt;/StreamingAssets/GCData/QuestsData/mainquests.json for main quests.
	/// </summary>
	public static string BASE_PATH = Application.dataPath + "/StreamingAssets/" + STREAM_PATH;
	
	public const string MAIN_QUESTS_FILENAME = "mainquests.json";
	public const string SIDE_QUESTS_FILENAME = "sidequests.json";
	
	/// <summary>
	/// Each of these PlayerPrefs keys holds one serialized JSON object string, and each SetString
	/// call replaces the previous value under that key.
	/// </summary>
	public const string ACTIVE_QUESTS_PLAYER_PREFS_KEY 				= "activequests";
	public const string MAIN_QUESTS_PROGRESS_PLAYER_PREFS_KEY 		= "mainquestprogress";
	public const string SIDE_QUESTS_PROGRESS_PLAYER_PREFS_KEY 		= "sidequestprogress";
	
	public const int ACTIVE_MAIN_QUEST_INDEX 	= 0;
	public const int ACTIVE_SIDE_QUEST_1_INDEX 	= 1;
	public const int ACTIVE_SIDE_QUEST_2_INDEX 	= 2;
	
	public LocalQuestWriter() : base() {}
	
	/**
	 * Writes the active quests for the the next sesssion. 
	 * JSON stored in PlayerPrefs, under the key 'activequests'
	 */
	public override void StoreActiveQuests( MainQuest mainQuest, SideQuest[] sideQuestList ) {
		// A null main quest writes nothing and leaves any earlier active-quest string in
		// PlayerPrefs as it was; sideQuestList itself must not be null because its Length is read.
		if( mainQuest == null ) {
			return;
		}
		
		// Maps quest ID to a small payload. Dictionary.Add throws on a repeated ID, so a side
		// quest sharing an ID with the main quest or with another side quest aborts the save
		// before anything is written.
		Dictionary<string, Dictionary<string, int> > activeQuestsTable = new Dictionary<string, Dictionary<string, int>>();
		
		//store mainquest, with empty payload
		Dictionary<string, int> contentsTable = new Dictionary<string, int>();
		// The main quest gets an empty payload, so it serializes as {}.
		activeQuestsTable.Add( mainQuest.GetQuestID(), contentsTable );
		
		for( int i = 0; i < sideQuestList.Length; i++ ) {
			// Null slots are skipped and do not appear at all. For example, main "M1" with sides
			// [S1 rolled 2, null, S3 rolled 0] yields
			// {"M1":{},"S1":{"RolledIndex":2},"S3":{"RolledIndex":0}}.
			if( sideQuestList[i] != null ) {
				// A new table per side quest is required; reusing the previous one would make the
				// second RolledIndex Add throw on the duplicate key.
				contentsTable = new Dictionary<string, int>();
				int rolledIndex = sideQuestList[i].GetRolledIndex();
				
				contentsTable.Add( QuestJSONKeys.SIDE_QUESTS_ROLLED_INDEX_KEY, rolledIndex );
				
				activeQuestsTable.Add( sideQuestList[i].GetQuestID(), contentsTable );
			}
		}
		
		// PlayerPrefs keeps the string in memory until PlayerPrefs.Save runs or the application
		// quits normally.
		PlayerPrefs.SetString( 
			ACTIVE_QUESTS_PLAYER_PREFS_KEY,
			Facebook.MiniJSON.Json.Serialize( activeQuestsTable ) 
		);
	}
	
	/**
	 * Writes the user's progress for main quests. String is
	 * stored in PlayerPrefs under the key 'mainquestprogress'
	 */
	public override void SaveMainQuestProgress( Dictionary<string, MainQuest> mainQuestTable ) {
		// Each main quest ID maps to an object holding only CounterProgress and RewardClaimed.
		Dictionary<string, Dictionary<string, object>> valuesTable = new Dictionary<string, Dictionary<string, object>>();
		
		foreach( KeyValuePair<string, MainQuest> entry in mainQuestTable ) {
			Dictionary<string, object> currEntry = new Dictionary<string, object>();
			MainQuest currQuest = entry.Value;
			
			currEntry.Add( QuestJSONKeys.QUEST_COUNTER_PROGRESS_KEY, currQuest.GetCounter().GetProgress() );
			
			// The claimed flag is stored as the lowercase string "true" or "false", not as a JSON
			// boolean, so whatever reads it must compare text.
			currEntry.Add( QuestJSONKeys.QUEST_REWARD_CLAIMED_KEY, currQuest.GetReward().IsClaimed().ToString().ToLower() );
			
			valuesTable.Add( entry.Key, currEntry );
		}
		
		PlayerPrefs.SetString( 
			MAIN_QUESTS_PROGRESS_PLAYER_PREFS_KEY, Facebook.MiniJSON.Json.Serialize( valuesTable )
		);
	}
	
	/**
	 * Writes the user's progress for side quests. JSON String is
	 * stored in PlayerPrefs under the key 'sidequestprogress'
	 */
	public override void SaveSideQuestProgress( Dictionary<string, SideQuest> sideQuestTable ) {
		Dictionary<string, Dictionary<string, object> > valuesTable = new Dictionary<string, Dictionary<string, object>>();
		
		foreach( KeyValuePair<string, SideQuest> entry in sideQuestTable ) {
			Dictionary<string, object> currEntry = new Dictionary<string, object>();
			SideQuest currQuest = entry.Value;
			
			// Side quests carry several reward/counter pairs, so their progress goes into a nested
			// CounterPairs object rather than into flat fields.
			SaveCounterPairs( currQuest, currEntry );
			
			valuesTable.Add( entry.Key, currEntry );
		}
		
		PlayerPrefs.SetString( 
			SIDE_QUESTS_PROGRESS_PLAYER_PREFS_KEY, Facebook.MiniJSON.Json.Serialize( valuesTable )
		);
	}
	
	/// <summary>
	/// Writes each pair's progress and lowercase claimed string under its index as a string key, so
	/// two pairs give {"CounterPairs":{"0":{...},"1":{...}}}. With zero pairs, an empty
	/// CounterPairs object is still added. The index keys match the ones PopulateRewardCounterPairs
	/// writes for the same quest's definitions.
	/// </summary>
	private void SaveCounterPairs( SideQuest sideQuest, Dictionary<string, object> valuesTable ) {
		Dictionary<string, object> rewardCounterPairTemp = new Dictionary<string, object>();
		
		for( int i = 0; i < sideQuest.GetRewardCounterPairCount(); i++ ) {
			Dictionary<string, object> rewardCounterPair = new Dictionary<string, object>();
			
			QuestReward currReward = sideQuest.GetRewardCounterPairAt( i ).questReward;
			QuestCounter currCounter = sideQuest.GetRewardCounterPairAt( i ).questCounter;
			
			rewardCounterPair.Add( QuestJSONKeys.QUEST_COUNTER_PROGRESS_KEY, currCounter.GetProgress() );
			rewardCounterPair.Add( QuestJSONKeys.QUEST_REWARD_CLAIMED_KEY, currReward.IsClaimed().ToString().ToLower() );
			
			rewardCounterPairTemp.Add( i.ToString(), rewardCounterPair );
		}
		
		valuesTable.Add( QuestJSONKeys.SIDE_QUESTS_COUNTER_PAIRS_KEY, rewardCounterPairTemp );
	}
	
	/**
	 * Writes the given data as part of the MainQuests JSON
	 */
	public void SaveMainQuestData( Dictionary<string, MainQuest> mainQuestTable ) {
		Dictionary<string, object> valuesTable = new Dictionary<string, object>();
		
		foreach( KeyValuePair<string, MainQuest> entry in mainQuestTable ) {
			Dictionary<string, object> currEntry = new Dictionary<string, object>();
			MainQuest currQuest = entry.Value;
			
			//ORDER: title, chapterNumber, counterType, counterLimit, rewardType, rewardValue
			currEntry.Add( QuestJSONKeys.QUEST_TITLE_KEY, currQuest.GetTitle() );
			currEntry.Add( QuestJSONKeys.QUEST_CHAPTER_NUM_KEY, currQuest.GetChapterNum() );
			currEntry.Add( QuestJSONKeys.QUEST_ICON_KEY, currQuest.GetQuestIconName() );
			// Enums are stored as their integer values, so reordering the giver, counting or
			// reward enums changes what an existing file means.
			currEntry.Add( QuestJSONKeys.QUEST_GIVER_KEY, (int)currQuest.GetQuestGiverType() );
			currEntry.Add( QuestJSONKeys.QUEST_DESCRIPTION_KEY, currQuest.GetQuestDescription() );
			currEntry.Add( QuestJSONKeys.QUEST_DIALOG_KEY, currQuest.GetQuestDialog() );
			currEntry.Add( QuestJSONKeys.QUEST_SPECIFIC_LEVEL_KEY, currQuest.GetSpecificLevel() );
			currEntry.Add( QuestJSONKeys.QUEST_COUNTER_TYPE_KEY, (int)currQuest.GetCounter().GetCountingType() );
			currEntry.Add( QuestJSONKeys.QUEST_COUNTER_LIMIT_KEY, currQuest.GetCounter().GetCountLimit() );
			currEntry.Add( QuestJSONKeys.QUEST_REWARD_TYPE_KEY, (int)currQuest.GetReward().GetRewardType() );
			currEntry.Add( QuestJSONKeys.QUEST_REWARD_VALUE_KEY, currQuest.GetReward().GetRewardValue() );
			
			// Appends the QuestPrerequisite object to this same entry, after the flat fields.
			PopulateQuestPrerequisites( currQuest, currEntry );
			
			valuesTable.Add( entry.Key, currEntry );
		}
		
		// Pretty printing only adds whitespace, which makes the file readable by hand; the content
		// is unchanged.
		JsonWriterSettings settings = new JsonWriterSettings();
		settings.PrettyPrint = true;
		
		JsonWriter jsonWriter = new JsonWriter( 
			BASE_PATH + MAIN_QUESTS_FILENAME.ToLower(), settings
		);
		
		jsonWriter.Write( valuesTable );
		
		// Flush and Close are needed to push the buffered text to disk and release the file
		// handle; without them the file can be left incomplete or held open.
		jsonWriter.TextWriter.Flush();
		jsonWriter.TextWriter.Close();
		
		Debug.LogWarning( "Saved main quest data" );
	}
	
	/// <summary>
	/// Shared by the main and side definition writers. Each prerequisite is keyed by its index
	/// string and stores PrereqType plus exactly one more field: MinLevel for MINIMUM_LEVEL,
	/// PrevQuestID for any other type. For example, a level-5 requirement followed by a quest
	/// requirement gives {"0":{PrereqType,MinLevel:5},"1":{PrereqType,PrevQuestID}}. An empty
	/// object is written when there are no prerequisites.
	/// </summary>
	private void PopulateQuestPrerequisites( BaseQuest baseQuest, Dictionary<string, object> valuesTable ) {
		Dictionary<string, object> prereqTable = new Dictionary<string, object>();
		
		for( int i = 0; i < baseQuest.GetPrerequisiteCount(); i++ ) {
			Dictionary<string, object> prereqContents = new Dictionary<string, object>();
			
			//Order: prereqType, minLevel, prevQuestID
			
			QuestPrerequisite questPrerequisite = baseQuest.GetPrerequisite( i );
			
			QuestPrerequisite.RequirementType type = questPrerequisite.GetRequirementType();
			
			prereqContents.Add( QuestJSONKeys.QUEST_PREREQ_TYPE_KEY, (int)type );
			
			if( type == QuestPrerequisite.RequirementType.MINIMUM_LEVEL ) {
				prereqContents.Add( QuestJSONKeys.QUEST_MIN_LEVEL_KEY, questPrerequisite.GetMinimumLevel() );
			}
			else {
				prereqContents.Add( QuestJSONKeys.QUEST_PREREQ_QUEST_ID_KEY, questPrerequisite.GetRequiredQuestID() );
			}
			
			prereqTable.Add( i.ToString(), prereqContents );
		}
		
		valuesTable.Add( QuestJSONKeys.QUEST_PREREQ_HEADER_KEY, prereqTable );
	}
	
	/**
	 * Writes the given data as part of the SideQuests JSON
	 */
	public void SaveSideQuestsData( Dictionary<string, SideQuest> sideQuestTable ) {
		Dictionary<string, object> valuesTable = new Dictionary<string, object>();
		
		foreach( KeyValuePair<string, SideQuest> entry in sideQuestTable ) {
			Dictionary<string, object> currEntry = new Dictionary<string, object>();
			SideQuest currQuest = entry.Value;
			
			currEntry.Add( QuestJSONKeys.QUEST_TITLE_KEY, currQuest.GetTitle() );
			currEntry.Add( QuestJSONKeys.QUEST_ICON_KEY, currQuest.GetQuestIconName() );
			currEntry.Add( QuestJSONKeys.QUEST_GIVER_KEY, (int)currQuest.GetQuestGiverType() );
			currEntry.Add( QuestJSONKeys.QUEST_DESCRIPTION_KEY, currQuest.GetQuestDescription() );
			currEntry.Add( QuestJSONKeys.QUEST_DIALOG_KEY, currQuest.GetQuestDialog() );
			
			currEntry.Add( QuestJSONKeys.QUEST_SPECIFIC_LEVEL_KEY, currQuest.GetSpecificLevel() );
			// The quest-level counter type comes from GetRealCountingType; each pair below also
			// records its own counter type.
			currEntry.Add( QuestJSONKeys.QUEST_COUNTER_TYPE_KEY, (int)currQuest.GetRealCountingType() );
			
			// These flags go in as real JSON booleans, unlike the lowercase strings the progress
			// writers store.
			currEntry.Add( QuestJSONKeys.QUEST_IS_ONE_TIME_KEY, currQuest.IsOneTime() );
			currEntry.Add( QuestJSONKeys.QUEST_IS_PRESET_KEY, currQuest.IsPreset() );
			
			PopulateRewardCounterPairs( currQuest, currEntry );
			PopulateQuestPrerequisites( currQuest, currEntry );
			
			valuesTable.Add( entry.Key, currEntry );
		}
		
		JsonWriterSettings settings = new JsonWriterSettings();
		settings.PrettyPrint = true;
		
		JsonWriter jsonWriter = new JsonWriter( 
			BASE_PATH + SIDE_QUESTS_FILENAME.ToLower(), settings
		);
		
		jsonWriter.Write( valuesTable );
		
		jsonWriter.TextWriter.Flush();
		jsonWriter.TextWriter.Close();
		
		Debug.LogWarning( "Saved side quest data" );
	}
	
	/// <summary>
	/// Stores the fixed definition of each pair (counter type, limit, reward type, reward value and
	/// skip cost) under the same index keys SaveCounterPairs uses for that pair's progress.
	/// </summary>
	private void PopulateRewardCounterPairs( SideQuest sideQuest, Dictionary<string, object> valuesTable ) {
		Dictionary<string, object> rewardCounterPairTemp = new Dictionary<string, object>();
		
		for( int i = 0; i < sideQuest.GetRewardCounterPairCount(); i++ ) {
			Dictionary<string, object> rewardCounterPair = new Dictionary<string, object>();
			
			//ORDER: type, challenge, reward, rewardvalue
			QuestReward currReward = sideQuest.GetRewardCounterPairAt( i ).questReward;
			QuestCounter currCounter = sideQuest.GetRewardCounterPairAt( i ).questCounter;
			
			rewardCounterPair.Add( QuestJSONKeys.QUEST_COUNTER_TYPE_KEY, (int)currCounter.GetCountingType() );
			rewardCounterPair.Add( QuestJSONKeys.QUEST_COUNTER_LIMIT_KEY, currCounter.GetCountLimit() );
			rewardCounterPair.Add( QuestJSONKeys.QUEST_REWARD_TYPE_KEY, (int)currReward.GetRewardType() );
			rewardCounterPair.Add( QuestJSONKeys.QUEST_REWARD_VALUE_KEY, currReward.GetRewardValue() );
			rewardCounterPair.Add( QuestJSONKeys.QUEST_SKIP_COST_KEY, currCounter.GetSkipCost() );
			
			rewardCounterPairTemp.Add( i.ToString(), rewardCounterPair );
		}
		
		valuesTable.Add( QuestJSONKeys.SIDE_QUESTS_COUNTER_PAIRS_KEY, rewardCounterPairTemp );
	}
}
