/*
 * Fail view for blocker-destroying objectives. For each blocker type in the objective's counter
 * map, it fetches the type's icon name, rewrites the label from that name, and shows an icon if
 * some amount is still left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResultsDestroyFailView : AResultsFailView
{
    public ResultsDestroyFailView()
    {
    }

    public override void UpdateView(Parameters neededData)
    {
        Dictionary<string, object> levelObjective = (Dictionary<string, object>)neededData.GetObjectExtra(ResultsViewPopulator.RESULTS_OBJECTIVE_DATA_KEY);

        Dictionary<BlockerType, ObstacleCounter> obstacleCounter = (Dictionary<BlockerType, ObstacleCounter>)levelObjective["OBJECTIVE_COUNTING_BLOCKER_KEY"];


        // No label text is set before the loop. With an empty dictionary, the label keeps whatever
        // text it had.
        ShowFailViewForDestroy(obstacleCounter);
    }

    private void ShowFailViewForDestroy(Dictionary<BlockerType, ObstacleCounter> obsCounterList)
    {
        int arrayCount = 0;

        foreach (BlockerType type in obsCounterList.Keys)
        {
            ObstacleCounter tempCounter = obsCounterList[type];

            string objectIconSprite = GamePlayManager.Instance.GetBlockerHandler().GetIcon(type);

            // The label is rewritten for every type, finished or not, so the last type in
            // dictionary order decides the final text. For example, a diamond type followed by a
            // bandit type ends with the bandit text.
            UpdateDestroyText(objectIconSprite);

            int remainingObjectGoal = tempCounter.GetAmountLeft();

            if (remainingObjectGoal > 0)
            {

                failedIcons[arrayCount].gameObject.SetActive(true);

                UISpriteUtils.SetIconBasedOnWidth(failedIcons[arrayCount], objectIconSprite, 96);
                arrayCount++;
            }

        }
    }

    /// <summary>
    /// Upper-cased substring checks run in order: DIAMOND first, then BANDIT. Any other icon name
    /// gets the generic destroy text.
    /// </summary>
    private void UpdateDestroyText(string icon)
    {
        if (icon.ToUpper().Contains("DIAMOND"))
        {
			failLabel.FormatText("FAIL_COLLECT_GEMS_STRING");
        }
        else if(icon.ToUpper().Contains("BANDIT")){
            failLabel.FormatText("FAIL_BANDIT_STRING");
        }
        else
        {
			failLabel.FormatText("FAIL_DESTROY_STRING");
        }
    }
}
