/*
 * Prompt asking the player to connect to Facebook, showing a gold icon while the login reward is
 * still available. Closing it returns to the level briefing screen unless the player is in a
 * chapter gate. A successful login hands off to LoginResultAction with the world map scene.
 */
using UnityEngine;
using AlveTix;

public class ConnectFbScreen : View
{
	//=========================================================================
	//
	// INSPECTOR
	//
	//=========================================================================
	
	[SerializeField] private GameObject goldIconSprite;
	
	//=========================================================================
	//
	// METHODS
	//
	//=========================================================================
	
	private void OnEnable()
	{
		SoundManager.Instance.PlaySFX("big_popup_in");
	}
	
	public override void OnShowEvent()
	{
		base.OnShowEvent();
		
		bool gotConnectFbReward = ProfileDataSystem.Instance.IsRewardAvailable("FB_Login_Reward", 0);
		// The icon is active only while IsRewardAvailable returns true for the login reward id.
		goldIconSprite.SetActive(gotConnectFbReward);
	}
	
	public override void Hide()
	{
		base.Hide();

		// The close sound plays only in this branch, so closing inside a chapter gate is silent.
		if(!LevelProgressionManager.Instance.IsInChapterGate())
		{
			ViewHandler.Instance.Show("LevelBriefingScreenPanel");
			SoundManager.Instance.PlaySFX("big_popup_out");
		}

		if(AnalyticsManager.IsReleaseBuild)
		{
			AnalyticsManager.Instance.GetAnalytics().DNCFBConnectPitchClose();
		}
	}
	
	public override void OnHideEvent()
	{
		base.OnHideEvent();
	}
	
	public override void OnBackButtonPressed()
	{
		base.OnBackButtonPressed();
	}
	
	void Start() 
	{
	
	}
	
	void Update() 
	{
	
	}
	
	public void OnConnectFbClick()
	{
		SocialInitialization.Instance.FacebookLogin((success) =>
		{
			// A failed login does nothing here, leaving this prompt open.
			if(success)
			{
				LoginResultAction.HandleResult(success, "LevelWorldMap");
			}
		}, PELRODORAnalytics.FbLoginScreen.FbConnectScreen);
	}
	
	public void OnCloseButtonClick()
	{
		Hide();
	}
}
