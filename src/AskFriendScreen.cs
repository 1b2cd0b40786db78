/*
 * Popup that lets a player ask friends for a heart or, if not logged in to the social SDK, connect
 * first. Showing it cancels pending local notifications, picks which button is visible and shows
 * the gold icon while the login reward is still available. Asking shows a loading overlay until
 * the SDK callback hides both the overlay and the popup, and hiding returns to the level briefing
 * screen.
 */
using UnityEngine;
using des.obravo;

public class AskFriendScreen : View {
	[SerializeField] private UIButton askButton;
	[SerializeField] private UIButton connectButton;

    [SerializeField] private GameObject goldIconSprite;
	
	#region Overrides
	public override void OnShowEvent ()
	{
		base.OnShowEvent ();
		
		LocalNotificationHandler.Instance.CancelAllNotifications();
		SwitchButton(PPLSDK.IsLoggedIn);
        SoundManager.Instance.PlaySFX("popup_in");
        bool isAvailable = ProfileDataSystem.Instance.IsRewardAvailable("FB_Login_Reward");
        goldIconSprite.SetActive(isAvailable);
	}
	
	public override void OnHideEvent ()
	{
		base.OnHideEvent ();
		ViewHandler.Instance.Show("LevelBriefingScreenPanel");		
	}
	
	public override void Hide ()
	{
        base.Hide();
        SoundManager.Instance.PlaySFX("popup_out");
	}
	#endregion	
	
	#region Controller
	/// <summary>
	/// Exactly one of the two buttons is active: ask when logged in, connect otherwise.
	/// </summary>
	void SwitchButton(bool isLogin)
	{
		askButton.gameObject.SetActive(isLogin);
		connectButton.gameObject.SetActive(!isLogin);
	}
	#endregion
	
	#region Ask Friends
	public void OnAskFriendsButtonClick() {
		int level = LevelProgressionManager.Instance.GetCurrentLevel();

		LoadingOverlay.Show();
		PPLSDK.RequestCenter.AskFromFriend(Request.ItemType.Heart, onAskCallback, level);
		
	}
	
	private void onAskCallback(bool success) {
        LoadingOverlay.Hide();

        Hide();
	}
	#endregion
	
	#region PPLSDK Logic
	public void OnButtonConnectClicked() 
	{
        // Disabled to block repeat taps while the login is in flight; it is re-enabled only if the
        // login fails.
        connectButton.isEnabled = false;

        SoundManager.Instance.PlaySFX("button");
		Debug.Log("CONNECT BUTTON CLICKED");
		SocialInitialization.Instance.FacebookLogin( 
			(bool success) => 
			{
                if (success)
                {
                    LoginResultAction.HandleResult(success, "LevelWorldMap");
                    Hide();
                }
                else
                {
                    connectButton.isEnabled = true;
                }
			},
            PELRODORAnalytics.FbLoginScreen.AskFriendsScreen
		);	
	
	}
	#endregion
}
