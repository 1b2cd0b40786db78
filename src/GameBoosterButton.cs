/*
 * Drives one in-game booster button on the HUD, taking its unlock level, gold price, inventory key
 * and trigger event from the serialized booster type. Start fills those settings, registers
 * observers and calls Enable, which locks or unlocks the button from level progress.
 * UpdatePurchaseableStatus then works out the free-reward state, the containers and the shown
 * count. A click toggles isTriggered, broadcasts HUD and booster events and activates or
 * deactivates the booster in GravityBoosterHandler. A CountdownTimer, together with the resetTimer
 * counted in Update, pulses a white overlay as a hint on free boosters, and broadcast events
 * pause, reset or stop that cycle.
 */
using UnityEngine;
using LandaRen;

public class GameBoosterButton : MonoBehaviour
{
    [SerializeField]
    private GameObject unlockContainer;
    [SerializeField]
    private GameObject lockContainer;
    [SerializeField]
    private UILabel goldAmountLabel;
    [SerializeField]
    private UILabel lockNumLabel;
    [SerializeField]
    private UILabel amountLabel;
    [SerializeField]
    private UISprite freeTagIcon;
    [SerializeField]
    private UISprite whiteOverlay;
	/// <summary>
	/// Copy of the trigger state read through GetThisBoosterTriggered; UpdatePurchaseableStatus
	/// sets it from isTriggered, and the FORCE_BOOSTER_TRIGGER handler sets it from its parameters.
	/// </summary>
	[SerializeField]
	private bool thisBoosterTriggered = false;

    public bool GetThisBoosterTriggered() {
        return thisBoosterTriggered;
    }

    /// <summary>
    /// Shows owned plus free boosters, using the labels' parent objects as two alternative badges.
    /// For example, 0 owned and 0 free shows the gold price badge instead of the count. Does
    /// nothing when amountLabel is unassigned; before Start runs, boosterKeyName is still empty.
    /// </summary>
    public void UpdateAmount() {
        if (amountLabel != null) {
            int ownedAmount = PlayerInventory.GetCurrentBoosterAmount(boosterKeyName);
            int tempAmount = PlayerInventory.GetFreeBooster(boosterKeyName);
            int totalCount = ownedAmount + tempAmount;

            amountLabel.text = totalCount.ToString();
            bool hasChance = totalCount > 0;
            bool hasNoChance = totalCount <= 0;

            // During a booster tutorial the count badge always shows, even at zero, so the price
            // badge never appears.
            if (hasTutorial) {
                hasChance = true;
                hasNoChance = false;
            }
            amountLabel.transform.parent.gameObject.SetActive(hasChance);
            goldAmountLabel.transform.parent.gameObject.SetActive(hasNoChance);
        }
    }

    const string FIRST_UNLOCKED = "freeBooster_";
    const int HAS_BLOCKER = 1;
    public const string BOOSTER_TYPE_KEY = "BOOSTER_TYPE_KEY";
    /// <summary>
    /// True while the "freeBooster" reward for lockedUntilLevel is still available; this gates the
    /// hint cycle and the free tag.
    /// </summary>
    private bool freeBooster;
    private bool isShowHint = false;
    private bool isPause = false;
    private bool clickable = true;
    /// <summary>
    /// While true, clicks open the hint panel with the unlock level instead of toggling the
    /// booster.
    /// </summary>
    private bool locked = true;
    private string boosterKeyName = string.Empty;
    private string boosterEventName = string.Empty;

    private UIButton boosterButton;
    [SerializeField]
    private BoosterConstants.MainGameBoosterType boosterType;
    private int lockedUntilLevel;

    private int requiredGold;

    /// <summary>
    /// Set by PrepareForTutorial for the matching type. It keeps the button from locking, forces
    /// the count badge and keeps the booster triggered after a click.
    /// </summary>
    private bool hasTutorial = false;
	/// <summary>
	/// Stops TurnOfTriggered from reactivating a button that HideForTutorial has hidden.
	/// </summary>
	private bool hiddenForTutorial = false;
    /// <summary>
    /// Whether this booster is currently selected; clicks flip it, and TurnOfTriggered,
    /// TutorialFinished and SetActiveButton overwrite it.
    /// </summary>
    private bool isTriggered = false;

