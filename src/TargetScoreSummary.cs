/*
 * Fills an objective summary panel for a target-score objective. UpdateView appends the localized
 * reach-score message and shows the first sprite with a star icon. Initialize must run first, and
 * spriteIcons must hold at least one entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetScoreSummary : IObjectiveSummary
{
	LocalizedLabel messageLabel;
	UISprite[] spriteIcons;

	public void Initialize (LocalizedLabel messageLabel, UISprite[] spriteIcons)
	{
		this.messageLabel = messageLabel;
		this.spriteIcons = spriteIcons;
	}

	public void Destroy ()
	{
		messageLabel = null;
		spriteIcons = null;
	}

	public void UpdateView(Parameters neededData)
	{
		Dictionary<string, object> specificObjectiveData = 
			(Dictionary<string, object>)neededData.GetObjectExtra("OBJECTIVE_SUMMARY_DATA_KEY");

		messageLabel.FormatAppend("REACH_SCORE_STRING","\n");
		ShowViewForScore();
	}

	private void ShowViewForScore()
	{
		// Only slot 0 is used, and it always shows the star icon.
		spriteIcons[0].gameObject.SetActive(true);
		UISpriteUtils.SetIconBasedOnWidth(spriteIcons[0],"icon_star",96);
	}
}
