/*
 * Holds every main and side quest definition in two ID-keyed dictionaries behind a shared instance
 * that is created on first use. The private constructor fills both tables from LocalQuestLoader,
 * and Destroy drops the instance so the next Instance access loads them again. Callers add, remove
 * and look up quests by ID and list keys by chapter or in full. Through LocalQuestWriter they can
 * write either the definitions (SaveMainQuests, SaveSideQuests) or the progress of both tables
 * (InitiateProgressSave). QuestsManager uses this directory as its source when it picks active
 * quests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestTableDirectory
{
    /// <summary>
    /// These empty dictionaries are replaced by the loader's results in LoadQuestTable.
    /// </summary>
    private Dictionary<string, MainQuest> mainQuestTable = new Dictionary<string, MainQuest>();
    private Dictionary<string, SideQuest> sideQuestTable = new Dictionary<string, SideQuest>();
    
    private QuestTableDirectory()
    {
        LoadQuestTable();
    }

    private static QuestTableDirectory sharedInstance = null;

    /// <summary>
    /// The first access runs the constructor, which loads both tables, so that first read carries
    /// the loading cost.
    /// </summary>
    public static QuestTableDirectory Instance
    {
        get
        {
            if(sharedInstance == null)
            {
                sharedInstance = new QuestTableDirectory();
            }
            return sharedInstance;
        }
    }

    /// <summary>
    /// Must follow at least one Instance access, because it dereferences sharedInstance directly.
    /// Only the main table is cleared; the next Instance access builds a new directory and reloads
    /// both tables.
    /// </summary>
    public static void Destroy()
    {
        sharedInstance.mainQuestTable.Clear();
        sharedInstance.mainQuestTable = null;
        sharedInstance = null;
    }

    /// <summary>
    /// Calling this again replaces both tables with freshly loaded data, which drops quests that
    /// were added in memory but not saved.
    /// </summary>
    public void LoadQuestTable()
    {
        LocalQuestLoader questLoader = new LocalQuestLoader();
        mainQuestTable = questLoader.LoadMainQuestData();
        sideQuestTable = questLoader.LoadSideQuestsData();
    }
    
    /// <summary>
    /// The quest sets its own ID through SetQuestIDBasedFromCount. If that ID is already a key,
    /// Dictionary.Add throws and the quest is not stored.
    /// </summary>
    public MainQuest CreateNewMainQuest()
    {
        MainQuest newQuest = new MainQuest();
        newQuest.SetQuestIDBasedFromCount();
        mainQuestTable.Add(newQuest.GetQuestID(), newQuest);
        return newQuest;
    }

    /// <summary>
    /// A missing ID is logged rather than thrown.
    /// </summary>
    public void DeleteMainQuest(string questID)
    {
        if(mainQuestTable.ContainsKey(questID))
        {
            mainQuestTable.Remove(questID);
        }
        else
        {
            Debug.LogError(questID + " quest was not found and cannot be deleted.");
        }
    }

    public SideQuest CreateNewSideQuest()
    {
        SideQuest newQuest = new SideQuest();
        newQuest.SetQuestIDBasedFromCount();
        sideQuestTable.Add(newQuest.GetQuestID(), newQuest);
        return newQuest;
    }

    public void DeleteSideQuest(string questID)
    {
        if(sideQuestTable.ContainsKey(questID))
        {
            sideQuestTable.Remove(questID);
        }
        else
        {
            Debug.LogError(questID + " quest was not found and cannot be deleted.");
        }
    }
    
    /// <summary>
    /// Returns the lowest free MAIN_QUEST_ number below the table size, or else the table size,
    /// padded to four digits. With keys 0000, 0001 and 0003 the count is 3; 0000 and 0001 exist, so
    /// MAIN_QUEST_0002 is returned. With keys 0000 to 0002 the loop runs out and MAIN_QUEST_0003 is
    /// returned.
    /// </summary>
    public string RequestNewMainQuestID()
    {
        int count = 0;
        string resultID = string.Empty;

        for(int i = 0; i < mainQuestTable.Count; i++)
        {
            resultID = "MAIN_QUEST_" + count.ToString("0000");
            Debug.LogWarning("Proposed ID: " + resultID);
            if(!mainQuestTable.ContainsKey(resultID))
            {
                return resultID;
            }
            count++;
        }
        resultID = "MAIN_QUEST_" + count.ToString("0000");
        Debug.LogWarning("Proposed ID: " + resultID);
        return resultID;
    }

    /// <summary>
    /// Same search as RequestNewMainQuestID, but over the side table with the SIDE_QUEST_ prefix.
    /// </summary>
    public string RequestNewSideQuestID()
    {
        int count = 0;
        string resultID = string.Empty;

        for(int i = 0; i < sideQuestTable.Count; i++)
        {
            resultID = "SIDE_QUEST_" + count.ToString("0000");
            Debug.LogWarning("Proposed ID: " + resultID);
            if(!sideQuestTable.ContainsKey(resultID))
            {
                return resultID;
            }
            count++;
        }
        resultID = "SIDE_QUEST_" + count.ToString("0000");
        Debug.LogWarning("Proposed ID: " + resultID);
        return resultID;
    }
    
    public int GetMainQuestCount()
    {
        return mainQuestTable.Count;
    }

    public int GetSideQuestCount()
    {
        return sideQuestTable.Count;
    }

    /// <summary>
    /// Returns null and logs an error for an unknown ID, so callers that dereference the result
    /// need a key that is present.
    /// </summary>
    public MainQuest GetMainQuestWithID(string ID)
    {
        if(mainQuestTable.ContainsKey(ID))
        {
            return mainQuestTable[ID];
        }
        Debug.LogError(ID + " quest ID was not found.");
        return null;
    }

    public SideQuest GetSideQuestWithID(string ID)
    {
        if(sideQuestTable.ContainsKey(ID))
        {
            return sideQuestTable[ID];
        }
        Debug.LogError(ID + " quest ID was not found.");
        return null;
    }
    
    /// <summary>
    /// Main quest IDs come first, then side quest IDs, each in dictionary enumeration order.
    /// </summary>
    public string[] GetQuestsIDs()
    {
        List<string> questIDs = new List<string>();
        foreach(MainQuest questValues in mainQuestTable.Values)
        {
            questIDs.Add(questValues.GetQuestID());
        }
        foreach(SideQuest questValues in sideQuestTable.Values)
        {
            questIDs.Add(questValues.GetQuestID());
        }
        return questIDs.ToArray();
    }

    /// <summary>
    /// Writes only the main quest definitions; progress is written through InitiateProgressSave.
    /// </summary>
    public void SaveMainQuests()
    {
        LocalQuestWriter locWriter = new LocalQuestWriter();
        locWriter.SaveMainQuestData(mainQuestTable);
    }

    public void SaveSideQuests()
    {
        LocalQuestWriter locWriter = new LocalQuestWriter();
        locWriter.SaveSideQuestsData(sideQuestTable);
    }
    
    /// <summary>
    /// Writes progress for both tables in one call. QuestsManager calls this after progress
    /// updates, skips and reward redemptions.
    /// </summary>
    public void InitiateProgressSave()
    {
        LocalQuestWriter locWriter = new LocalQuestWriter();
        locWriter.SaveMainQuestProgress(mainQuestTable);
        locWriter.SaveSideQuestProgress(sideQuestTable);
    }

    /// <summary>
    /// Filters main quests by chapter. The result follows dictionary enumeration order, and
    /// RollNewMainQuest takes the first eligible key from it.
    /// </summary>
    public string[] GetMainQuestKeys(int chapterNum)
    {
        List<string> questKeys = new List<string>();
        foreach(KeyValuePair<string, MainQuest> mainQuestEntry in mainQuestTable)
        {
            MainQuest mainQuest = mainQuestEntry.Value;
            if(mainQuest.GetChapterNum() == chapterNum)
            {
                questKeys.Add(mainQuestEntry.Key);
            }
        }
        return questKeys.ToArray();
    }
    
    public string[] GetAllMainQuestKeys()
    {
        List<string> questKeys = new List<string>(mainQuestTable.Keys);
        return questKeys.ToArray();
    }

    public string[] GetAllSideQuestKeys()
    {
        List<string> questKeys = new List<string>(sideQuestTable.Keys);
        return questKeys.ToArray();
    }
}
