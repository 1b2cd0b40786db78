/*
 * Timed level-complete popup: Create shows "LevelCompletePopupPanel", casts the active view to
 * this type and starts its countdown with the given end callback.
 */
using UnityEngine;
using System;

public class LevelCompleteDialog : ConcreteTimedDialog {

    // Use this for initialization
    void Start () 
    {
    
    }

    public static LevelCompleteDialog Create(float showingTime, Action finishedEventAction)
    {
        // Without a ViewHandler, nothing is shown and null is returned.
        if ( ViewHandler.Instance == null ) {
            return null;
        }
        
		// Show the dialog based from the theme
        ViewHandler.Instance.Show("LevelCompletePopupPanel");
        LevelCompleteDialog concreteDialog = (LevelCompleteDialog) ViewHandler.Instance.GetActiveView();
        concreteDialog.SetShowingTime(showingTime, finishedEventAction);
        
        return concreteDialog;
    }

}
