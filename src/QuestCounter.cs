/*
 * Tracks a quest objective as a counting type with progress toward a limit, and the objective is
 * met once progress reaches that limit. Progress can be written in three ways with different
 * rules: UpdateProgress overwrites and caps, AddProgress accumulates and caps, and SetProgress
 * only ever raises the value within 0 to the limit.
 */
using UnityEngine;

public class QuestCounter
{
    public enum CountingType
    {
        //chapter 1
        LEVELS_PLAYED, STARS_EARNED, DESTROY_BARREL, DESTROY_WOOD_LINE = 4, 
        DESTROY_WOOD_BOX, DESTROY_STONE_BOX, DESTROY_STONE_LINE,
        //chapter 2
        DESTROY_BANDIT, DESTROY_ROTTEN_MEAT, CLEAR_WEB, CLEAR_SICKNESS,
        REMOVE_BUCKET, REMOVE_CAGE,
        //chapter 3
        COLLECT_DRAGON_FIRE, COLLECT_DRAGON_AIR, COLLECT_DRAGON_FAIRY, COLLECT_DRAGON_WATER,
        COLLECT_DRAGON_LIGHTNING, COLLECT_DRAGON_GHOST, COLLECT_MEAT, COLLECT_GEM,
        CREATE_AREA_BOMB, CREATE_LINE_BOMB, CREATE_COLOR_BOMB, UNLOCK_CHAPTER_GATE,
        //chapter 4
        SHARE_HEARTS, SEND_TORCHES, SEND_MOVES, INVITE_FRIENDS, REACH_SCORE,
        //chapter 5
        CREATE_CUBE_CHAIN, REMOVE_CONTAGIOUS,
        //special
        GATHERED_STARS
    }

    //variables
    private CountingType countingType;
    private int countLimit;
    private int countProgress;
    private int skipCost; 

    //constructor
    public QuestCounter(CountingType countingType, int countProgress, int countLimit, int skipCost = 0)
    {
        SetNewData(countingType, countProgress, countLimit, skipCost);
    }

    //methods
    public void UpdateProgress(int countProgress)
    {
        this.countProgress = countProgress;
        // Only the upper bound is enforced here: with a limit of 10, a value of 15 becomes 10,
        // while lower values are stored as given.
        if(this.countProgress > this.countLimit)
        {
            this.countProgress = this.countLimit;
        }
    }

    public void AddProgress(int addedValue)
    {
        // With progress 8 and a limit of 10, adding 5 would exceed the limit, so progress is set
        // to 10.
        if (this.countProgress + addedValue <= this.countLimit)
        {
            this.countProgress += addedValue;
        }
        else
        {
            this.countProgress = this.countLimit;
        }
    }

    public void SetProgress(int progressValue)
    {
        // Values that are not above the current progress are ignored, so progress never drops
        // through this method; with progress at 5, SetProgress(3) changes nothing.
        if(progressValue > this.countProgress)
        {
            this.countProgress = Mathf.Clamp(progressValue, 0, this.countLimit);
        }
    }

    public bool HasReachedLimit()
    {
        // A limit of 0 or less counts as reached at once.
        return this.countProgress >= this.countLimit;
    }

    //getters
    public CountingType GetCountingType()
    {
        return this.countingType;
    }

    //setters
    public void SetNewData(CountingType countingType, int countProgress, int countLimit, int skipCost = 0)
    {
        this.countingType = countingType;
        this.countProgress = countProgress;
        this.countLimit = countLimit;
        this.skipCost = skipCost;
    }

    public int GetProgress()
    {
        return countProgress;
    }
    public int GetCountLimit()
    {
        return countLimit;
    }
    public int GetSkipCost()
    {
        return this.skipCost;
    }

    public void ResetProgress()
    {
        countProgress = 0;
    }
}
