/*
 * Timed dialog for a failed chapter gate: Create shows its panel and starts the countdown with the
 * given callback, and popup sounds play on show and hide.
 */
using UnityEngine;
using System;

public class GateFailDialog : ConcreteTimedDialog {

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
		// Plays after base.Hide on every call, including the one made by the timer.
		SoundManager.Instance.PlaySFX( "popup_out" );
	}

	public void OnCloseButtonClicked() {
		Hide();
	}

	public static GateFailDialog Create(float showingTime, Action finishedEventAction)
	{
		if ( ViewHandler.Instance == null ) {
			return null;
		}
		
		// Show the dialog based from the theme
		ViewHandler.Instance.Show("ChapterGateFailPanel");
		// Assumes the active view after Show is a GateFailDialog; the cast throws otherwise.
		GateFailDialog concreteDialog = (GateFailDialog) ViewHandler.Instance.GetActiveView();
		concreteDialog.SetShowingTime(showingTime, finishedEventAction);
		
		return concreteDialog;
	}

}
