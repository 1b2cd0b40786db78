/*
 * Popup that logs the player out after a connectivity check, playing open and close sounds. A
 * connected, logged-in player is logged out, all PlayerPrefs are cleared, progression state is
 * refreshed and the world map is reloaded through LoginResultAction. Any other outcome shows an
 * error dialog.
 */
using UnityEngine;
using AlveTix;

public class FBLogoutScreen : View 
{
	//=========================================================================
	//
	// METHODS
	//
	//=========================================================================
	
	private void Start()
	{
		SoundManager.Instance.PlaySFX("big_popup_in");
	}
	
	public override void OnShowEvent()
	{
		base.OnShowEvent();
	}
	
	public override void Hide()
	{
		base.Hide();
		SoundManager.Instance.PlaySFX("big_popup_out");
	}
	
	public override void OnHideEvent()
	{
		base.OnHideEvent();
	}
	
	public void OnFBLogoutClicked()
	{
		LoadingOverlay.Show();
		
		NetworkChecker.Instance.CheckConnectivity((status) =>
      	{
			//There is internet and there is player already logged in
			if(status == InternetStatus.Connected && PPLSDK.IsLoggedIn)	
			{
				AnalyticsManager.Instance.ViralityFBLogout();
				
				PPLSDK.Logout();
				
				// Clears every saved preference, the sound and music toggles included.
				PlayerPrefs.DeleteAll();
				
				LevelProgressionUpdater.RefreshProgressionState();
				
				LoginResultAction.HandleResult (true, "LevelWorldMap");
			}
			//Else if there's connectivity but bad internet
			else if(status == InternetStatus.BadInternet)	
			{
				GenericDialog genericDialog = DialogBuilder.CreateDialog("BAD_CONNECTION_TO_INTERNET_STRING", DialogBuilder.DialogType.GENERIC_DIALOG) as GenericDialog;

				// Closing the dialog shows the black overlay again behind this panel.
				genericDialog.SetNeutralAction(() =>
				{
					UIBlackOverlay.Show(GetComponent<UIPanel>(), this);
				});
			}
			else 
			{
				// Also reached when the device is connected but no player is logged in, which
				// shows this connection message.
				GenericDialog genericDialog = DialogBuilder.CreateDialog("CHECK_INTERNET_CONNECTION_LOGOUT_STRING", DialogBuilder.DialogType.GENERIC_DIALOG) as GenericDialog;

				genericDialog.SetNeutralAction(() =>
          		{
					UIBlackOverlay.Show(GetComponent<UIPanel>(), this);
          		});
			}
			
			// Runs after every branch, hiding the overlay shown before the check.
			LoadingOverlay.Hide();
		});
	}
	
	public void OnQuitButtonClicked()
	{
		Hide();
	}
}
