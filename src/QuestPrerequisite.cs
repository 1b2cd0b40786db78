/// <summary>
/// Describes one quest unlock condition: either a minimum level or another quest that must be
/// achieved. Both values are stored side by side, and the type decides which one
/// BaseQuest.HasAchievedPrerequisites reads.
/// </summary>
public class QuestPrerequisite
{
    public enum RequirementType
    {
        QUEST_HARD_PREREQ,
        MINIMUM_LEVEL
    }

    //variables
    private RequirementType requirementType;

    private int minLevelValue = 0;

    private string requirementID = string.Empty;
    /// <summary>
    /// Until set, the values point at the first main quest ID and at level 0.
    /// </summary>
    private string requiredQuestID = "MAIN_QUEST_0000";

    //constructor
    public QuestPrerequisite(RequirementType requirementType)
    {
        SetRequirementType(requirementType);
    }

    //setters
    public void SetRequirementType(RequirementType requirementType)
    {
        this.requirementType = requirementType;
    }

    //getters
    public RequirementType GetRequirementType()
    {
        return requirementType;
    }

    //type setters and getters
    public void SetMinimumLevel(int value)
    {
        // A mismatched type only logs an error; in these accessors the value is still stored or
        // returned, so no call is blocked.
        if (requirementType != RequirementType.MINIMUM_LEVEL)
        {
            UnityEngine.Debug.LogError("Requirement is not minimum level. Should you be modifying this?");
        }
        minLevelValue = value;
    }
    public int GetMinimumLevel()
    {
        if (requirementType != RequirementType.MINIMUM_LEVEL)
        {
            UnityEngine.Debug.LogError("Requirement is not minimum level. Should you be checking this?");
        }
        return minLevelValue;
    }

    public void SetRequiredQuestID(string questID)
    {
        if (requirementType != RequirementType.QUEST_HARD_PREREQ)
        {
            UnityEngine.Debug.LogError("Requirement is not a quest. Should you be modifying this?");
        }
        requiredQuestID = questID;
    }
    public string GetRequiredQuestID()
    {
        if (requirementType != RequirementType.QUEST_HARD_PREREQ)
        {
            UnityEngine.Debug.LogError("Requirement is not a quest. Should you be checking this?");
        }
        return requiredQuestID;
    }
}
