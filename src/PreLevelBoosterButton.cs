using UnityEngine;

/**
 * This class handles startup confirmation for boosters.
 * Clicking this will do the necessary actions such as
 * toggling the checkbox and removing the lock button 
 * UI elements.
 **/
public class PreLevelBoosterButton : MonoBehaviour
{
	private const string PRELEVEL_AREA_BOMB_KEY  = "PreLevelAreaBomb";
	private const string PRELEVEL_COLOR_BOMB_KEY = "PreLevelColorBomb";
	private const string PRELEVEL_LINE_BOMB_KEY  = "PreLevelLineBomb";

	private const string PLAYER_PREFS_HAS_SHOWN_UNLOCKED_KEY = "PLAYER_PREFS_HAS_SHOWN_UNLOCKED_KEY_";

	// References
	[SerializeField]
	private GameObject lockContainer;
	[SerializeField]
	private GameObject unlockContainer;
	[SerializeField]
	private UILabel lockLevelLabel;
	[SerializeField]
	private UILabel goldLabel;
	[SerializeField]
	private UISprite checkSprite;
	[SerializeField]
	private UILabel counterLabel;
	[SerializeField]
	private BoosterConstants.PreLevelBoosterType boosterType;

	// Variables
	private int lockedUntilLevel;
	private bool locked = true;
	private string boosterName;
	private float handOffset;
	private bool isPreLoaded = false;

