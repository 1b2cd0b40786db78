/*
 * Fills an objective summary panel for a collect-objects objective. UpdateView reads the
 * collectible-counter dictionary from the summary data, appends the localized collect message, and
 * shows one sprite per collectible key with the icon the collectible handler reports for it.
 * Initialize must run before UpdateView, and Destroy clears the stored references.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectObjectSummary : IObjectiveSummary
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
		
		Dictionary<CollectibleType,CollectibleCounter> counterList = 
			(Dictionary<CollectibleType,CollectibleCounter>)specificObjectiveData[GravityObjective.OBJECTIVE_COUNTING_COLLECTIBLE_KEY];

		messageLabel.FormatAppend ("COLLECT_OBJECTS_STRING", "\n");

		ShowViewForCollect (counterList);
	}

	private void ShowViewForCollect(Dictionary<CollectibleType,CollectibleCounter> collCounterList)
	{
		// Every key takes the next slot with no filtering, so spriteIcons must hold at least one
		// entry per collectible key or indexing throws.
		int count=0;
		foreach(CollectibleType key in collCounterList.Keys)
		{

			string icon = GamePlayManager.Instance.GetCollectibleHandler().GetIcon(key);
			spriteIcons[count].gameObject.SetActive(true);
			UISpriteUtils.SetIconBasedOnWidth(spriteIcons[count],icon,96);	
			count++;
		}
	}
}