    private CountdownTimer hintTimer;
    /// <summary>
    /// Seconds the hint overlay has been visible; Update clears the hint once this reaches 4.
    /// </summary>
    [SerializeField]
    private float resetTimer = 0.0f;

    public BoosterConstants.MainGameBoosterType BoosterType {
        get { return boosterType; }
    }

    public string BoosterName {
        get { return boosterKeyName; }
    }

    /// <summary>
    /// These two tutorial observers are registered in Awake, which Unity runs before Start; the
    /// other observers wait until Start.
    /// </summary>
    void Awake()
    {
        EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_SETBOOSTERCLICKABLE, SetButtonClickable);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_HIDE_BOOSTERBUTTONS, HideForTutorial);
    }

    // Use this for initialization
    void Start()
    {
        //start timer
        StartHint();

        // Each type fixes its unlock level, gold price, inventory key and the event posted when it
        // is toggled. All four currently cost 10 gold; AXE unlocks first, at level 13.
        switch (boosterType)
        {
            case BoosterConstants.MainGameBoosterType.WHIRLWIND:
                lockedUntilLevel = 22;
                requiredGold = 10;
                boosterKeyName = "InGameBoosterWhirlwind";
                boosterEventName = EventNames.TRIGGER_BOOSTER_WHIRLWIND;
                break;
            case BoosterConstants.MainGameBoosterType.AXE:
                lockedUntilLevel = 13;
                requiredGold = 10;
                boosterKeyName = "InGameBoosterDestroyObstacle";
                boosterEventName = EventNames.TRIGGER_BOOSTER_DESTROYBLOCKERS;
                break;
            case BoosterConstants.MainGameBoosterType.LIMESTONE:
                lockedUntilLevel = 25;
                requiredGold = 10;
                boosterKeyName = "InGameBoosterLimestone";
                boosterEventName = EventNames.TRIGGER_BOOSTER_LIMESTONE;
                break;
            case BoosterConstants.MainGameBoosterType.MAGIC_DUST:
                lockedUntilLevel = 28;
                requiredGold = 10;
                boosterKeyName = "InGameBoosterMagicdust";
                boosterEventName = EventNames.TRIGGER_BOOSTER_COLLECTCUBES;
                break;
        }

        if (lockNumLabel != null) {
            lockNumLabel.text = lockedUntilLevel.ToString();
        }
        goldAmountLabel.text = requiredGold.ToString();

        boosterButton = GetComponent<UIButton>();
        // Both containers start hidden, and Enable then decides which one to show.
        lockContainer.SetActive(false);
        unlockContainer.SetActive(false);

        //tutorial
        EventBroadcaster.Instance.AddObserver(EventNames.TRIGGER_PREPARE_BOOSTER, PrepareForTutorial);
        EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_BOOSTER_PLUSONE, AddFreeTutorialBooster);

        EventBroadcaster.Instance.AddObserver(EventNames.TRIGGER_BOOSTER_HUD_UPDATE, BoosterUsed);
        EventBroadcaster.Instance.AddObserver(EventNames.ON_GAMPLAY_FINISHED, SwitchOffButton);
        EventBroadcaster.Instance.AddObserver(EventNames.FORCE_BOOSTER_TRIGGER, UpdatePurchaseableStatusWithParams);

        //booster manager
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BOOSTER_PAUSE, Pause);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BOOSTER_UNPAUSE, UnPause);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BOOSTER_FORCESTOP, ForceStop);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BOOSTER_FORCERESET, ForceReset);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BOOSTER_UPDATE, UpdateBooster);

        // Enable has to come after the switch, because UpdateLockStatus and
        // UpdatePurchaseableStatus read lockedUntilLevel and boosterKeyName.
        Enable();
    }

    void OnDestroy() {
        EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_PREPARE_BOOSTER);
        EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_BOOSTER_PLUSONE);
        EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_BOOSTER_HUD_UPDATE);
        EventBroadcaster.Instance.RemoveObserver(EventNames.FORCE_BOOSTER_TRIGGER);

        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_BOOSTER_PAUSE);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_BOOSTER_UNPAUSE);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_BOOSTER_FORCESTOP);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_BOOSTER_FORCERESET);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_BOOSTER_UPDATE);

        EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_SETBOOSTERCLICKABLE);
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_HIDE_BOOSTERBUTTONS);
    }

    /// <summary>
    /// Time accumulates only while a free booster's hint is showing and play is not paused.
    /// ClearHint sets the counter back to zero, so each hint stays up for about 4 seconds.
    /// </summary>
    void Update()
    {
        if (freeBooster && isShowHint && !isPause)
        {
            resetTimer += Time.deltaTime;
        }

        if (resetTimer >= 4.0f)
        {
            ClearHint();
        }
    }

    /// <summary>
    /// Needs a CountdownTimer on the same object, with its period read from the
    /// "COLLECTIBLE_HINT_TIME" constant. ShowHint runs each time the timer ends.
    /// </summary>
    private void StartHint()
    {
        hintTimer = GetComponent<CountdownTimer>();
        hintTimer.SetupTimer(GameConstants.Instance.Get<float>("COLLECTIBLE_HINT_TIME"));
        hintTimer.StartTimer();
        hintTimer.onTimerEnded = ShowHint;
    }

    /// <summary>
    /// Skipped when there is no free booster or the lock container is showing. Otherwise it shows
    /// and replays the overlay, sets isShowHint so Update starts counting, and restarts the timer
    /// so the hint comes back.
    /// </summary>
    private void ShowHint()
    {
        if (!freeBooster || lockContainer.activeSelf)
        {
            return;
        }

        whiteOverlay.gameObject.SetActive(true);
        ResetTween();
        
        isShowHint = true;
        if (hintTimer != null)
        {
            hintTimer.StartTimer();
        }
    }

    private void ClearHint()
    {
        isShowHint = false;
        ResetTween();
        whiteOverlay.gameObject.SetActive(false);
        resetTimer = 0;
    }

    /// <summary>
    /// Clears the hint flags without touching the overlay, then restarts the timer through Reset.
    /// </summary>
    private void ForceClearHint()
    {
        isShowHint = false;
        resetTimer = 0;
        Reset();
    }

    /// <summary>
    /// Clears the pause flag and restarts the hint timer from its full period.
    /// </summary>
    public void Reset()
    {
        if (hintTimer != null)
        {
            isPause = false;
            hintTimer.StartTimer();
        }
    }

    /// <summary>
    /// Stops the timer. For a free booster it also rewinds the overlay tween and disables it so the
    /// pulse freezes; isPause also halts resetTimer in Update.
    /// </summary>
    public void Pause()
    {
        if (hintTimer != null)
        {
            isPause = true;
            hintTimer.StopTimer();
        }

        if (freeBooster)
        {
            ResetTween();
            whiteOverlay.GetComponent<TweenAlpha>().enabled = false;
        }
    }

    /// <summary>
    /// ResumeTimer continues the stopped countdown instead of restarting it, and the tween is
    /// re-enabled and replayed.
    /// </summary>
    public void UnPause()
    {
        if (hintTimer != null)
        {
            isPause = false;
            hintTimer.ResumeTimer();
        }

        if (freeBooster)
        {
            whiteOverlay.GetComponent<TweenAlpha>().enabled = true;
            ResetTween();
        }
    }

    /// <summary>
    /// The hint does not return until Reset or ForceReset restarts the timer.
    /// </summary>
    public void ForceStop()
    {
        ClearHint();
        hintTimer.StopTimer();
    }

    public void ForceReset()
    {
        ClearHint();
        Reset();
    }

    /// <summary>
    /// Sets the overlay alpha to zero on both the sprite and the tween, then plays forward and
    /// rewinds so the pulse starts again from transparent.
    /// </summary>
    private void ResetTween() {
        whiteOverlay.GetComponent<TweenAlpha>().from = 0;
        whiteOverlay.color = new Color(1f, 1f, 1f, 0);
        whiteOverlay.GetComponent<TweenAlpha>().value = 0;
        whiteOverlay.GetComponent<TweenAlpha>().PlayForward();
        whiteOverlay.GetComponent<TweenAlpha>().ResetToBeginning();
    }

    /// <summary>
    /// Hides the unlock container, free tag and count badge, and shows the lock container.
    /// </summary>
    private void Lock()
    {
        locked = true;
        unlockContainer.SetActive(false);
        lockContainer.SetActive(true);
        freeTagIcon.gameObject.SetActive(false);
        if (amountLabel != null) {
            amountLabel.transform.parent.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Only hides the lock container. The unlock container and the count are shown afterwards by
    /// UpdatePurchaseableStatus.
    /// </summary>
    private void Unlock() {
        lockContainer.SetActive(false);
        locked = false;
        boosterButton.state = UIButtonColor.State.Normal;
    }

    private void Enable()
    {
        UpdateLockStatus();
    }

    /// <summary>
    /// For example, AXE unlocks at 13: if the last unlocked level is 13 the button unlocks, and if
    /// it is 12 it locks, unless a tutorial is running, in which case it is left as is. With
    /// DebugForceLevel, the level being played counts instead.
    /// </summary>
    private void UpdateLockStatus()
    {
        int lastUnlockedLevelNum = LevelProgressionManager.Instance.GetLastUnlockedLevel();

        if (GamePlayManager.Instance.DebugForceLevel) {
            lastUnlockedLevelNum = GamePlayManager.Instance.GetLevelNumber();
        }

        if (lastUnlockedLevelNum >= lockedUntilLevel)
        {
            Unlock();
            UpdatePurchaseableStatus();
        }
        else if (!hasTutorial) {
            Lock();
        }
    }

    private void UpdatePurchaseableStatus()
    {
        int ownedAmount = PlayerInventory.GetCurrentBoosterAmount(boosterKeyName);
        int tempAmount = PlayerInventory.GetFreeBooster(boosterKeyName);
        int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();

        // freeBooster follows the reward for this booster's unlock level.
        if (ProfileDataSystem.Instance.IsRewardAvailable("freeBooster", lockedUntilLevel))
        {
            freeBooster = true;
        } else
        {
            freeBooster = false;
        }

        // A free reward is redeemed once the player holds none, e.g. 0 owned and 0 free with the
        // reward still open, so it stops counting as free.
        if (ownedAmount + tempAmount <= 0 && freeBooster)
        {
            freeBooster = false;
            ProfileDataSystem.Instance.RedeemReward("freeBooster", lockedUntilLevel, true);
        }

		thisBoosterTriggered = isTriggered;
        // While triggered, the unlock container and free tag stay hidden.
        if (isTriggered)
        {
            unlockContainer.SetActive(false);
            freeTagIcon.gameObject.SetActive(false);
        }
        else
        {
            unlockContainer.SetActive(true);
            freeTagIcon.gameObject.SetActive(false);
            // The free tag is shown only for WHIRLWIND.
            if (freeBooster && boosterType == BoosterConstants.MainGameBoosterType.WHIRLWIND)
            {
                freeTagIcon.gameObject.SetActive(true);
            }

			bool clickAllowed = true;
            //booster manager broadcast
            if (!TutorialHandler.Instance.IsTutorialBoosterActive() && GravityBoosterHandler.Instance.HasActiveBooster && BoosterType != GravityBoosterHandler.Instance.GetActiveType())
            {
				clickAllowed = false;
            }

			if (clickAllowed) {
				Parameters hudParams = new Parameters();
				hudParams.PutExtra("isTriggered", isTriggered);
				EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_HUD_UPDATE, hudParams);
			}
        }

        UpdateAmount();
    }

    /// <summary>
    /// Handles FORCE_BOOSTER_TRIGGER. Unlike UpdatePurchaseableStatus, it does not recheck the
    /// reward, and when untriggered it also posts the booster's own event, passing the name and
    /// event name.
    /// </summary>
    private void UpdatePurchaseableStatusWithParams(Parameters parameter)
    {
        thisBoosterTriggered = parameter.GetBoolExtra("ThisBoosterTriggered", false);

        int ownedAmount = PlayerInventory.GetCurrentBoosterAmount(boosterKeyName);

        if (isTriggered)
        {
            unlockContainer.SetActive(false);
            freeTagIcon.gameObject.SetActive(false);
        }
        else
        {
            unlockContainer.SetActive(true);
            freeTagIcon.gameObject.SetActive(false);
            if (freeBooster && boosterType == BoosterConstants.MainGameBoosterType.WHIRLWIND)
            {
                freeTagIcon.gameObject.SetActive(true);
            }

            Parameters hudParams = new Parameters();
            hudParams.PutExtra("isTriggered", isTriggered);
            hudParams.PutExtra("boosterName", boosterKeyName);
            hudParams.PutExtra("boosterEventName", boosterEventName);
            EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_HUD_UPDATE, hudParams);
            EventBroadcaster.Instance.PostEvent(boosterEventName, hudParams);
        }

        UpdateAmount();
    }

    /// <summary>
    /// The checks run in order: a booster tutorial that does not need this type blocks the click
    /// first, then clickable, then tutorial input and the post-game bomb state.
    /// </summary>
    public void OnButtonClicked() {
		if (TutorialHandler.Instance.IsTutorialBoosterActive() && !TutorialHandler.Instance.RequiresBoosterClick(BoosterType)) {
			return;
		}

        // Read before any tutorial refresh can redeem the reward, so the posted value reflects the
        // state at the moment of the click.
        bool rewardAvailable = ProfileDataSystem.Instance.IsRewardAvailable("freeBooster", lockedUntilLevel);
        // Kept so that deactivation and the hide-hint event happen only when the click turns an
        // active booster off.
        bool wasTriggered = isTriggered;
        if (clickable) {
            if ((hasTutorial && !TutorialHandler.Instance.AllowInput()) || GamePlayManager.Instance.GetBombHandler().GetState() == GravityBombs.BombHandlerStateType.POST_GAME) {
                return;
            }
            if (locked) {
                SoundManager.Instance.PlaySFX("button_locked");
                // Leaves a hint panel that is already open in place.
                if(ViewHandler.Instance.IsViewExisting("SpecialHintPanel")) {
                    return;
                }

                ViewHandler.Instance.Show("SpecialHintPanel");
                SpecialHintPanel hintPanel = (SpecialHintPanel)ViewHandler.Instance.GetActiveView();
                // The panel takes the sprite name of the UISprite on this object and the unlock
                // level.
                hintPanel.UpdateInfo(GetComponent<UISprite>().spriteName, lockedUntilLevel);
                hintPanel.SetShowingTime(2.5f, null);
            } else {
                //update the image and count
                GravityBoosterTracker tracker = GravityBoosterHandler.Instance.GetTracker(BoosterType);
                tracker.UpdateAmount();

                int ownedAmount = PlayerInventory.GetCurrentBoosterAmount(boosterKeyName);
                int tempAmount = PlayerInventory.GetFreeBooster(boosterKeyName);
                int totalAmount = ownedAmount + tempAmount;

                int goldAmount = ProfileDataSystem.Instance.GetGoldCount();

                if (hasTutorial) {
                    Parameters tutorialParams = new Parameters();
                    tutorialParams.PutExtra("event", (int)TutorialHandler.TutorialEventKeys.USE_BOOSTER);
                    tutorialParams.PutExtra("amount", 1);
                    tutorialParams.PutExtra("type", (int)boosterType);
                    tutorialParams.PutExtra("name", boosterKeyName);
                    EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, tutorialParams);

                    // The tutorial continues only while more than one free booster is held: 2
                    // keeps hasTutorial true, and 1 ends it. The free count was read before the
                    // tutorial event was posted.
                    hasTutorial = tempAmount > 1;
                    UpdatePurchaseableStatus();
                }

                if(isTriggered) {
                    SoundManager.Instance.PlaySFX("booster_deselect");
                    isTriggered = false;
                } else {
                    SoundManager.Instance.PlaySFX("booster_select");
                    isTriggered = true;
                }

                // During a tutorial the booster stays selected even if this click toggled it off.
                if (hasTutorial) {
                    isTriggered = true;
                }

                Parameters parameters = new Parameters();
                parameters.PutExtra("boosterName", boosterKeyName);
                parameters.PutExtra("isTriggered", isTriggered);
                parameters.PutExtra("boosterEventName", boosterEventName);
                parameters.PutExtra("rewardAvailable", rewardAvailable);
                // The HUD and the booster-specific event receive the same parameters.
                EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_HUD_UPDATE, parameters);
                EventBroadcaster.Instance.PostEvent(boosterEventName, parameters);

                Parameters hintParams = new Parameters();
                hintParams.PutExtra("name", boosterKeyName);
                hintParams.PutExtra("type", (int)boosterType);

                if (isTriggered) {
                    GravityBoosterHandler.Instance.ActivateBooster(BoosterType);

                    AnalyticsManager.Instance.MonetizationSelectItem(boosterKeyName);
                    // No hint is shown while a tutorial is running.
                    if (!hasTutorial) {
                        EventBroadcaster.Instance.PostEvent(EventNames.BOOSTER_SHOW_HINT, hintParams);
                    }
                } else {
                    if (wasTriggered) {
                        GravityBoosterHandler.Instance.DeactivateBooster(BoosterType);
                        EventBroadcaster.Instance.PostEvent(EventNames.BOOSTER_HIDE_HINT, hintParams);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deactivates the booster only if this button had it triggered, shows the button again unless
    /// a tutorial hid it, and restarts the hint cycle.
    /// </summary>
    public void TurnOfTriggered()
    {
        if (isTriggered)
        {
            isTriggered = false;
            GravityBoosterHandler.Instance.DeactivateBooster(BoosterType);
        }

        if (!hiddenForTutorial) {
            gameObject.SetActive(true);
        }
        ForceReset();
    }

    /// <summary>
    /// A missing type key reads as -1 and is ignored; only the button whose type matches grants
    /// itself a free booster.
    /// </summary>
    public void AddFreeTutorialBooster(Parameters parameters)
    {
        int boosterCode = parameters.GetIntExtra(BOOSTER_TYPE_KEY, -1);

        if (boosterCode != -1)
        {
            BoosterConstants.MainGameBoosterType otherBoosterType = (BoosterConstants.MainGameBoosterType)boosterCode;

            if (boosterType == otherBoosterType)
            {
                PlayerInventory.AssignFreeBooster(boosterKeyName);
                UpdatePurchaseableStatus();
            }
        }
    }

    /// <summary>
    /// hasTutorial is set before Enable, so a booster below its unlock level is not locked, and the
    /// count badge is forced on.
    /// </summary>
    private void PrepareForTutorial(Parameters parameters)
    {
        int boosterCode = parameters.GetIntExtra(BOOSTER_TYPE_KEY, -1);

        if (boosterCode != -1) {
            BoosterConstants.MainGameBoosterType otherBoosterType = (BoosterConstants.MainGameBoosterType)boosterCode;

            if (boosterType == otherBoosterType) {
                hasTutorial = true;
                Enable();
                UpdatePurchaseableStatus();
            }
        }
    }

	/// <summary>
	/// Turns clicks off when gameplay finishes; only SetButtonClickable turns them back on.
	/// </summary>
	private void SwitchOffButton() {
		clickable = false;
	}

	/// <summary>
	/// Disabling the component also stops Unity from calling Update, which freezes the hint
	/// counter.
	/// </summary>
	public void SetButtonClickable(Parameters buttonParams) {
		clickable = buttonParams.GetBoolExtra("clickable", false);
		enabled = clickable;
	}

    public void TutorialFinished()
    {
        hasTutorial = false;
        isTriggered = false;
    }

    /// <summary>
    /// When isTrigger is false, this deactivates whatever booster the handler has active, not only
    /// this one.
    /// </summary>
    public void SetActiveButton(bool isActive, bool isTrigger = false)
    {
        isTriggered = isTrigger;

        gameObject.SetActive(isActive);
        if (!isTrigger)
        {
            GravityBoosterHandler.Instance.DeactivateBooster(GravityBoosterHandler.Instance.GetActiveType());
        }
    }

    public void UpdateBooster()
    {
        UpdatePurchaseableStatus();
    }

	public void HideForTutorial() {
		hiddenForTutorial = true;
		gameObject.SetActive(false);
	}

    /// <summary>
    /// During a tutorial the booster stays triggered and only the count refreshes.
    /// </summary>
    public void BoosterUsed()
    {
        if (!hasTutorial)
        {
            TurnOfTriggered();
        }

        UpdateAmount();
    }

    public void OnEnable() { }
    public void OnDisEnable() { }
}
