/*
 * Single-button message dialog whose stored neutral action runs from OnHideEvent. It therefore
 * fires however the dialog gets hidden, not only through the button.
 */
using UnityEngine;
using System;

public class ConcretePopupDialog : View, IPopupDialog {

    // Message label
    [SerializeField]
    protected LocalizedLabel messageLabel;
    
    private Action neutralAction;
    
    // Use this for initialization
    void Start () 
    {
    
    }
    
    public void SetMessage(string keyOrText)
    {
        // Without a label assigned, the message is silently dropped.
        if ( messageLabel != null )
        {
            messageLabel.FormatText( keyOrText );
        }
    
    }

    public void SetNeutralAction( Action neutralAction )
    {
        this.neutralAction = neutralAction;
    }
    
    public override void OnHideEvent()
    {
        base.OnHideEvent();
        if ( neutralAction != null )
        {
            neutralAction();
        }
    }
    
    /// <summary>
    /// Only hides; the neutral action is run by OnHideEvent.
    /// </summary>
    public virtual void OnNeutralButtonClicked() {
        SoundManager.Instance.PlaySFX( "button" );
        Hide();
    }

}
