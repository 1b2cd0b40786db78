/*
 * Fail view for clear-the-impurity objectives. It shows the first icon with the blocker handler's
 * IMPURITY sprite and picks the label text from words in that sprite name.
 */
using System;
using UnityEngine;

public class ResultsImpurityFailView : AResultsFailView
{
	public ResultsImpurityFailView ()
	{
	}

	#region implemented abstract members of AResultsFailView
	public override void UpdateView (Parameters neededData)
	{
		failedIcons[0].gameObject.SetActive(true);
        string blockerIconSprite = GamePlayManager.Instance.GetBlockerHandler().GetIcon(BlockerType.IMPURITY);

        Debug.LogWarning("Icon: " + blockerIconSprite);
        UpdateClearText(blockerIconSprite);
        UISpriteUtils.SetIconBasedOnWidth(failedIcons[0], blockerIconSprite, 96);
	}

	#endregion

    /// <summary>
    /// Upper-cased substring checks run in the order WEB, HELMET, CAGE. A name matching none of
    /// them gets the same web text as WEB.
    /// </summary>
    private void UpdateClearText(string icon){
        
        if(icon.ToUpper().Contains("WEB")){
			failLabel.FormatText("FAIL_IMPURITY_WEB_STRING");
        }
        else if(icon.ToUpper().Contains("HELMET")){
			failLabel.FormatText("FAIL_IMPURITY_BUCKET_STRING");
        }
        else if(icon.ToUpper().Contains("CAGE")){

			failLabel.FormatText("FAIL_IMPURITY_CAGE_STRING");
        }
        else{
			failLabel.FormatText("FAIL_IMPURITY_WEB_STRING");
        }
    }
}
