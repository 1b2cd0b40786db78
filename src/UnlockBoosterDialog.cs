/*
 * Pre-level booster unlock popup driven by the tutorial. SetDisplay fills in the name, title,
 * descriptions and icon for the booster type and points the tutorial hand at the check button.
 * While the tutorial flag is unset and the hand is active, Hide is refused. AssignFreeBooster
 * grants the booster and sets the flag, which lets the dialog close. Closing posts a tutorial-end
 * event and a treasure-state event that carries the booster name.
 */
using UnityEngine;

public class UnlockBoosterDialog : ConcretePopupDialog {
    
    [SerializeField]
    UILabel boosterTitle;
    [SerializeField]
    LocalizedLabel boosterDesc;
    [SerializeField]
    LocalizedLabel boosterFreeDesc;
    [SerializeField]
    UISprite boosterIcon;
    
    [SerializeField]
    GameObject checkButton;

    /// <summary>
    /// Stays empty until SetDisplay matches one of the three booster types; it is sent with the
    /// events on hide.
    /// </summary>
    private string boosterName = string.Empty;
    
    // Use this for initialization
    void Start () 
    {
    
    }

	/// <summary>
	/// Declared without override, so it hides the base method: a call made through a
	/// ConcretePopupDialog reference runs only the base version.
	/// </summary>
	public void OnNeutralButtonClicked() {
        PurchaseTutorialBooster();
		SoundManager.Instance.PlaySFX( "booster_select" );
        // The base click also plays the button sound and calls Hide, so Hide is called twice on
        // this path before the briefing screen is shown.
        base.OnNeutralButtonClicked();
        Hide();
        ViewHandler.Instance.Show("LevelBriefingScreenPanel");
	}

    /// <summary>
    /// Only shows and casts the panel; SetDisplay must be called afterwards to fill it.
    /// </summary>
    public static UnlockBoosterDialog Create()
    {
        if ( ViewHandler.Instance == null ) {
            return null;
        }
        
		// Show the dialog based from the theme
        ViewHandler.Instance.Show("BoosterUnlockPanel");
        UnlockBoosterDialog concreteDialog = (UnlockBoosterDialog) ViewHandler.Instance.GetActiveView();
        
        return concreteDialog;
    }

    public void SetDisplay(BoosterConstants.PreLevelBoosterType preLevelBoosterType) {
        // Pre-Level Booster Information
        switch (preLevelBoosterType) {
            // Each case sets the same fields: an internal booster name, a display title, both
            // descriptions formatted with the title, and an icon sprite. A type that matches no
            // case leaves all of them as they were.
            case BoosterConstants.PreLevelBoosterType.AREA_BOMB:
                boosterName = "PreLevelBoosterWhirlwind";
                boosterTitle.text = "Whirlwind";
                boosterDesc.FormatText("PRE_LEVEL_BOOSTER_ADDED_STRING", new string[]{boosterTitle.text});
                boosterFreeDesc.FormatText("PRE_LEVEL_BOOSTER_PURCHASED_STRING", new string[]{boosterTitle.text});
                boosterIcon.spriteName = "booster_Area";
                break;
            case BoosterConstants.PreLevelBoosterType.LINE_BOMB:
                boosterName = "PreLevelBoosterLimestone";
                boosterTitle.text = "Limestone";
                boosterDesc.FormatText("PRE_LEVEL_BOOSTER_ADDED_STRING", new string[]{boosterTitle.text});
                boosterFreeDesc.FormatText("PRE_LEVEL_BOOSTER_PURCHASED_STRING", new string[]{boosterTitle.text});
                boosterIcon.spriteName = "booster_Line";
                break;
            case BoosterConstants.PreLevelBoosterType.COLOR_BOMB:
                boosterName = "PreLevelBoosterMagicDust";
                boosterTitle.text = "Magic Dust";
                boosterDesc.FormatText("PRE_LEVEL_BOOSTER_ADDED_STRING", new string[]{boosterTitle.text});
                boosterFreeDesc.FormatText("PRE_LEVEL_BOOSTER_PURCHASED_STRING", new string[]{boosterTitle.text});
                boosterIcon.spriteName = "booster_Color";
                break;
        }
        
        TutorialPrelevel.Instance.FocusOnBooster(boosterName);
        Vector3 checkButtonPosition = checkButton.transform.position;
        // Moves the hand 0.05 down and 0.02 left of the button's world position.
        checkButtonPosition.y -= 0.05f;
        checkButtonPosition.x -= 0.02f;
        TutorialPrelevel.Instance.ShowHandOn(checkButtonPosition, TutorialPrelevel.TutorialHandTarget.CHECKBUTTON);
    }

    public override void Hide()
    {
        // Refused while the tutorial flag is false and the hand is active; once AssignFreeBooster
        // sets the flag, Hide proceeds.
        if (PlayerInventory.PrelevelTutorial == false && TutorialPrelevel.Instance.IsHandActive == true) {
            return;
        }
        
        base.Hide();
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();
        // PurchaseTutorialBooster runs here as well as in the neutral click, so the tutorial-end
        // event is posted on every hide.
        PurchaseTutorialBooster();
        
        Parameters param = new Parameters();
        param.PutExtra("boosterName", boosterName);
        EventBroadcaster.Instance.PostEvent(EventNames.OVERRIDE_TREASURE_STATE, param);
    }

    public void AssignFreeBooster() {
        TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.CHECKBUTTON);
        PlayerInventory.AssignFreeBooster(boosterName);
        // Setting the flag after granting the booster is what lets Hide go through.
        PlayerInventory.PrelevelTutorial = true;
        Parameters param = new Parameters();
        param.PutExtra("boosterName", boosterName);
        EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_PRELEVELBOOSTER_UNLOCKCHECKED, param);
    }

    public void PurchaseTutorialBooster() {
        TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.CHECKBUTTON);
        EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_PRELEVELBOOSTER_END);
    }
}
