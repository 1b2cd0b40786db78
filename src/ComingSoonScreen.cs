/*
 * Popup dialog with social link buttons and a more-apps button, playing open and close sounds
 * around the base show and hide.
 */
using UnityEngine;

public class ComingSoonScreen : ConcretePopupDialog 
{	
	//=========================================================================
	//
	// INSPECTOR
	//
	//=========================================================================
	[SerializeField] private GameObject showMoreAppsButton;
	
	private void Start()
	{
		bool isNonRewardedReady = FyberAdsHelper.isReady("defaultVideoAndPictureZone");
		// The more-apps button shows only if DNCChartboostController is enabled and FyberAdsHelper
		// reports the zone ready, checked once at Start.
		SetMoreAppsButtonActive(DNCChartboostController.IsChartBoostEnabled && isNonRewardedReady);
	}
	
	public override void OnShowEvent()
    {
        base.OnShowEvent();
		SoundManager.Instance.PlaySFX("big_popup_in", 0.25f, 1);		
    }

	public override void Hide()
	{
        base.Hide();
		SoundManager.Instance.PlaySFX("big_popup_out", 0, 1);
	}

	public void SetMoreAppsButtonActive(bool value)
	{
		showMoreAppsButton.SetActive(value);
	}

	public void OnFacebookButtonClick()
	{
        Application.OpenURL("http://publisher.example/DragonCubes_Facebook");
		// Reports the visit with ComingSoonScreen as the source screen after opening the link.
		AnalyticsManager.Instance.RetentionFacebookVisit(Analytics.ScreenType.ComingSoonScreen);
	}

	public void OnFollowTwitterClick()
	{	
        Application.OpenURL("http://publisher.example/DragonCubes_Twitter");
	}

	public void OnMoreAppsClick()
	{
		// The loading overlay is shown before the more-apps request at the HomeScreen location.
		LoadingOverlay.Show();
		DNCChartboostController.ShowMoreApps(ChartboostSDK.CBLocation.HomeScreen);
	}
}
