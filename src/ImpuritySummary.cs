/*
 * Fills an objective summary panel for a clear-impurities objective, using a single sprite with
 * the impurity blocker's icon and one message picked from that icon name. It ignores the passed
 * parameters; Initialize must run first, and Destroy clears the references.
 */
using UnityEngine;

public class ImpuritySummary : IObjectiveSummary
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
		spriteIcons[0].gameObject.SetActive(true);
		string icon = GamePlayManager.Instance.GetBlockerHandler().GetIcon(BlockerType.IMPURITY);
		UpdateClearText(icon);
		UISpriteUtils.SetIconBasedOnWidth(spriteIcons[0],icon,96);
	}

	private void UpdateClearText(string icon)

	{
		// FormatText is used here instead of FormatAppend, so the label ends up holding only the
		// one chosen message. An icon name with none of these parts gets the general impurities
		// text.
		if(icon.ToUpper().Contains("WEB"))
		{
			messageLabel.FormatText ("CLEAR_ALL_WEBS_STRING");
		}
		else if(icon.ToUpper().Contains("HELMET"))
		{
			messageLabel.FormatText("CLEAR_ALL_HELMET_STRING");
		}
		else if(icon.ToUpper().Contains("CAGE"))
		{
			messageLabel.FormatText("CLEAR_CAGE_STRING");
		}
		else
		{
			messageLabel.FormatText ("CLEAR_IMPURITIES_STRING");
		}
	}
}
