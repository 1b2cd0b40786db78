/*
 * Fills an objective summary panel for a destroy-blockers objective. UpdateView reads the
 * blocker-counter dictionary and shows one sprite per blocker key, using the blocker handler's
 * icon. It writes the message either as one generic line or as one line per key, chosen from the
 * icon name. The two diamond blocker kinds share a single sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestroySummary : IObjectiveSummary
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
		
		Dictionary<BlockerType,ObstacleCounter> counterList = 
			(Dictionary<BlockerType,ObstacleCounter>)specificObjectiveData[GravityObjective.OBJECTIVE_COUNTING_BLOCKER_KEY];

		// diamondCounter lets the first diamond key through and skips every later one, so wood and
		// stone diamonds together take one slot and add one text line.
		int spriteCounter = 0, diamondCounter=0;
		foreach (BlockerType key in counterList.Keys)
		{
			if(key == BlockerType.DIAMOND_WOOD || key == BlockerType.DIAMOND_STONE)
			{
				diamondCounter++;

				if(diamondCounter>1)
					continue;
			}

			string icon = GamePlayManager.Instance.GetBlockerHandler().GetIcon(key);
			// The key count includes both diamond keys before they are merged. For example, wood
			// diamond, stone diamond and crate give 3, so the generic text replaces the label on
			// each pass while only two sprites show.
			if(counterList.Keys.Count>=3)
			{
				messageLabel.FormatText ("DESTROY_ALL_BLOCKERS_STRING","\n");
			}
			else
			{
				UpdateDestroyText(icon);
			}

			spriteIcons[spriteCounter].gameObject.SetActive(true);
			UISpriteUtils.SetIconBasedOnWidth(spriteIcons[spriteCounter],icon,96);
			spriteCounter++;
		}
		
	}

	/// <summary>
	/// Picks a message from the upper-cased icon name by substring, and the first match wins. An
	/// icon with none of these parts falls back to the generic blockers text. Each call appends one
	/// line.
	/// </summary>
	private void UpdateDestroyText(string icon)
	{
		if(icon.ToUpper().Contains("CRATE"))
		{
			messageLabel.FormatAppend ("DESTROY_ALL_CRATES_STRING","\n");
		}
		else if(icon.ToUpper().Contains("BARREL"))
		{
			messageLabel.FormatAppend("DESTROY_ALL_BARRELS_STRING","\n");
		}
		else if(icon.ToUpper().Contains("LINEWOOD"))
		{
			messageLabel.FormatAppend("DESTROY_ALL_LINE_WOOD_STRING","\n");
		}
		else if(icon.ToUpper().Contains("BOXSTONE"))
		{
			messageLabel.FormatAppend("DESTROY_ALL_BOX_STONE_STRING","\n");
		}
		else if(icon.ToUpper().Contains("LINESTONE"))
		{
			messageLabel.FormatAppend("DESTROY_ALL_LINE_STONE_STRING","\n");
		}
		else if(icon.ToUpper().Contains("DIAMOND"))
		{
			messageLabel.FormatAppend("COLLECT_GEMS_STRING","\n");
		}
		else if(icon.ToUpper().Contains("BANDIT"))
		{
			messageLabel.FormatAppend("DESTROY_ALL_BANDITS_STRING","\n");
		}
		else
		{
			messageLabel.FormatAppend ("DESTROY_ALL_BLOCKERS_STRING","\n");
		}
	}
}
