/*
 * Configurable dialog that acts as a neutral, choice or timed dialog depending on which setter was
 * called last. Each setter records dialogType, toggles the three buttons through
 * UpdateDialogButtons and stores its callbacks, clearing some of those left by other setters.
 * OnShowEvent starts the countdown only if dialogType is TIMED at that moment. OnHideEvent runs
 * the finished and neutral callbacks on any hide.
 */
using UnityEngine;
using System.Collections;
using System;

public class GenericDialog : View, IChoiceDialog, IPopupDialog, ITimedDialog {
    
	public enum DialogType
	{
		NEUTRAL,
		POSITIVE_NEGATIVE,
		TIMED,
	}
    
    // Message label
    [SerializeField]
    protected LocalizedLabel messageLabel;
    
    // The positive button
    [SerializeField]
    protected UIButton positiveButton;
    
    // The neutral button
    [SerializeField]
    protected UIButton neutralButton;
    
    // The negative button
    [SerializeField]
    protected UIButton negativeButton;
    
    /// <summary>
    /// Defaults to NEUTRAL, the enum's zero value, until a setter changes it.
    /// </summary>
    protected DialogType dialogType;
	
    protected float showingTime;
    protected Action finishedEventAction;
	
	protected Action positiveAction;
	protected Action negativeAction;
	protected Action neutralAction;

    // Use this for initialization
    void Start () 
    {
    
    }

	// Update the display with the type of dialog
    protected void UpdateDialogButtons()
	{
		// Set the button based on dialog type
		switch ( dialogType ) 
		{
		// Only the neutral button shows here; TIMED below hides all three buttons.
		case DialogType.NEUTRAL:
			neutralButton.gameObject.SetActive( true );
			positiveButton.gameObject.SetActive( false );
			negativeButton.gameObject.SetActive( false );
			break;
		case DialogType.POSITIVE_NEGATIVE:
			positiveButton.gameObject.SetActive( true );
			negativeButton.gameObject.SetActive( true );
			neutralButton.gameObject.SetActive( false );
			break;
		case DialogType.TIMED:
			positiveButton.gameObject.SetActive( false );
			negativeButton.gameObject.SetActive( false );
			neutralButton.gameObject.SetActive( false );
            break;
		}
	}

	/// <summary>
	/// Both message setters pass the string unchanged to FormatText, so a key and plain text take
	/// the same path.
	/// </summary>
	public void SetMessageWithKey(string key)
	{
		messageLabel.FormatText( key );
	}
	
	public void SetMessageWithText(string text)
	{
		messageLabel.FormatText( text );
	}
	
    /// <summary>
    /// Clears finishedEventAction but leaves neutralAction, which still runs on hide if it was set
    /// earlier.
    /// </summary>
    public void SetShowingTime(float showingTime)
    {
		dialogType = DialogType.TIMED;
		this.finishedEventAction = null;
        
        this.showingTime = showingTime;
        
        UpdateDialogButtons();
    }
    
    /// <summary>
    /// Like the overload above, but keeps the supplied callback for OnHideEvent to run once the
    /// dialog is hidden.
    /// </summary>
    public void SetShowingTime(float showingTime, Action finishedEventAction)
    {
        dialogType = DialogType.TIMED;
        
        this.showingTime = showingTime;
        
        UpdateDialogButtons();
        
        this.finishedEventAction = finishedEventAction;
    }
    
    private void DefineTimedBehavior()
    {
        StartCoroutine(ShowForFixedSeconds()); 
    }
    
    private IEnumerator ShowForFixedSeconds()
	{
        yield return new WaitForSeconds(showingTime);
        Hide();
    }

    /// <summary>
    /// Overridden with an empty body, so pressing back runs none of the base handling.
    /// </summary>
    public override void OnBackButtonPressed()
    {
    
    }

	public override void OnShowEvent() 
	{
		base.OnShowEvent();
        
		// The timer starts here, not in SetShowingTime, so SetShowingTime must have run before
		// this event for the dialog to close itself.
		if ( dialogType == DialogType.TIMED )
		{
            DefineTimedBehavior();
		}
		
		SoundManager.Instance.PlaySFX( "popup_in" );
	}

	public override void OnHideEvent()
	{
		base.OnHideEvent();
        // finishedEventAction runs before neutralAction when both are set.
        if ( finishedEventAction != null )
        {
            finishedEventAction();
        }
        
        if ( neutralAction != null ) {
        	neutralAction();
        }
	}
	
	public override void Hide() 
	{
		base.Hide();
		SoundManager.Instance.PlaySFX( "popup_out" );
	}
	
	/// <summary>
	/// Switching to neutral also drops any timed callback. A null action is allowed, and the button
	/// then only hides the dialog.
	/// </summary>
	public void SetNeutralAction( Action neutralAction = null )
	{
		dialogType = DialogType.NEUTRAL;
		
		this.neutralAction = neutralAction;
		this.finishedEventAction = null;

		UpdateDialogButtons();

	}
	
	public void SetPositiveNegativeActions(Action acceptAction, Action declineAction)
	{
		dialogType = DialogType.POSITIVE_NEGATIVE;
		// Clears the neutral and timed callbacks so that OnHideEvent runs nothing extra after a
		// choice.
		this.neutralAction = null;
		this.finishedEventAction = null;

		// Refresh the buttons
		UpdateDialogButtons();
		
		this.positiveAction = acceptAction;
		this.negativeAction = declineAction;
	}

	public void SetPositiveNegativeActions(string acceptButtonMsg,  Action acceptAction, string negativeButtonMsg, Action declineAction) 
	{
		dialogType = DialogType.POSITIVE_NEGATIVE;

		// Refresh the buttons
		UpdateDialogButtons();

		this.positiveAction = acceptAction;
		this.negativeAction = declineAction;

		// GetComponentInChildren returns the first UILabel under each button; a button without one
		// keeps its existing text.
		UILabel positiveLabel = positiveButton.transform.GetComponentInChildren<UILabel>();
		UILabel negativeLabel = negativeButton.transform.GetComponentInChildren<UILabel>();
		this.neutralAction = null;
		this.finishedEventAction = null;
        Debug.LogWarning("Positive Label: " + positiveLabel);
		if ( positiveLabel != null )
		{
			positiveLabel.text = acceptButtonMsg;
		}
		if ( negativeLabel != null ) 
		{
			negativeLabel.text = negativeButtonMsg;
		}
	}

    public virtual void OnPositiveButtonClicked() {
		SoundManager.Instance.PlaySFX( "button" );
        // Hide is requested before the callback runs.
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
    
	/// <summary>
	/// Only hides; neutralAction runs from OnHideEvent.
	/// </summary>
	public virtual void OnNeutralButtonClicked() {
    	SoundManager.Instance.PlaySFX( "button" );
    	Hide();
	}
}
