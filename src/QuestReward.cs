/*
 * Holds one quest reward: its type, its amount and whether it has been claimed or skipped.
 * SetNewData resets all four, clearing skipped even when an instance is reused.
 */
using UnityEngine;

public class QuestReward
{
    public enum RewardType
    {
        //these 2 are queued rewards (will give after quest dialog)
        HEARTS, TORCH,
        //boosters 
        AXE_MAIN_BOOSTER, AREA_BOMB_MAIN_BOOSTER, LINE_BOMB_MAIN_BOOSTER, COLOR_BOMB_MAIN_BOOSTER, 
        AREA_BOMB_PRE_LEVEL_BOOSTER, LINE_BOMB_PRE_LEVEL_BOOSTER, COLOR_BOMB_PRE_LEVEL_BOOSTER,
        //misc
        GOLD
    }

    //variables
    private RewardType rewardType;
    private int rewardValue;
    private bool claimed;
    private bool skipped;

    //constructor
    public QuestReward(RewardType rewardType, int rewardValue, bool claimed)
    {
        SetNewData(rewardType, rewardValue, claimed);
    }

    //methods
    public bool IsClaimed()
    {
        return claimed;
    }
    public bool IsSkipped()
    {
        return skipped;
    }
    public int GetClaimFlag()
    {
        // Gives the claimed state as a number, 1 when claimed and 0 otherwise.
        if (claimed) //if claimed already
        {
            return 1;
        }
        return 0;
    }

    //getters
    public RewardType GetRewardType()
    {
        return rewardType;
    }
    public int GetRewardTypeIndex()
    {
        // The index follows declaration order, from HEARTS at 0 to GOLD at 9, so reordering the
        // enum changes it.
        return (int)rewardType;
    }
    public int GetRewardValue()
    {
        return rewardValue;
    }

    //setters
    public void MarkAsClaimed()
    {
        // Claiming has no reverse setter here, while skipped can be set and cleared.
        claimed = true;
    }
    public void MarkAsSkipped()
    {
        skipped = true;
    }
    public void MarkAsUnSkipped()
    {
        skipped = false;
    }

    public void SetNewData(RewardType rewardType, int rewardValue, bool claimed)
    {
        this.rewardType = rewardType;
        this.rewardValue = rewardValue;
        this.claimed = claimed;
        this.skipped = false;
    }
}
