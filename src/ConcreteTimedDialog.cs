/*
 * Message dialog that hides itself after a set delay and runs an end callback when hidden.
 */
using UnityEngine;
using System.Collections;
using System;

public class ConcreteTimedDialog : View, ITimedDialog {

    // Message label
    [SerializeField]
    protected LocalizedLabel messageLabel;
 
    protected float showingTime;
    protected Action onEndAction;

    // Use this for initialization
    void Start () 
    {
    
    }

    public void SetMessage(string keyOrText)
    {
        if ( messageLabel != null )
        {
            messageLabel.FormatText( keyOrText );
        }
        
    }

    /// <summary>
    /// Starts the countdown right away, so it must be called while the GameObject is active, since
    /// Unity cannot start coroutines on inactive objects. Each call starts another countdown.
    /// </summary>
    public void SetShowingTime(float showingTime, Action onEndAction)
    {
        this.showingTime = showingTime;
        this.onEndAction = onEndAction;
 
        StartCoroutine(ShowForFixedSeconds()); 
    }

    private IEnumerator ShowForFixedSeconds()
	{
        yield return new WaitForSeconds(showingTime);
        Hide();
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();
        // Runs on any hide, whether it comes from the timer or from elsewhere.
        if ( onEndAction != null )
        {
            onEndAction();
        }
    }

}
