/*
 * Turns accumulated game metrics into quest progress. The constructor builds a table that maps
 * counting types to metric key strings, but only once the last unlocked level reaches 9.
 * UpdateQuestProgress looks up the counter's metric total through GameTotalMetrics and adds it.
 * Counting types that need level or star data go to ResolveSpecialCases instead. HandleQuestEvent
 * is a separate, direct path that adds a reported count when the event's type matches the quest
 * counter's type.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestProgressTracker
{
    /// <summary>
    /// The key is a counting type and the value is the metric name passed to
    /// GameTotalMetrics.GetTotalMetric. Each value is a prefix constant joined to an enum member
    /// name or a fixed suffix, so renaming a BlockerType, BombType or CollectibleType member
    /// changes the key that is looked up.
    /// </summary>
    private Dictionary<QuestCounter.CountingType, string> counterMetricsTable = new Dictionary<QuestCounter.CountingType, string>();
    
    public QuestProgressTracker()
    {
        InitializeTable();
    }

    private void InitializeTable()
    {
        int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        // Below level 9 the table stays empty, so every counting type goes through
        // ResolveSpecialCases, and types handled only by the table reach the error log in
        // UpdateQuestCounter.
        if(lastUnlockedLevel < 9)
        {
            return;
        }
        
        // Dictionary.Add throws on a repeated key, so each counting type may appear only once in
        // this list.
        counterMetricsTable.Add(QuestCounter.CountingType.CLEAR_SICKNESS, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.IMPURITY_SICKNESS.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.CLEAR_WEB, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.IMPURITY_WEB.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.COLLECT_DRAGON_AIR, QuestMetricNames.DRAGONS_COLLECTED_ + "air");
        counterMetricsTable.Add(QuestCounter.CountingType.COLLECT_DRAGON_FAIRY, QuestMetricNames.DRAGONS_COLLECTED_ + "fairy");
        counterMetricsTable.Add(QuestCounter.CountingType.COLLECT_DRAGON_FIRE, QuestMetricNames.DRAGONS_COLLECTED_ + "fire");
        counterMetricsTable.Add(QuestCounter.CountingType.COLLECT_DRAGON_GHOST, QuestMetricNames.DRAGONS_COLLECTED_ + "ghost");
        counterMetricsTable.Add(QuestCounter.CountingType.COLLECT_DRAGON_LIGHTNING, QuestMetricNames.DRAGONS_COLLECTED_ + "lightning");
        counterMetricsTable.Add(QuestCounter.CountingType.COLLECT_DRAGON_WATER, QuestMetricNames.DRAGONS_COLLECTED_ + "water");
        counterMetricsTable.Add(QuestCounter.CountingType.COLLECT_GEM, QuestMetricNames.DIAMONDS_COLLECTED);
        counterMetricsTable.Add(QuestCounter.CountingType.COLLECT_MEAT, QuestMetricNames.COLLECTED_OBJECTS + CollectibleType.HAM.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.CREATE_AREA_BOMB, QuestMetricNames.BOMBS_CREATED_ + BombType.AREA_BOMB.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.CREATE_LINE_BOMB, QuestMetricNames.BOMBS_CREATED_ + BombType.LINE_BOMB.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.CREATE_COLOR_BOMB, QuestMetricNames.BOMBS_CREATED_ + BombType.COLOR_BOMB.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.DESTROY_BANDIT, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.BANDIT.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.DESTROY_BARREL, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.WOOD_BARREL.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.DESTROY_ROTTEN_MEAT, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.ROTTEN_MEAT.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.DESTROY_WOOD_BOX, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.WOOD_BOX.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.DESTROY_WOOD_LINE, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.WOOD_LINE.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.REMOVE_BUCKET, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.IMPURITY_HELMET.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.REMOVE_CAGE, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.IMPURITY_CAGE.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.REMOVE_CONTAGIOUS, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.IMPURITY_CONTAGIOUS.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.DESTROY_STONE_BOX, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.STONE_BOX.ToString());
        counterMetricsTable.Add(QuestCounter.CountingType.DESTROY_STONE_LINE, QuestMetricNames.BLOCKER_COLLECTED_ + BlockerType.STONE_LINE.ToString());
    }
    
    public void UpdateQuestProgress(BaseQuest baseQuest)
    {
        QuestCounter questCounter = baseQuest.GetCounter();
        UpdateQuestCounter(questCounter);
    }

    private void UpdateQuestCounter(QuestCounter questCounter)
    {
        QuestCounter.CountingType countingType = questCounter.GetCountingType();
        // Table entries pass the metric total to AddProgress, unlike GATHERED_STARS below, which
        // uses SetProgress.
        if(counterMetricsTable.ContainsKey(countingType))
        {
            int metricValue = GameTotalMetrics.GetTotalMetric(counterMetricsTable[countingType]);
            Debug.Log("Quest counting type: " + countingType + " Progress retrieved: " + metricValue);
            questCounter.AddProgress(metricValue);
        }
        else if(!ResolveSpecialCases(questCounter))
        {
            Debug.LogError(countingType + " not found in progress tracker table and has no special resolve case!");
        }
    }

    /// <summary>
    /// Returns whether this method handles the counting type; false makes the caller log an error.
    /// Progress can stay unchanged even when true is returned, for example LEVELS_PLAYED when the
    /// level was not passed.
    /// </summary>
    private bool ResolveSpecialCases(QuestCounter questCounter)
    {
        QuestCounter.CountingType countingType = questCounter.GetCountingType();
        bool hasSpecialCase = false;
        
        int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
        switch(countingType)
        {
            case QuestCounter.CountingType.LEVELS_PLAYED:
                // Counts only when the level just played is the last unlocked level and was
                // passed, so replaying an earlier level adds nothing. When that level is 2, the
                // counter gets 2 instead of 1.
                if(lastUnlockedLevel == currentLevel && GameEndHandler.Instance.HasPassedLevel())
                {
                    if(lastUnlockedLevel == 2)
                    {
                        questCounter.AddProgress(2);
                    }
                    else
                    {
                        questCounter.AddProgress(1);
                    }
                }
                hasSpecialCase = true;
                break;
            case QuestCounter.CountingType.CREATE_CUBE_CHAIN:
                // Below level 9 this case leaves hasSpecialCase false, so the caller logs an
                // error.
                if(lastUnlockedLevel >= 9) // this is the level where quests activate
                {
                    // The metric key includes the count limit: with a limit of 5 it is
                    // DRAGONS_CHAIN_COMBOS followed by "5". Any positive total then adds the full
                    // limit at once.
                    int createdCubeChainTimes = GameTotalMetrics.GetTotalMetric(QuestMetricNames.DRAGONS_CHAIN_COMBOS + questCounter.GetCountLimit());
                    if(createdCubeChainTimes > 0)
                    {
                        questCounter.AddProgress(questCounter.GetCountLimit());
                    }
                    hasSpecialCase = true;
                }
                break;
            case QuestCounter.CountingType.GATHERED_STARS:
                int starsCollected = LevelProgressionManager.Instance.GetTotalStarsEarned();
                // SetProgress replaces progress with the lifetime star total instead of adding to
                // it.
                questCounter.SetProgress(starsCollected);
                hasSpecialCase = true;
                break;
            case QuestCounter.CountingType.STARS_EARNED:
                int starsCounted = GameTotalMetrics.GetTotalMetric(QuestMetricNames.STARS_COLLECTED);
                int countLimit = questCounter.GetCountLimit();
                // Nothing is added until the metric reaches the limit. With a limit of 3, a total
                // of 2 adds nothing and a total of 4 adds 4.
                if(starsCounted >= countLimit)
                {
                    questCounter.AddProgress(starsCounted);
                }
                hasSpecialCase = true;
                break;
        }
        return hasSpecialCase;
    }
    
    /// <summary>
    /// Progress grows by countTimes only when the event's counting type equals the quest counter's
    /// type, but the log line is written on every call.
    /// </summary>
    public void HandleQuestEvent(BaseQuest baseQuest, QuestCounter.CountingType countingType, int countTimes)
    {
        QuestCounter questCounter = baseQuest.GetCounter();
        if(questCounter.GetCountingType() == countingType)
        {
            questCounter.AddProgress(countTimes);
        }
        Debug.Log("Reported quest event: " + countingType + " Times: " + countTimes);
    }
}
