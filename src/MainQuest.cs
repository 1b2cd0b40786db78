using UnityEngine;

/// <summary>
/// A quest with a single counter and a single reward. It is achieved once the counter reaches its
/// limit.
/// </summary>
public class MainQuest : BaseQuest
{
    //variables
    private QuestReward questReward;
    private QuestCounter questCounter;

    //midpoint variables
    private int chapterNum; //required for proper displaying

    //helper variables
    private ChapterEnum chapterEnum; //since categories are arranged in int, just cast chapter to int for chapterNum

    public MainQuest()
    {
        this.questType = QuestType.MAIN_QUEST;
        // Defaults are a reward of 1 gold and a counter needing 1 level played.
        this.questReward = new QuestReward(QuestReward.RewardType.GOLD, 1, false);
        this.questCounter = new QuestCounter(QuestCounter.CountingType.LEVELS_PLAYED, 0, 1);

        //both chapterenum and chapter num default to chapter 1
        this.chapterEnum = ChapterEnum.CH_1;
        // ChapterEnum starts at 1, so the cast gives the chapter number directly. For example,
        // CH_3 gives 3.
        this.chapterNum = (int)chapterEnum;

        int questIDCount = 0;
        //format is MAIN_QUEST_0000, MAIN_QUEST_0001, etc then continues to MAIN_QUEST_10000 and so on
        this.questID = BaseQuest.MAIN_QUEST_ID_PREFIX + questIDCount.ToString("0000");
    }

    public override void SetQuestIDBasedFromCount()
    {
        questID = QuestTableDirectory.Instance.RequestNewMainQuestID();
    }

    public override bool IsQuestAchieved()
    {
        return questCounter.HasReachedLimit();
    }

    public override QuestReward GetReward()
    {
        return questReward;
    }

    public override QuestCounter GetCounter()
    {
        return questCounter;
    }

    //getters
    public int GetChapterNum()
    {
        return chapterNum;
    }
    public ChapterEnum GetChapterCategory()
    {
        return chapterEnum;
    }

    //methods
    public void SetAdditionalData(ChapterEnum chapterEnum)
    {
        this.chapterEnum = chapterEnum;
        this.chapterNum = (int)this.chapterEnum;
    }
}
