/*
 * Extra-moves or extra-time offer shown when a level runs out of moves or time. UpdateDisplay sets
 * up the bundle offer, which is extra moves plus a booster chosen from the first unfinished
 * objective. SetToAddPanel switches to the add-only offer and sets addMovesType, which then
 * decides the package and price bought. A 60-second countdown hides the view. A purchase posts
 * ON_SUCCESSFUL_PURCHASE_EXTEND with a Parameters bundle. OnHideEvent then resumes play, shows an
 * outro, or just unpauses, depending on purchaseSuccess, addMovesType, typeLimit and isEndGame.
 */
using System;
using System.Collections.Generic;
using static PELRODORAnalytics;
using UnityEngine;

public class OutOfMovesScreen : View
{
    /// <summary>
    /// Keys that ProcessPurchase writes into the bundle posted with ON_SUCCESSFUL_PURCHASE_EXTEND.
    /// </summary>
    public const string BOOSTER_SPRITE_KEY = "BOOSTER_SPRITE_KEY";
    public const string PACKAGED_BOOSTER = "PACKAGED_BOOSTER";
    public const string IS_FROM_OUT_OF_MOVES_KEY = "IS_FROM_OUT_OF_MOVES_KEY";

    public const string OUTRO_TIMES_UP_STRING = "OUTRO_TIMES_UP_STRING";
    public const string OUTRO_OUT_OF_MOVES_STRING = "OUTRO_OUT_OF_MOVES_STRING";
    /// <summary>
    /// Duration handed to countdownTimer by StartOutOfMoveTimer. When it expires the view hides.
    /// </summary>
    public const float OUT_OF_MOVES_TIME_LIMIT = 60f; //seconds

    [SerializeField] private LocalizedLabel titleLabel;
    [SerializeField] private LocalizedLabel descriptionLabel;
    [SerializeField] private UILabel playerGoldAmountLabel;
    [SerializeField] private UILabel goldPriceLabel;
    [SerializeField] private LocalizedLabel buttonText;
    [SerializeField] private CountdownTimer countdownTimer;
    [SerializeField] private UILabel timeLeftLabel;
    [SerializeField] private UIEventTrigger addButton;
    [SerializeField] private UIButton closeButton;
    [SerializeField] private UISprite boosterIcon;
    [SerializeField] private GameObject boosterIconContainer;
    [SerializeField] private GameObject plusIconObject;
    [SerializeField] private UIGrid movesAndBoosterGrid;
    [SerializeField] private ObjectiveViewHandler objectiveViewHandler;

    /// <summary>
    /// Set by UpdateDisplay or SetToAddPanel. OnHideEvent calls Contains on it whenever no purchase
    /// was made and addMovesType is false, so one of those two methods must run before such a hide.
    /// </summary>
    private string typeLimit;
    private bool purchaseSuccess;
    private bool addMovesType;
    private bool isEndGame;
    private GameHudScreen gameHudScreen;
    /// <summary>
    /// Stays WHIRLWIND until UpdateBoosterIcon picks a type for the current objective.
    /// </summary>
    private BoosterConstants.MainGameBoosterType packageBoosterType = BoosterConstants.MainGameBoosterType.WHIRLWIND;

    private void OnEnable()
    {
        SoundManager.Instance.PlaySFX("popup_in", 0.5f, 1f);
    }

    private void Start()
    {
        // Paired with the removal in OnDestroy, so the handler stops receiving gold updates once
        // the view is destroyed.
        EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
    }

    private void Update()
    {
        // Adds one to the timer value, so a value of 0 shows "1". This runs every frame, even
        // while the label is hidden.
        int remainingSeconds = countdownTimer.GetTimeDuration + 1;
        timeLeftLabel.text = remainingSeconds.ToString();
    }

