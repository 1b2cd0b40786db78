/// <summary>
/// Pairs a quest ID with an optional rolled index, where -1 means none is set and HasRolledIndex
/// checks for zero or above; IsSideQuest matches the side-quest prefix regardless of case.
/// </summary>
public class QuestProgressBundle
{
    //required variables
    private string questID;

    //variables
    private int rolledIndex = -1;

    public QuestProgressBundle(string questID)
    {
        this.questID = questID;
    }

    public string GetQuestID()
    {
        return this.questID;
    }

    public void SetRolledIndex(int index)
    {
        rolledIndex = index;
    }

    public int GetRolledIndex()
    {
        return rolledIndex;
    }

    public bool HasRolledIndex()
    {
        return rolledIndex >= 0;
    }

    public bool IsSideQuest()
    {
        return this.questID.ToUpper().Contains("SIDE_QUEST_");
    }
}