	/// Awake is called when the script instance is being loaded.
	private void Awake()
	{
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PRELEVELBOOSTER_UNLOCKCHECKED, UnlockedFreeBooster);
	}

	/// This function is called when the object becomes enabled and active.
	private void OnEnable()
	{
		if (counterLabel != null)
		{
			counterLabel.gameObject.SetActive(false);
		}

		// Level thresholds, inventory ids and hand offsets per booster type; any other type keeps
		// the previous values of these fields.
		switch(boosterType)
		{
			case BoosterConstants.PreLevelBoosterType.AREA_BOMB:
				lockedUntilLevel = 29;
				boosterName = "PreLevelBoosterWhirlwind";
				handOffset = -120f;
				break;
			case BoosterConstants.PreLevelBoosterType.COLOR_BOMB:
				lockedUntilLevel = 35;
				boosterName = "PreLevelBoosterMagicDust";
				handOffset = 140f;
				break;
			case BoosterConstants.PreLevelBoosterType.LINE_BOMB:
				lockedUntilLevel = 32;
				boosterName = "PreLevelBoosterLimestone";
				handOffset = 0f;	
				break;
			case BoosterConstants.PreLevelBoosterType.MORE_MOVES:
				lockedUntilLevel = 4;
				boosterName = "PreLevelBoosterMoves";
				handOffset = -180f;
				break;
		}

		this.lockLevelLabel.text = lockedUntilLevel.ToString();

		// This key is written by CheckTutorials once the unlock animation has played, so a present
		// key means the unlock was already shown.
		bool showFree = PersistentStorage.Exists("PRE_LEVEL_BOOSTER_UNLOCK_" + boosterName);
	
		// While the tutorial focuses on this booster and the unlock was not yet shown, it stays
		// locked so the unlock animation can play over the lock.
		if (TutorialPrelevel.Instance != null && TutorialPrelevel.Instance.IsFocusedOnBooster(boosterName) && !showFree)
		{
			Lock();
		}
		else
		{
			UpdateLockStatus();
		}


		// isPreLoaded is false on the first enable, so the tutorial check runs only from the
		// second enable on, one second after it.
		if (isPreLoaded && !showFree)
		{
			this.Invoke("CheckTutorials", 1f);
		}

		isPreLoaded = true;

		if(boosterType == BoosterConstants.PreLevelBoosterType.MORE_MOVES)
		{
			UpdateForMoreMoves();
		}
	}

	/// OnDestroy is called when the MonoBehaviour will be destroyed.
	private void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_PRELEVELBOOSTER_UNLOCKCHECKED);
	}

	/// This function is called when the behaviour becomes disabled () or inactive.
	private void OnDisable()
	{
		// TutorialPrelevel.Instance is checked for null here, as in OnEnable.
		if(TutorialPrelevel.Instance != null && TutorialPrelevel.Instance.IsFocusedOnBooster(boosterName))
		{
			TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.BOOSTERBUTTON);
		}
	}

	/// <summary>
	/// Locks the button UI.
	/// Prevents player from using boosters if not allowed.
	/// </summary>
	public void Lock()
	{
		// The more-moves booster never shows a lock; its visibility comes from UpdateForMoreMoves
		// instead.
		if(boosterType == BoosterConstants.PreLevelBoosterType.MORE_MOVES)
		{
			return;
		}

		this.locked = true;

		this.lockContainer.SetActive(true);
		this.unlockContainer.SetActive(false);
		this.checkSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Unlocks the button UI.
	/// Allows player to use the boosters they unlocked.
	/// </summary>
	public void Unlock()
	{
		this.locked = false;
		this.lockContainer.SetActive(false);
		this.unlockContainer.SetActive(true);

		UpdateBoosterPrice();
		CheckBoosterActivation();
	}

	/// <summary>
	/// Updates the activation status (checkbox) of the booster.
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> booster will be activated on next level start.</param>
	public void UpdateActivationStatus(bool isActive)
	{
		if(boosterType == BoosterConstants.PreLevelBoosterType.MORE_MOVES)
		{
			UpdateForMoreMoves();
		}
		else
		{
			checkSprite.gameObject.SetActive(isActive);
			PlayerInventory.ActivateBooster(boosterName, isActive);
		}
	}

	/// <summary>
	/// Shows the remaining more-moves count for the current level and hides the whole button when
	/// that count is zero or less.
	/// </summary>
	public void UpdateForMoreMoves()
	{
		int level = LevelProgressionManager.Instance.GetCurrentLevel();

		checkSprite.gameObject.SetActive(MoreMovesUtil.IsMoreMovesActivated());
		int count = MoreMovesUtil.GetMoreMovesCounterOfLevel(level);
		counterLabel.gameObject.SetActive(true);
		counterLabel.text = count + string.Empty;

		if(count <= 0)
		{
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the unlock dialog on first unlock the booster.
	/// </summary>
	/// <returns><c>true</c>, if dialog should be shown on first unlock, <c>false</c> otherwise.</returns>
	/// <param name="boosterType">Pre-Level booster type.</param>
	/// <param name="lockedUntilLevel">Locked until level.</param>
	public static bool ShowUnlockDialogOnFirstUnlock(BoosterConstants.PreLevelBoosterType boosterType, int lockedUntilLevel)
	{
		int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		// Returns false unless the player is exactly on the unlock level and the flag is not yet
		// set; at or past that level the flag is set so the dialog is offered only once.
		if(currentLevel != lockedUntilLevel || PersistentStorage.GetInt(PLAYER_PREFS_HAS_SHOWN_UNLOCKED_KEY + boosterType) == 1)
		{
			if(currentLevel >= lockedUntilLevel)
			{
				PersistentStorage.SetInt(PLAYER_PREFS_HAS_SHOWN_UNLOCKED_KEY + boosterType, 1);
			}

			return false;
		}

		// MORE_MOVES has no case here and always falls through to false.
		switch(boosterType)
		{
			case BoosterConstants.PreLevelBoosterType.AREA_BOMB:
				if(PlayerInventory.IsBoosterFirstUnlock(PRELEVEL_AREA_BOMB_KEY))
				{
					return true;
				}
				
			break;
			case BoosterConstants.PreLevelBoosterType.LINE_BOMB:
				if(PlayerInventory.IsBoosterFirstUnlock(PRELEVEL_LINE_BOMB_KEY))
				{
					return true;
				}
				
			break;
			case BoosterConstants.PreLevelBoosterType.COLOR_BOMB:
				if(PlayerInventory.IsBoosterFirstUnlock(PRELEVEL_COLOR_BOMB_KEY))
				{
					return true;
				}
				
			break;
		}

		// This key has no booster type appended, unlike the one read above.
		PersistentStorage.SetInt(PLAYER_PREFS_HAS_SHOWN_UNLOCKED_KEY, 1);
		return false;
	}
	
	/// <summary>
	/// Checks the booster activation which was saved last time.
	/// </summary>
	private void CheckBoosterActivation()
	{
		// The ids must match the boosterName values set in OnEnable.
		switch(boosterType)
		{
			case BoosterConstants.PreLevelBoosterType.AREA_BOMB:
				checkSprite.gameObject.SetActive(PlayerInventory.CheckBoosterActivated("PreLevelBoosterWhirlwind"));
				break;

			case BoosterConstants.PreLevelBoosterType.LINE_BOMB:
				checkSprite.gameObject.SetActive(PlayerInventory.CheckBoosterActivated("PreLevelBoosterLimestone"));
				break;

			case BoosterConstants.PreLevelBoosterType.COLOR_BOMB:
				checkSprite.gameObject.SetActive(PlayerInventory.CheckBoosterActivated("PreLevelBoosterMagicDust"));
				break;
		}
	}

	/// <summary>
	/// Updates the booster price.
	/// </summary>
	private void UpdateBoosterPrice()
	{
		// Every non-free booster of these types shows a price of 10.
		switch(boosterType)
		{
			case BoosterConstants.PreLevelBoosterType.AREA_BOMB:
				if(PlayerInventory.HasFreeBooster("PreLevelBoosterWhirlwind"))
				{
					goldLabel.text = "FREE";
				}
				else
				{
					goldLabel.text = 10.ToString();
				}
				
			break;
			
			case BoosterConstants.PreLevelBoosterType.LINE_BOMB:
				if(PlayerInventory.HasFreeBooster("PreLevelBoosterLimestone"))
				{
					goldLabel.text = "FREE";
				}
				else
				{
					goldLabel.text = 10.ToString();
				}
				
			break;
			
			case BoosterConstants.PreLevelBoosterType.COLOR_BOMB:
				if(PlayerInventory.HasFreeBooster("PreLevelBoosterMagicDust"))
				{
					goldLabel.text = "FREE";
				}
				else
				{
					goldLabel.text = 10.ToString();
				}
				
			break;
		}
	}

	/// <summary>
	/// Updates the lock status based on player progress.
	/// </summary>
	public void UpdateLockStatus()
	{
		int maxLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		
		// Unlocked once the highest unlocked level reaches the threshold, e.g. a threshold of 29
		// unlocks at 29.
		if(maxLevel >= lockedUntilLevel)
		{
			this.Unlock();
		}
		else
		{
			this.Lock();
		}

		if(boosterType == BoosterConstants.PreLevelBoosterType.MORE_MOVES)
		{
			UpdateForMoreMoves();
		}
	}
	
	public void UnlockedFreeBooster(Parameters unlockedparams)
	{
		// The id is compared with boosterName, so the event must carry the PreLevelBooster... id
		// and not the type.
		string boosterId = unlockedparams.GetStringExtra("boosterName", "none");
		
		// Unlocked Area bomb during a level
		if(boosterId == boosterName)
		{
			CheckTutorials();
		}
	}

	public void CheckTutorials()
	{
		// After unlock, check tutorial for booster
		if(TutorialPrelevel.Instance.IsFocusedOnBooster(boosterName) && !this.checkSprite.gameObject.activeSelf)
		{
			var animation = this.lockContainer.GetComponent<Animation>();
			animation.Play();

			PersistentStorage.SetString("PRE_LEVEL_BOOSTER_UNLOCK_" + boosterName, boosterName);
						
			// The two second delay lets the lock animation finish before the lock state is
			// refreshed.
			this.Invoke("ContinueTutorials", 2f);
		}
	}

	public void ContinueTutorials()
	{
		UpdateLockStatus();

		// After animation and unlock, continue tutorial
		if(TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.AREABOMB)
		{
			goldLabel.text = Localization.Get("FREE");
			TutorialPrelevel.Instance.ShowHandOn(this.gameObject, TutorialPrelevel.TutorialHandTarget.BOOSTERBUTTON);
			TutorialPrelevel.Instance.State = TutorialPrelevel.TutorialPreLevelState.WAIT_BOOSTER_CLICK;
		}
		else
		{
			TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.NONE);
			UpdateBoosterPrice();
			PlayerInventory.PrelevelTutorial = false;
		}
	}
}
