/*
 * Dialog with accept and decline buttons that plays a click sound, hides itself and then runs the
 * callback stored for the pressed button.
 */
using UnityEngine;
using System;

public class ConcreteChoiceDialog : View, IChoiceDialog {

    // Message label
    [SerializeField]
    LocalizedLabel messageLabel;
    
    private Action positiveAction;
    private Action negativeAction;
    
    // Use this for initialization
    void Start () 
    {
    
    }

    /// <summary>
    /// Either action may be null; the matching button then only hides the dialog.
    /// </summary>
    public void SetPositiveNegativeActions(Action acceptAction, Action declineAction)
    {
        positiveAction = acceptAction;
        negativeAction = declineAction;
    }

    public virtual void OnPositiveButtonClicked() {
        SoundManager.Instance.PlaySFX( "button" );
        // Hide is requested before the callback runs, so the callback executes after this view has
        // been asked to hide.
        Hide();
        if ( positiveAction != null )
        {
            positiveAction();
        }
    }
    
    public virtual void OnNegativeButtonClicked() {
        SoundManager.Instance.PlaySFX( "button" );
        Hide();
        if ( negativeAction != null )
        {
            negativeAction();
        }
    }

}
