/*
 * Defines a side quest as a list of reward and counter tiers, of which one, chosen by rolledIndex,
 * is active. GetReward, GetCounter and IsQuestAchieved all read that tier, so the list must hold
 * an entry at rolledIndex before they are called. realCountingType is stored apart from the tiers'
 * counters. RewardCounterPair binds one reward to one counter.
 */
using System.Collections.Generic;

using UnityEngine;

public class SideQuest : BaseQuest
{
    //variables
    private List<RewardCounterPair> rewardCounterPairList;
    /// <summary>
    /// Starts at 0, so the first tier is active until a roll or SetRolledIndex changes it.
    /// </summary>
    private int rolledIndex;

    private QuestCounter.CountingType realCountingType; //to be used by quests to determine countingType based on specific and general quests

    public SideQuest()
    {
        this.questType = BaseQuest.QuestType.SIDE_QUEST;
        int questIDCount = 0;
        this.questID = BaseQuest.SIDE_QUEST_ID_PREFIX + questIDCount.ToString("0000");
        this.rewardCounterPairList = new List<RewardCounterPair>();
        realCountingType = QuestCounter.CountingType.STARS_EARNED;
    }

    //methods
    public RewardCounterPair CreateNewRewardCounterPair()
    {
        // New tiers default to a reward of 1 gold for playing 1 level, starting from progress 0.
        QuestReward reward = new QuestReward(QuestReward.RewardType.GOLD, 1, false);
        QuestCounter counter = new QuestCounter(QuestCounter.CountingType.LEVELS_PLAYED, 0, 1);

        RewardCounterPair newRewardCounterPair = new RewardCounterPair(reward, counter);
        rewardCounterPairList.Add(newRewardCounterPair);
        return newRewardCounterPair;
    }

    public int GetRewardCounterPairCount()
    {
        return rewardCounterPairList.Count;
    }

    public void DeleteRewardCounterPair(int index)
    {
        rewardCounterPairList.RemoveAt(index);
    }

    public RewardCounterPair GetRewardCounterPairAt(int index)
    {
        return rewardCounterPairList[index];
    }

    public override void SetQuestIDBasedFromCount()
    {
        questID = QuestTableDirectory.Instance.RequestNewSideQuestID();
    }

    public override QuestReward GetReward()
    {
        return rewardCounterPairList[rolledIndex].questReward;
    }

    public override bool IsQuestAchieved()
    {
        return rewardCounterPairList[rolledIndex].questCounter.HasReachedLimit();
    }

    public override QuestCounter GetCounter()
    {
        return rewardCounterPairList[rolledIndex].questCounter;
    }

    public QuestCounter.CountingType GetRealCountingType()
    {
        return realCountingType;
    }

    //methods
    public void SetAdditionalData(QuestCounter.CountingType realCountingType)
    {
        this.realCountingType = realCountingType;
    }

    public void RollRandomTier()
    {
        // Unity's integer Random.Range excludes its upper bound, so three tiers give 0, 1 or 2.
        rolledIndex = Random.Range(0, rewardCounterPairList.Count);
    }

    public void SetRolledIndex(int index)
    {
        // Indices at or beyond the tier count are ignored, and the current tier stays in place.
        if(index < rewardCounterPairList.Count)
        {
            rolledIndex = index;
        }
    }

    public int GetRolledIndex()
    {
        return rolledIndex;
    }
}

public class RewardCounterPair
{
    public QuestReward questReward;
    public QuestCounter questCounter;

    public RewardCounterPair(QuestReward questReward, QuestCounter questCounter)
    {
        this.questReward = questReward;
        this.questCounter = questCounter;
    }
}
