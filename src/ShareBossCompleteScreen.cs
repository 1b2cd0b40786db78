/*
 * Runs the popup shown after a boss level is completed. Start picks the boss sprite and
 * description from the last unlocked level, and the share button logs into Facebook and posts a
 * boss feed entry. Showing the popup allows UI actions and hiding it restricts them again, posts a
 * completion event and clears the static boss-complete flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShareBossCompleteScreen : View {
	[SerializeField] private UISprite bossSprite;
	[SerializeField] private LocalizedLabel bossDescriptionLabel;
	
	/// <summary>
	/// Keys are level numbers. Start indexes this with the last unlocked level, so a level outside
	/// these five keys throws KeyNotFoundException.
	/// </summary>
	private Dictionary<int, string> bossDescriptionDict = new Dictionary<int, string>() {
		{10001, "SHARE_BOSS_DESC_1_STRING"},
		{10002, "SHARE_BOSS_DESC_2_STRING"},
		{10003, "SHARE_BOSS_DESC_3_STRING"},
		{10004, "SHARE_BOSS_DESC_4_STRING"},
		{10005, "SHARE_BOSS_DESC_5_STRING"}
	};

	void OnEnable() {
		SoundManager.Instance.PlaySFX("big_popup_in");
	}

	public override void OnShowEvent() {
		base.OnShowEvent();
		ViewHandler.Instance.AllowUIActions();
	}
	
	public override void Hide() {
		base.Hide();
		SoundManager.Instance.PlaySFX("big_popup_out");
		EventBroadcaster.Instance.PostEvent(EventNames.ON_BOSS_COMPLETE_POPUP_SHOWN);		
		ViewHandler.Instance.RestrictUIActions();
		DNCStaticGameVariables.SetGameCompleteBossLevel(false);
	}
	
	public override void OnHideEvent() {
		base.OnHideEvent();		
	}
	
	public override void OnBackButtonPressed() {		
		base.OnBackButtonPressed();
	}
	
	void Start() {
		int level = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		string bossNameByLevel = GetBossNameByLevel(level);
		
		bossSprite.spriteName = bossNameByLevel;		

		bossDescriptionLabel.FormatText(this.bossDescriptionDict[level]);
	}
	
	void Update () {
	}

	/// <summary>
	/// Sprite names equal the DefeatBossType member whose value is the level. Enum.GetName returns
	/// null when no member has that value.
	/// </summary>
	public static string GetBossNameByLevel(int level) {
		return Enum.GetName(typeof(DefeatBossType), level);
	}

	public void OnShareButtonClick() {
		SocialInitialization.Instance.FacebookLogin( (success) => {
			if(success) {
			LoginResultAction.HandleResult(success, "LevelWorldMap");
				int level = LevelProgressionManager.Instance.GetCurrentLevel();
				if(LevelProgressionManager.Instance.IsBossLevel(level)) {
					FacebookFeedHelper.PostCompleteBossLevel(level);
				}
			}
		}, PELRODORAnalytics.FbLoginScreen.ShareBossCompleteScreen);
	}

	public void OnCloseButtonClick() {
		this.Hide();
	}
}
