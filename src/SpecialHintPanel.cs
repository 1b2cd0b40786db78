/*
 * Sets the booster icon sprite from the key and fills the hint with the minimum level.
 */
using UnityEngine;

public class SpecialHintPanel : ConcreteTimedDialog 
{
	[SerializeField]
	private UISprite boosterIcon;

	public void UpdateInfo(string boosterKey, int minLevel)
	{
		boosterIcon.spriteName = boosterKey;
		messageLabel.FormatText("CHEST_REWARD_HINT_STRING", minLevel);
	}
}
