/*
 * Boss fail view: sets the boss fail text and shows only the first icon, with the "king" sprite at
 * width 96.
 */
using UnityEngine;

public class ResultsBossFailView : AResultsFailView
{
	public ResultsBossFailView ()
	{
	}

    public override void UpdateView(Parameters neededData)
    {
		failLabel.FormatText("FAIL_BOSS_STRING");

		failedIcons[0].gameObject.SetActive(true);
		UISpriteUtils.SetIconBasedOnWidth(failedIcons[0], "king", 96);
    }
}
