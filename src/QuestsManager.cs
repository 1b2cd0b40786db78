/*
 * Keeps the player's current set of active quests: one main quest and an array of side-quest
 * slots, all drawn from QuestTableDirectory. Initialize must run before Instance returns anything.
 * UpdateActiveQuests then restores the saved set from LocalQuestLoader, or rolls a new one, and
 * stores it back through LocalQuestWriter. During play, ReportQuestEvent adds live counts, while
 * ReportQuestProgress applies metric totals through QuestProgressTracker, saves progress and
 * resets the metrics. Claiming a reward or skipping a side quest rolls a replacement and stores
 * the active set again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestsManager
{
    /// <summary>
    /// Slot count used whenever a side-quest array is built from scratch; a restored array keeps
    /// the length it was saved with.
    /// </summary>
    public const int NUM_ACTIVE_SIDE_QUESTS = 2;

    private QuestTableDirectory questTableDir;
    private MainQuest currentActiveQuest;
    /// <summary>
    /// Null entries are empty slots. The array stays null until UpdateActiveQuests runs, so methods
    /// that read its Length need that call first.
    /// </summary>
    private SideQuest[] sideQuestList;

    private QuestsManager()
    {
        questTableDir = QuestTableDirectory.Instance;
    }
    
    private static QuestsManager sharedInstance = null;

    /// <summary>
    /// Returns null until Initialize has run, because nothing here creates the instance on demand.
    /// </summary>
    public static QuestsManager Instance
    {
        get
        {
            return sharedInstance;
        }
    }

    /// <summary>
    /// Replaces any earlier instance and resets the game total metrics, so totals gathered before
    /// this call are dropped.
    /// </summary>
    public static void Initialize()
    {
        sharedInstance = new QuestsManager();
        GameTotalMetrics.ResetTotalMetrics();
    }

    public void UpdateActiveQuests()
    {
        RetrieveActiveQuests();
    }
    
    /// <summary>
    /// Restores or builds the active set and then always stores it back, so after each call the
    /// saved set matches what is in memory.
    /// </summary>
    private void RetrieveActiveQuests()
    {
        LocalQuestLoader localLoader = new LocalQuestLoader();
        QuestProgressBundle[] activeQuestBundles = localLoader.LoadActiveQuests();
        if(activeQuestBundles != null)
        {
            // Restoring can already roll a new main quest when the saved quest's reward was
            // claimed (see CheckQuestRewardStatus).
            UpdateActiveQuestsFromData(activeQuestBundles);
            int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
            int chapterNum = LevelProgressionManager.Instance.DetermineChapterNumber(lastUnlockedLevel);

            // A restored main quest that is not yet achieved is rolled again as well.
            // RollNewMainQuest can pick the same quest, because it takes the first eligible key in
            // the chapter.
            if(IsMainQuestSuitableForReroll())
            {
                RollNewMainQuest();
            }
            
            // Side slots are rebuilt only when no side quest was saved at all; a partly filled
            // saved list is kept as it is.
            if(sideQuestList.Length == 0)
            {
                sideQuestList = new SideQuest[NUM_ACTIVE_SIDE_QUESTS];
                for(int i = 0; i < sideQuestList.Length; i++)
                {
                    RollNewSideQuest(i);
                }
            }
        }
        else
        {
            // With no saved data, start with a fresh main quest and fill each side slot.
            RollNewMainQuest();
            sideQuestList = new SideQuest[NUM_ACTIVE_SIDE_QUESTS];
            for(int i = 0; i < sideQuestList.Length; i++)
            {
                RollNewSideQuest(i);
            }
        }

        LocalQuestWriter localWriter = new LocalQuestWriter();
        localWriter.StoreActiveQuests(currentActiveQuest, sideQuestList);
    }

    /// <summary>
    /// Returns false only for a main quest that is achieved but whose reward is still unclaimed, so
    /// that quest stays until it is claimed. Any other state allows a new roll.
    /// </summary>
    private bool IsMainQuestSuitableForReroll()
    {
        if(currentActiveQuest == null)
        {
            return true;
        }
        if(currentActiveQuest.IsQuestAchieved() && currentActiveQuest.GetReward().IsClaimed())
        {
            return true;
        }
        if(currentActiveQuest.IsQuestAchieved())
        {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Picks the first main quest in the last unlocked level's chapter that is not achieved and has
    /// its prerequisites met. If none qualifies, the main quest stays null.
    /// </summary>
    private void RollNewMainQuest()
    {
        currentActiveQuest = null;
        
        int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        int chapterNum = LevelProgressionManager.Instance.DetermineChapterNumber(lastUnlockedLevel);

        string[] mainQuestKeys = questTableDir.GetMainQuestKeys(chapterNum);

        for(int i = 0; i < mainQuestKeys.Length; i++)
        {
            MainQuest mainQuest = questTableDir.GetMainQuestWithID(mainQuestKeys[i]);
            if(!mainQuest.IsQuestAchieved() && mainQuest.HasAchievedPrerequisites())
            {
                currentActiveQuest = mainQuest;
                break;
            }
        }
    }

    private void RollNewSideQuest(int index)
    {
        // Clearing the slot first means its previous quest no longer counts as active, so
        // IsSideQuestActive does not block it during this draw.
        sideQuestList[index] = null;

        string[] sideQuestDrawPool = questTableDir.GetAllSideQuestKeys();
        int randomDraw = UnityEngine.Random.Range(0, sideQuestDrawPool.Length);
       
        int tryCount = 0;
        int tryLimit = 20;
        
        SideQuest sideQuest = null;

        // An available preset quest takes priority over random draws.
        SideQuest presetSideQuest = CheckIfPresetSideQuestAvailable();
        if(presetSideQuest != null)
        {
            sideQuest = presetSideQuest;
        }
        else
        {
            // sideQuest starts as null, which counts as unusable, so at least one draw is always
            // made. Each draw picks uniformly from all side quest keys, including keys already
            // rejected.
            while(IsSideQuestSuitableForReroll(sideQuest) && tryCount < tryLimit)
            {
                tryCount++;
                randomDraw = UnityEngine.Random.Range(0, sideQuestDrawPool.Length);
                sideQuest = questTableDir.GetSideQuestWithID(sideQuestDrawPool[randomDraw]);
            }
        
            // After 20 failed draws, skip marks are cleared and the roll restarts while a preset
            // quest or a suitable draw is left; else the slot stays empty.
            if(tryCount == tryLimit)
            {
                sideQuest = null;
                // Clearing skip marks only affects the preset check, which ignores skipped
                // rewards; random draws never look at skip marks.
                MarkAsUnSkippedAllSideQuest();
                if(CheckIfPresetSideQuestAvailable() != null
                   || Array.Exists(sideQuestDrawPool, key => !IsSideQuestSuitableForReroll(questTableDir.GetSideQuestWithID(key))))
                {
                    RollNewSideQuest(index);
                }
                return;
            }
        }
        
        if(sideQuest != null)
        {
            sideQuestList[index] = sideQuest;
            // A newly placed side quest rolls its tier here, whereas restored quests get their
            // saved rolled index in UpdateActiveQuestsFromData.
            sideQuestList[index].RollRandomTier();
        }
    }
    
    /// <summary>
    /// True means the candidate cannot be used: it is null, its prerequisites are unmet, it is
    /// one-time with a claimed reward, or it already occupies a slot. A repeatable quest whose
    /// reward was claimed stays usable.
    /// </summary>
    private bool IsSideQuestSuitableForReroll(SideQuest sideQuest)
    {
        if(sideQuest == null)
        {
            return true;
        }
        if(!sideQuest.HasAchievedPrerequisites())
        {
            return true;
        }
        if(sideQuest.IsOneTime() && sideQuest.GetReward().IsClaimed())
        {
            return true;
        }
        if(IsSideQuestActive(sideQuest.GetQuestID()))
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Returns the first preset side quest whose reward is neither claimed nor skipped and that is
    /// not in a slot, or null if there is none; the order follows the key array from
    /// QuestTableDirectory.
    /// </summary>
    private SideQuest CheckIfPresetSideQuestAvailable()
    {
        string[] sideQuestKeys = questTableDir.GetAllSideQuestKeys();
        SideQuest presetSideQuest = null;
        
        for(int i = 0; i < sideQuestKeys.Length; i++)
        {
            SideQuest sideQuest = questTableDir.GetSideQuestWithID(sideQuestKeys[i]);
            if(sideQuest.IsPreset() 
               && !sideQuest.GetReward().IsClaimed() 
               && !sideQuest.GetReward().IsSkipped() 
               && !IsSideQuestActive(sideQuest.GetQuestID()))
            {
                presetSideQuest = sideQuest;
                break;
            }
        }
        
        return presetSideQuest;
    }

    private void MarkAsUnSkippedAllSideQuest()
    {
        string[] sideQuestKeys = questTableDir.GetAllSideQuestKeys();
        for(int i = 0; i < sideQuestKeys.Length; i++)
        {
            questTableDir.GetSideQuestWithID(sideQuestKeys[i]).GetReward().MarkAsUnSkipped();
        }
    }
    
    /// <summary>
    /// Compares by ID and passes over empty slots.
    /// </summary>
    private bool IsSideQuestActive(string sideQuestID)
    {
        for(int i = 0; i < sideQuestList.Length; i++)
        {
            if(sideQuestList[i] != null && sideQuestList[i].GetQuestID() == sideQuestID)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// IDs are classified by substring after upper-casing, so case does not matter here, but the
    /// table lookup still uses the ID as saved. If several main bundles appear the last one wins,
    /// and IDs matching neither prefix are ignored.
    /// </summary>
    private void UpdateActiveQuestsFromData(QuestProgressBundle[] questProgressList)
    {
        List<SideQuest> activeSideQuests = new List<SideQuest>();
        for(int i = 0; i < questProgressList.Length; i++)
        {
            QuestProgressBundle questBundle = questProgressList[i];
            string questID = questBundle.GetQuestID();

            if(questID.ToUpper().Contains("MAIN_QUEST_"))
            {
                MainQuest mainQuest = questTableDir.GetMainQuestWithID(questID);
                currentActiveQuest = mainQuest;
                CheckQuestRewardStatus(currentActiveQuest);
            }
            else if(questID.ToUpper().Contains("SIDE_QUEST_"))
            {
                SideQuest sideQuest = questTableDir.GetSideQuestWithID(questID);
                // The saved rolled index is restored instead of rolling a new tier.
                sideQuest.SetRolledIndex(questBundle.GetRolledIndex());
                activeSideQuests.Add(sideQuest);
            }
        }
        sideQuestList = activeSideQuests.ToArray();
    }
    
    public MainQuest GetActiveMainQuest()
    {
        return currentActiveQuest;
    }

    /// <summary>
    /// Counts the main quest plus each occupied side slot; a main quest with one of two slots
    /// filled gives 2.
    /// </summary>
    public int GetNumberOfQuests()
    {
        int count = 0;
        if(currentActiveQuest != null)
        {
            count++;
        }
        for(int i = 0; i < sideQuestList.Length; i++)
        {
            if(sideQuestList[i] != null)
            {
                count++;
            }
        }
        return count;
    }
    
    /// <summary>
    /// An index past the end returns null instead of throwing; the index is expected to be
    /// non-negative.
    /// </summary>
    public SideQuest GetSideQuest(int index)
    {
        if(index >= sideQuestList.Length)
        {
            return null;
        }

        return sideQuestList[index];
    }
    
    /// <summary>
    /// Metrics are reset only after every quest has read them, so each report uses the totals
    /// gathered since the previous reset.
    /// </summary>
    public void ReportQuestProgress(int currentPlayedLevel)
    {
        InitiateProgressCheck(currentActiveQuest, currentPlayedLevel);
        for(int i = 0; i < sideQuestList.Length; i++)
        {
            InitiateProgressCheck(sideQuestList[i], currentPlayedLevel);
        }
        GameTotalMetrics.ResetTotalMetrics();
    }

    /// <summary>
    /// A quest tied to a specific level is updated only when that level was the one played; other
    /// quests update on every report. Each update builds a new QuestProgressTracker and saves
    /// progress for all quests.
    /// </summary>
    private void InitiateProgressCheck(BaseQuest baseQuest, int currentPlayedLevel)
    {
        if(baseQuest == null)
        {
            return;
        }
        
        if(baseQuest.HasSpecificLevel())
        {
            if(baseQuest.GetSpecificLevel() == currentPlayedLevel)
            {
                QuestProgressTracker questTracker = new QuestProgressTracker();
                questTracker.UpdateQuestProgress(baseQuest);
                questTableDir.InitiateProgressSave();
            }
            else
            {
                Debug.Log("SKIPPED QUEST CHECKING. " + baseQuest.GetQuestID() + " has specific level tracking at " + baseQuest.GetSpecificLevel());
            }
        }
        else if(!baseQuest.HasSpecificLevel())
        {
            QuestProgressTracker questTracker = new QuestProgressTracker();
            questTracker.UpdateQuestProgress(baseQuest);
            questTableDir.InitiateProgressSave();
        }
    }

    public bool IsAvailableCompleteQuest()
    {
        MainQuest mainQuest = GetActiveMainQuest();
        if(mainQuest != null && mainQuest.IsQuestAchieved())
        {
            return true;
        }

        for(int i = 0; i < sideQuestList.Length; i++)
        {
            if(sideQuestList[i] != null && sideQuestList[i].IsQuestAchieved())
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Unlike ReportQuestProgress, nothing is saved here, so this progress stays in memory until a
    /// later save.
    /// </summary>
    public void ReportQuestEvent(QuestCounter.CountingType countingType, int countTimes)
    {
        if(currentActiveQuest != null)
        {
            QuestProgressTracker questTracker = new QuestProgressTracker();
            questTracker.HandleQuestEvent(currentActiveQuest, countingType, countTimes);
        }
        
        for(int i = 0; i < sideQuestList.Length; i++)
        {
            SideQuest sideQuest = sideQuestList[i];
            if(sideQuest != null)
            {
                QuestProgressTracker questTracker = new QuestProgressTracker();
                questTracker.HandleQuestEvent(sideQuest, countingType, countTimes);
            }
        }
    }
    
    /// <summary>
    /// Progress is saved first. A main quest is replaced only when its reward is claimed, but a
    /// side quest's slot is refilled whenever a side quest is passed in. That side quest must
    /// occupy a slot so that GetSideQuestIndex can find it.
    /// </summary>
    public void ReportQuestRewardRedeemed(BaseQuest baseQuest)
    {
        questTableDir.InitiateProgressSave();
        if(baseQuest.GetReward().IsClaimed() && baseQuest.GetQuestType() == BaseQuest.QuestType.MAIN_QUEST)
        {
            RollNewMainQuest();
        }
        else if(baseQuest.GetQuestType() == BaseQuest.QuestType.SIDE_QUEST)
        {
            RollNewSideQuest(GetSideQuestIndex((SideQuest) baseQuest));
        }
        
        LocalQuestWriter locWriter = new LocalQuestWriter();
        locWriter.StoreActiveQuests(currentActiveQuest, sideQuestList);

        // Listeners on ON_UPDATE_QUEST_COUNTER are notified after the new set is stored.
        EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_QUEST_COUNTER);
    }

    /// <summary>
    /// Called while restoring: a saved main quest whose reward is already claimed is replaced at
    /// once.
    /// </summary>
    private void CheckQuestRewardStatus(MainQuest mainQuest)
    {
        if(mainQuest.GetReward().IsClaimed())
        {
            RollNewMainQuest();
        }
    }

    public void DebugCheatProgressSave()
    {
        questTableDir.InitiateProgressSave();
    }

    /// <summary>
    /// The reward is marked skipped before the reroll, so CheckIfPresetSideQuestAvailable passes
    /// over this quest if it is a preset, and its progress is reset before the slot is cleared. The
    /// quest must occupy a slot, because its index is used to read the array.
    /// </summary>
    public void SkipSideQuest(SideQuest sideQuest)
    {
        int index = GetSideQuestIndex(sideQuest);
        sideQuest.GetReward().MarkAsSkipped();
        if(sideQuestList[index] != null)
        {
            sideQuestList[index].GetCounter().ResetProgress();
            sideQuestList[index] = null;
        }
        RollNewSideQuest(index);
        questTableDir.InitiateProgressSave();

        LocalQuestWriter locWriter = new LocalQuestWriter();
        locWriter.StoreActiveQuests(currentActiveQuest, sideQuestList);
    }
    
    /// <summary>
    /// Matches by reference and returns the first slot holding the same object, or -1 when no slot
    /// does.
    /// </summary>
    public int GetSideQuestIndex(SideQuest sideQuest)
    {
        int returnIndex = -1;
        for(int i = 0; i < sideQuestList.Length; i++)
        {
            if(sideQuest == sideQuestList[i])
            {
                returnIndex = i;
                break;
            }
        }

        return returnIndex;
    }
}
