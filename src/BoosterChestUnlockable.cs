/*
 * Shows a world-map treasure chest for one booster type in one of three states, chosen by
 * comparing the last unlocked level with a per-type threshold: locked and clickable, locked and
 * about to animate open, or hidden. UpdateBoosterChest sets minLevel and the icon before
 * UpdateDisplay reads minLevel, so that order matters. OnObjectShown and BoosterChestVerifier both
 * trigger that refresh. Clicking the locked chest shows a popup naming minLevel. The clicked flag
 * blocks further clicks until OnDelayHide finishes. The popup and the unlock coroutine share
 * assignedAnimation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoosterChestUnlockable : WorldMapObject {

	private const string CLIP_ENTER_NAME = "ClipEnter";
	private const string CLIP_EXIT_NAME = "ClipExit";
	private const string CLIP_NODE_UNLOCK = "treasure_chest_unlock";

	[SerializeField]
	private BoosterConstants.MainGameBoosterType mainGameBoosterType;

	[SerializeField]
	private GameObject lockedChest;

	[SerializeField]
	private GameObject unlockedChest;

	[SerializeField]
	private GameObject popupMessage;

	[SerializeField]
	private LocalizedLabel popupLabel;

	[SerializeField]
	private UISprite sprite;

	[SerializeField]
	private AnimationClip popupEnterClip;

	[SerializeField]
	private AnimationClip popupExitClip;

	/// <summary>
	/// Level threshold set per booster type in UpdateBoosterChest. It stays 0 for an unmatched
	/// type, but UpdateDisplay is not called in that case.
	/// </summary>
	private int minLevel;

	private Animation assignedAnimation;

	/// <summary>
	/// Set on click and cleared only at the end of OnDelayHide, so the popup cannot be restarted
	/// while it is showing or leaving.
	/// </summary>
	private bool clicked;

	// Use this for initialization
	void Start () {

	}

	public void UpdateBoosterChest() {
		int newLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		
		// Each listed type sets its threshold and icon and then refreshes the display. Any other
		// type leaves the chest objects as they were, and only the scale below is reset.
		switch(mainGameBoosterType) {
		case BoosterConstants.MainGameBoosterType.AXE:
			minLevel = 13;
			UISpriteUtils.SetIconBasedOnWidth(sprite, "booster_Destroy", 77);
			UpdateDisplay(newLevel);
			break;
			
		case BoosterConstants.MainGameBoosterType.WHIRLWIND:
			minLevel = 22;
			UISpriteUtils.SetIconBasedOnWidth(sprite, "booster_Area", 77);
			UpdateDisplay(newLevel);
			break;

		case BoosterConstants.MainGameBoosterType.LIMESTONE:
			minLevel = 25;
			UISpriteUtils.SetIconBasedOnWidth(sprite, "booster_Line", 77);
			UpdateDisplay(newLevel);
			break;

		case BoosterConstants.MainGameBoosterType.MAGIC_DUST:
			minLevel = 28;
			UISpriteUtils.SetIconBasedOnWidth(sprite, "booster_Color", 77);
			UpdateDisplay(newLevel);
			break;
				
		default:
			break;
		}

        this.transform.localScale = Vector3.one;
	}

	private void UpdateDisplay(int latestUnlockedLevel) {
		// Example: with a threshold of 22 and a last unlocked level of 21, the chest shows locked
		// with its collider on, so it can be clicked.
		if(latestUnlockedLevel < minLevel) {
			lockedChest.SetActive(true);
			unlockedChest.SetActive(false);
			collider.enabled =  true;
		}
		else if(LevelProgressionManager.Instance.ShouldPointToCurrent() == false && latestUnlockedLevel == minLevel) {
			lockedChest.SetActive(true);
			unlockedChest.SetActive(false);
			collider.enabled = false;
			
			StartCoroutine(PlayUnlockAnim());
		}
		else {
			lockedChest.SetActive(false);
			unlockedChest.SetActive(false);
			collider.enabled = false;
		}
	}

	public BoosterConstants.MainGameBoosterType GetMainGameBoosterType() {
		return mainGameBoosterType;
	}

	public override void OnObjectShown() {
		base.OnObjectShown();
		popupMessage.SetActive(false);
		UpdateBoosterChest();
        this.transform.localScale = Vector3.one;
	}

	public void OnChestClicked() {
		if(clicked) {
			return;
		}
		SoundManager.Instance.PlaySFX("button");
		clicked = true;
		popupMessage.SetActive(true);
		popupLabel.FormatText("CHEST_REWARD_HINT_STRING", minLevel);

		// The popup's Animation component is fetched and the enter clip attached under a fixed
		// name, because Play looks the clip up by that name.
		assignedAnimation = AnimationAttacher.AttachAnimation(popupMessage.gameObject);

		AnimationAttacher.AttachClipIfNeeded(assignedAnimation, popupEnterClip, CLIP_ENTER_NAME);
		assignedAnimation.Play(CLIP_ENTER_NAME);
        SoundManager.Instance.PlaySFX("button");

		if(AnalyticsManager.IsReleaseBuild) {
			AnalyticsManager.Instance.GetAnalytics().ViewTreasureChest();
		}

		StartCoroutine(OnDelayHide());
	}

	private IEnumerator OnDelayHide() {
		// The popup stays for 3 s, then the exit clip plays. The 0.4 s wait lets that clip run
		// before the popup is hidden and clicks are allowed again.
		yield return new WaitForSeconds(3.0f);
		AnimationAttacher.AttachClipIfNeeded(assignedAnimation, popupExitClip, CLIP_EXIT_NAME);
		assignedAnimation.Play(CLIP_EXIT_NAME);

		yield return new WaitForSeconds(0.4f);
        popupMessage.SetActive(false);
		clicked = false;
	}

	private IEnumerator PlayUnlockAnim() {
		// After a 2.3 s delay the unlock clip plays, looked up by name on this object's Animation
		// rather than attached here. The swap to the unlocked chest waits for the clip's full
		// length.
		yield return new WaitForSeconds(2.3f);

		assignedAnimation = AnimationAttacher.AttachAnimation(gameObject);
		assignedAnimation.Play(CLIP_NODE_UNLOCK);
		yield return new WaitForSeconds(assignedAnimation.GetClip(CLIP_NODE_UNLOCK).length);
		lockedChest.SetActive(false);
		unlockedChest.SetActive(true);
	}
}