    private void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
    }

    public void UpdateDisplay(string limitsName)
    {
        typeLimit = limitsName;
        playerGoldAmountLabel.text = ProfileDataSystem.Instance.GetGoldCount().ToString();

        // The limit type is matched by substring, so any name containing GAME_TIME_STRING takes
        // the time branch. The price label is set here, but the amount actually charged is chosen
        // in OnBuyButtonClicked from addMovesType.
        if (typeLimit.Contains("GAME_TIME_STRING"))
        {
            titleLabel.FormatText("TIME_LIMIT_REACHED_TITLE_STRING");
            descriptionLabel.FormatText("TIME_LIMIT_REACHED_ASK_STRING");
            goldPriceLabel.text = 12.ToString();
        }
        else
        {
            titleLabel.FormatText("MOVE_LIMIT_REACHED_TITLE_STRING");
            descriptionLabel.FormatText("OUT_OF_MOVES_DESC_STRING");
            goldPriceLabel.text = 15.ToString();
        }

        UpdateBoosterIcon();
    }

    /// <summary>
    /// Sets addMovesType, which switches both the purchased package and the OnHideEvent branches to
    /// the add-only path.
    /// </summary>
    public void SetToAddPanel(string limitsName)
    {
        typeLimit = limitsName;

        if (typeLimit.Contains("GAME_TIME_STRING"))
        {
            titleLabel.FormatText("Need More Time?");
            descriptionLabel.FormatText("Add +" + 30.ToString() + " seconds!");
            goldPriceLabel.text = 15.ToString();
        }
        else
        {
            titleLabel.FormatText("TITLE_ADD_MORE_MOVES_STRING");
            descriptionLabel.FormatText("ADD_MOVES_DESC_STRING", 5.ToString());
            goldPriceLabel.text = 12.ToString();
            // Only the moves branch hides the booster and plus icons; Reposition lays out the
            // remaining grid children again.
            boosterIconContainer.SetActive(false);
            plusIconObject.SetActive(false);
            movesAndBoosterGrid.Reposition();
        }

        Debug.Log("Changing to add panel");

        playerGoldAmountLabel.text = ProfileDataSystem.Instance.GetGoldCount().ToString();
        buttonText.FormatText("ADD_MORE_MOVES_ADD_STRING");
        addMovesType = true;
        // Hidden here; StartOutOfMoveTimer shows it again.
        timeLeftLabel.gameObject.SetActive(false);

        UpdateBoosterIcon();
    }

    /// <summary>
    /// The order matters: StartOutOfMoveTimer runs after SetToAddPanel so the time label that
    /// SetToAddPanel hid is shown again with the running countdown.
    /// </summary>
    public void SetMovesAddPanelFirstFail()
    {
        SetToAddPanel("GAME_MOVES_STRING");
        ShowSunDial();
        StartOutOfMoveTimer();
        addMovesType = true;
    }

    /// <summary>
    /// Read only in OnHideEvent, where it selects the out-of-moves outro when no purchase was made
    /// and the earlier branches do not apply.
    /// </summary>
    public void MarkAsEndGame()
    {
        isEndGame = true;
    }

    private void UpdateBoosterIcon()
    {
        //change booster icon
        var targetObjective = GameRules.Instance.GetObjectives().GetFirstUnfinishedObjective();
        // With no unfinished objective, the choice falls back to TARGET_SCORE. The unbox through
        // int requires the stored value to be a boxed int, or it throws.
        var objectiveType = targetObjective == null
            ? ObjectiveType.TARGET_SCORE
            : (ObjectiveType)(int)targetObjective["OBJECTIVE_TYPE_KEY"];

        // A boss level overrides the objective mapping. An objective type not listed below keeps
        // the previous sprite and booster type.
        if (LevelProgressionManager.Instance.IsInBossLevel())
        {
            boosterIcon.spriteName = "booster_Line";
            packageBoosterType = BoosterConstants.MainGameBoosterType.LIMESTONE;
        }
        else
        if (objectiveType == ObjectiveType.TARGET_SCORE)
        {
            boosterIcon.spriteName = "booster_Color";
            packageBoosterType = BoosterConstants.MainGameBoosterType.MAGIC_DUST;
        }
        else if (objectiveType == ObjectiveType.COLLECT_CUBES)
        {
            boosterIcon.spriteName = "booster_Color";
            packageBoosterType = BoosterConstants.MainGameBoosterType.MAGIC_DUST;
        }
        else if (objectiveType == ObjectiveType.DESTROY_BLOCKER)
        {
            // Example: a blocker objective that counts DIAMOND_STONE gets the area icon and
            // WHIRLWIND; one that counts only other blockers gets the destroy icon and AXE.
            var targetBlockers = (Dictionary<BlockerType, ObstacleCounter>)targetObjective["OBJECTIVE_COUNTING_BLOCKER_KEY"];
            if (targetBlockers.ContainsKey(BlockerType.DIAMOND_WOOD) ||
                targetBlockers.ContainsKey(BlockerType.DIAMOND_STONE))
            {
                boosterIcon.spriteName = "booster_Area";
                packageBoosterType = BoosterConstants.MainGameBoosterType.WHIRLWIND;
            }
            else
            {
                boosterIcon.spriteName = "booster_Destroy";
                packageBoosterType = BoosterConstants.MainGameBoosterType.AXE;
            }
        }
        else if (objectiveType == ObjectiveType.REMOVE_DISEASE)
        {
            boosterIcon.spriteName = "booster_Area";
            packageBoosterType = BoosterConstants.MainGameBoosterType.WHIRLWIND;
        }
        else if (objectiveType == ObjectiveType.COLLECT_OBJECTS)
        {
            boosterIcon.spriteName = "booster_Line";
            packageBoosterType = BoosterConstants.MainGameBoosterType.LIMESTONE;
        }
        else if (objectiveType == ObjectiveType.CLEAR_IMPURITIES)
        {
            boosterIcon.spriteName = "booster_Area";
            packageBoosterType = BoosterConstants.MainGameBoosterType.WHIRLWIND;
        }
        else if (objectiveType == ObjectiveType.DEFEAT_BOSS)
        {
            boosterIcon.spriteName = "booster_Line";
            packageBoosterType = BoosterConstants.MainGameBoosterType.LIMESTONE;
        }
    }

    public void StartOutOfMoveTimer()
    {
        countdownTimer.SetupTimer(OUT_OF_MOVES_TIME_LIMIT);
        // The timer's end only hides the view; OnHideEvent then decides whether play resumes or an
        // outro shows.
        countdownTimer.onTimerEnded = delegate() { this.Hide(); };
        countdownTimer.StartTimer();
        timeLeftLabel.gameObject.SetActive(true);
    }

    public void OnGoldChanged()
    {
        playerGoldAmountLabel.text = ProfileDataSystem.Instance.GetGoldCount().ToString();
    }

    #region Off-Game Controls
    public void OnCloseButtonClicked()
    {
        // Disabled so repeated clicks do nothing; OnShowEvent enables it again.
        closeButton.isEnabled = false;
        this.Hide();
        SoundManager.Instance.PlaySFX("button", 0f, 1f);
    }

    public void OnBuyButtonClicked()
    {
        Debug.LogWarning("BUY BUTTON CLICKED!");
        SoundManager.Instance.PlaySFX("button", 0f, 1f);

        // The price and package name both follow addMovesType: 12 gold for "ExtraMoves", 15 for
        // "ExtraMovesWithFreeBooster". The buy button stays hidden until OnShowEvent reactivates
        // it.
        int goldPrice = addMovesType ? 12 : 15;
        addButton.gameObject.SetActive(false);

        string packageName = addMovesType ? "ExtraMoves" : "ExtraMovesWithFreeBooster";
        if (PPLSDK.GoldStore != null)
        {
            PurchasingHelper.BuyInGameBooster(new string[] { packageName }, goldPrice, success =>
            {
                if (success)
                {
                    SoundManager.Instance.PlaySFX("addmove", 0f, 1f);
                    AnalyticsManager.Instance.MonetezationGetItem(ItemId.MoreMove.ToString());
                    Debug.Log("ExtraMoves successfully Bought!");
                    purchaseSuccess = true;
                    ProcessPurchase();
                    this.Hide();
                }
                else
                {
                    // Pausing keeps the countdown from expiring while the gold store is open;
                    // OnShowEvent unpauses it when this view is shown again.
                    countdownTimer.Pause();
                    ShowGoldStorePanel();
                }
            });
        }
        else
        {
            // Without a gold store, the purchase is granted directly without calling
            // PurchasingHelper.
            purchaseSuccess = true;
            ProcessPurchase();
            this.Hide();
        }
    }

    private void ShowGoldStorePanel()
    {
        if (Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING"))
        {
            ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
        }
        else
        {
            ViewHandler.Instance.Show("GetMoreGoldPanel");
        }
    }

    private void ProcessPurchase()
    {
        // ADDED_NEW_VALUE_KEY is always 5. Booster data is added only for the bundle offer. For
        // example, with addMovesType false it adds the sprite name, such as "booster_Color", and
        // (int)MAGIC_DUST, and IS_FROM_OUT_OF_MOVES_KEY is true.
        Parameters processBundle = new Parameters();
        processBundle.PutExtra("ADDED_NEW_VALUE_KEY", 5);
        if (!addMovesType)
        {
            processBundle.PutExtra(BOOSTER_SPRITE_KEY, boosterIcon.spriteName);
            processBundle.PutExtra(PACKAGED_BOOSTER, (int)packageBoosterType);
        }
        processBundle.PutExtra(IS_FROM_OUT_OF_MOVES_KEY, !addMovesType);

        EventBroadcaster.Instance.PostEvent(EventNames.ON_SUCCESSFUL_PURCHASE_EXTEND, processBundle);
    }

    #endregion

    #region ViewBehaviour Overrides

    public override void OnShowEvent()
	{
		Debug.Log("Out of moves : OnShowEvent");
        base.OnShowEvent();
        addButton.gameObject.SetActive(true);
        closeButton.isEnabled = true;
        SetCancelable(false);
		countdownTimer.UnPause();
        GamePauseHandler.Instance.SetPauseWithoutPanel(true, true, false);

		// The HUD reference is cached because OnHideEvent uses it to make the HUD visible again,
		// so OnHideEvent depends on this method having run first.
		gameHudScreen = ViewHandler.Instance.FindActiveView("GameHUDPanel").GetComponent<GameHudScreen>();
		gameHudScreen.SetVisibility(false);

		objectiveViewHandler.FormatObjectivesView();
    }

	public override void OnHideEvent()
	{
		base.OnHideEvent();
		Debug.Log("Out of moves : OnHideEvent - purchaseSuccess " + purchaseSuccess);
		// Branches are tried in order, and a successful purchase wins. If there was no purchase,
		// the time-limit bundle offer shows the times-up outro, then an end-game shows the
		// out-of-moves outro, and anything else just unpauses. purchaseSuccess is reset so the
		// next showing starts clear.
		if (purchaseSuccess)
		{
			GamePauseHandler.Instance.SetPauseWithoutPanel(false, false, false);
            purchaseSuccess = false;
            GamePlayManager.Instance.GetBlockerHandler().CheckAreaBlockers();
		}
		else if (!addMovesType && typeLimit.Contains("GAME_TIME_STRING"))
		{
            GamePlayManager.Instance.ShowOutro(OUTRO_TIMES_UP_STRING);
		}
		else if (isEndGame)
		{
			// The gold panel may still be open from a failed purchase, so it is hidden before the
			// outro starts.
			if (ViewHandler.Instance.IsViewExisting("GetMoreGoldPanel"))
			{
				ViewHandler.Instance.FindActiveView("GetMoreGoldPanel").Hide();
			}

			GamePlayManager.Instance.ShowOutro(OUTRO_OUT_OF_MOVES_STRING);
		}
		else
		{
            GamePauseHandler.Instance.SetPauseWithoutPanel(false, false, false);
        }

		gameHudScreen.SetVisibility(true);
	}

    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX("popup_out", 0f, 1f);
    }

	#endregion

    public void ShowSunDial()
    {
        // The sun dial is the parent object of the time-left label, so toggling it shows or hides
        // the whole timer display.
        Transform parentObj = this.timeLeftLabel.transform.parent;
        parentObj.gameObject.SetActive(true);
    }

    public void HideSunDial()
    {
        Transform parentObj = this.timeLeftLabel.transform.parent;
        parentObj.gameObject.SetActive(false);
    }
}
