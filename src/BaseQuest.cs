/*
 * Holds the data and checks shared by main and side quests: identity, display text, giver, icon,
 * an optional level, flags and an ordered list of prerequisites. SetBaseData fills the common
 * fields in one call. Subclasses set questType in their constructors and supply the reward,
 * counter and achievement logic through the abstract members. HasAchievedPrerequisites links the
 * prerequisite list to level progression and to other quests looked up through
 * QuestTableDirectory, so a prerequisite quest's own IsQuestAchieved decides whether this quest
 * unlocks.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class BaseQuest
{
    //constants
    public const string MAIN_QUEST_ID_PREFIX = "MAIN_QUEST_";
    /// <summary>
    /// Both prefixes are matched with Contains in HasAchievedPrerequisites, so an ID such as
    /// MAIN_QUEST_0003 is looked up among main quests and SIDE_QUEST_0003 among side quests.
    /// </summary>
    public const string SIDE_QUEST_ID_PREFIX = "SIDE_QUEST_";

    public enum QuestType
    {
        MAIN_QUEST, SIDE_QUEST
    }

    public enum QuestGiverEnum
    {
        TUTORIAL_MASCOT,
        MOTHER_DRAGON,
        BUTCHER,
        BANDIT_GIRL,
        BANDIT_BOY,
        FARM_FEMALE_VILLAGER,
        FARM_MALE_VILLAGER,
        SOLDIER,
        BARBARIANETTE,
        KING,
        BLACKSMITH,
        KNIGHT,
        MAYOR,
        TOWN_FEMALE_VILLAGER,
        TOWN_MALE_VILLAGER,
        DOUG
    }

    public enum ChapterEnum
    {
        /// <summary>
        /// Numbering starts at 1, so casting a member to int gives the chapter number itself: CH_1
        /// gives 1 and CH_5 gives 5.
        /// </summary>
        CH_1 = 1,
        CH_2,
        CH_3,
        CH_4,
        CH_5,
    }
    

    //variables
    protected string questID = string.Empty;
    protected string questIconName = "barrel";

    protected string title = string.Empty;
    protected string questDescription = string.Empty;
    protected string questDialog = string.Empty;
    
    protected QuestType questType;
    protected QuestGiverEnum questGiverType;

    protected List<QuestPrerequisite> prerequisiteList = new List<QuestPrerequisite>();
    /// <summary>
    /// Zero means no specific level; HasSpecificLevel is true only for values above zero.
    /// </summary>
    protected int specificLevel = 0;

    protected bool isOneTimeQuest = false;
    protected bool isPresetQuest = false;

    //helper variables
    protected int selectedQuestPrereqIndex = 0;
    protected int selectedQuestIconIndex = 0;

    //properties
    public bool HasPrerequisite()
    {
        return prerequisiteList.Count > 0;
    }

    public string GetQuestID()
    {
        return questID;
    }
    public string GetTitle()
    {
        return title;
    }
    public QuestGiverEnum GetQuestGiverType()
    {
        return questGiverType;
    }
    public string GetQuestDescription()
    {
        return questDescription;
    }
    public string GetQuestDialog()
    {
        return questDialog;
    }

    //methods
    public void SetBaseData(string questID, string questIconName, string title, QuestGiverEnum questGiverType, 
        string questDescription, string questDialog, int specificLevel, bool isOneTime = false, bool isPreset = false)
    {
        this.questID = questID;
        this.questIconName = questIconName;
        this.title = title;
        this.questGiverType = questGiverType;
        this.questDescription = questDescription;
        this.questDialog = questDialog;
        this.specificLevel = specificLevel;

        this.isOneTimeQuest = isOneTime;
        this.isPresetQuest = isPreset;
    }

    public QuestPrerequisite CreateNewPrerequisite()
    {
        // New prerequisites start as a minimum-level requirement, and QuestPrerequisite's minimum
        // defaults to 0, so a fresh one passes whenever the adjusted last unlocked level is zero
        // or more.
        QuestPrerequisite newPrereq = new QuestPrerequisite(QuestPrerequisite.RequirementType.MINIMUM_LEVEL);
        prerequisiteList.Add(newPrereq);
        return newPrereq;
    }

    public void DeletePrerequisite(int index)
    {
        // The index is not range-checked here, so an out-of-range value raises the list's
        // ArgumentOutOfRangeException.
        prerequisiteList.RemoveAt(index);
    }

    public QuestPrerequisite GetPrerequisite(int index)
    {
        return prerequisiteList[index];
    }

    public bool HasAchievedPrerequisites()
    {
        // Every prerequisite must pass: the loop returns false at the first failure, and an empty
        // list yields true.
        for (int i = 0; i < prerequisiteList.Count; i++)
        {
            QuestPrerequisite thisPrerequisite = prerequisiteList[i];

            if (thisPrerequisite.GetRequirementType() == QuestPrerequisite.RequirementType.MINIMUM_LEVEL)
            {
                int lastUnlockedLvl = LevelProgressionManager.Instance.GetLastUnlockedLevel();
                // The last unlocked level goes through ChapterGatePrevLevel before the comparison,
                // so the adjusted value is checked rather than the raw one; a minimum of 20 fails
                // while the adjusted level is 19.
                lastUnlockedLvl = LevelProgressionManager.Instance.ChapterGatePrevLevel(lastUnlockedLvl);
                if (lastUnlockedLvl < thisPrerequisite.GetMinimumLevel())
                {
                    return false;
                }
            }
            else if (thisPrerequisite.GetRequirementType() == QuestPrerequisite.RequirementType.QUEST_HARD_PREREQ)
            {
                string questID = thisPrerequisite.GetRequiredQuestID();
                BaseQuest prereqQuest = null;

                // The table to search is chosen from the prefix found inside the required ID.
                if (questID.Contains(BaseQuest.MAIN_QUEST_ID_PREFIX) == true)
                {
                    prereqQuest = QuestTableDirectory.Instance.GetMainQuestWithID(questID);
                }
                else if(questID.Contains(BaseQuest.SIDE_QUEST_ID_PREFIX) == true)
                {
                    prereqQuest = QuestTableDirectory.Instance.GetSideQuestWithID(questID);
                }

                // A hard prerequisite passes only once the referenced quest reports itself
                // achieved through its own counter logic.
                if (prereqQuest.IsQuestAchieved() == false)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public int GetPrerequisiteCount()
    {
        return prerequisiteList.Count;
    }

    public void SaveSelectedQuestPrereqIndex(int index)
    {
        selectedQuestPrereqIndex = index;
    }

    public int GetSelectedQuestPrepreqIndex()
    {
        return selectedQuestPrereqIndex;
    }

    public void SaveSelectedQuestIconIndex(int index)
    {
        selectedQuestIconIndex = index;
    }

    public int GetSelectedQuestIconIndex()
    {
        return selectedQuestIconIndex;
    }

    public QuestType GetQuestType()
    {
        return questType;
    }

    public string GetQuestIconName()
    {
        return questIconName;
    }

    public bool HasSpecificLevel()
    {
        return specificLevel > 0;
    }

    public int GetSpecificLevel()
    {
        return specificLevel;
    }

    public bool IsOneTime()
    {
        return isOneTimeQuest;
    }

    public bool IsPreset()
    {
        return isPresetQuest;
    }

    /// <summary>
    /// Subclasses fill questID from QuestTableDirectory, replacing the zero-numbered ID their
    /// constructors assign.
    /// </summary>
    public abstract void SetQuestIDBasedFromCount();

    public abstract bool IsQuestAchieved();

    public abstract QuestReward GetReward();

    public abstract QuestCounter GetCounter();
}
