/*
 * Timed dialog for a passed chapter gate: Create shows "ChapterGateCongratsPanel", casts the
 * active view and starts its countdown, and popup sounds play on show and hide.
 */
using UnityEngine;
using System;

public class GateSuccessDialog : ConcreteTimedDialog {

	// Use this for initialization
	void Start () 
	{
	
	}

	public override void OnShowEvent() 
	{
		base.OnShowEvent();
		SoundManager.Instance.PlaySFX( "popup_in" );
	}

	public override void Hide() 
	{
		base.Hide();
		SoundManager.Instance.PlaySFX( "popup_out" );
	}

	public void OnCloseButtonClicked() {
		Hide();
	}

	public static GateSuccessDialog Create(float showingTime, Action finishedEventAction)
	{
		// Returns null without showing anything when there is no ViewHandler.
		if ( ViewHandler.Instance == null ) {
			return null;
		}
		
		// Show the dialog based from the theme
		ViewHandler.Instance.Show("ChapterGateCongratsPanel");
		GateSuccessDialog concreteDialog = (GateSuccessDialog) ViewHandler.Instance.GetActiveView();
		// The finished action runs from OnHideEvent, either after showingTime seconds or earlier
		// if the close button hides the dialog.
		concreteDialog.SetShowingTime(showingTime, finishedEventAction);

		return concreteDialog;
	}

}
