/*
 * Fail view for object-collecting objectives. It follows the same pattern as the cube view, but
 * uses collectible counters. The icon sprite for each type comes from the collectible handler
 * rather than a fixed name table.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResultsCollectObjectFailView : AResultsFailView
{
    public ResultsCollectObjectFailView()
    {
    }

    public override void UpdateView(Parameters neededData)
    {
        Dictionary<string, object> levelObjective = (Dictionary<string, object>)neededData.GetObjectExtra(ResultsViewPopulator.RESULTS_OBJECTIVE_DATA_KEY);
        Dictionary<CollectibleType, CollectibleCounter> collectibleCounter = (Dictionary<CollectibleType, CollectibleCounter>)levelObjective["OBJECTIVE_COUNTING_COLLECTIBLE_KEY"];

        failLabel.FormatText("FAIL_COLLECT_OBJECTS_STRING");

        ShowFailViewForCollectObject(collectibleCounter);
    }

    private void ShowFailViewForCollectObject(Dictionary<CollectibleType, CollectibleCounter> collCounterList)
    {
        int arrayCount = 0;

        foreach (CollectibleType type in collCounterList.Keys)
        {
            CollectibleCounter tempCounter = collCounterList[type];

            // The icon name is looked up for every type, including types whose goal is already
            // met.
            string objectIconSprite = GamePlayManager.Instance.GetCollectibleHandler().GetIcon(type);

            int remainingObjectGoal = tempCounter.GetAmountLeft();
            // Only types with an amount left get an icon. arrayCount advances only then, so icons
            // stay packed from index 0, and failedIcons needs one entry per unmet type.
            if (remainingObjectGoal > 0)
            {
                failedIcons[arrayCount].gameObject.SetActive(true);

                UISpriteUtils.SetIconBasedOnWidth(failedIcons[arrayCount], objectIconSprite, 96);
                arrayCount++;
            }
        }
    }
}
