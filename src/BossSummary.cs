/*
 * Shows a boss-defeat objective: UpdateView writes the localized defeat message and reveals the
 * first icon slot with the king sprite at width 96.
 */
using UnityEngine;


public class BossSummary : IObjectiveSummary {

	private LocalizedLabel messageLabel;
	private UISprite[]     spriteIcons;

	public void Initialize(LocalizedLabel messageLabel, UISprite[] spriteIcons)
	{
		this.messageLabel = messageLabel;
		this.spriteIcons  = spriteIcons;
	}

	public void Destroy()
	{
		// After this, UpdateView would hit null references until Initialize runs again.
		this.messageLabel = null;
		this.spriteIcons  = null;
	}

	public void UpdateView(Parameters neededData)
	{
		messageLabel.FormatText("DEFEAT_BOSS_STRING");
		spriteIcons[0].gameObject.SetActive(true);
		UISpriteUtils.SetIconBasedOnWidth(spriteIcons[0], "king", 96);
	}
}
