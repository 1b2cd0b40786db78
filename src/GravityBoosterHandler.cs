/*
 * Scene-wide singleton, set in Awake and cleared in OnDestroy. It keeps one GravityBoosterTracker
 * per in-game booster type and records which single booster is armed. Arming the axe also sets a
 * flag on the blocker handler. Using the armed booster spends it through its tracker, then disarms
 * it. A purchase event adds a bought booster to the inventory.
 */
using UnityEngine;
using System.Collections.Generic;

public class GravityBoosterHandler : MonoBehaviour 
{
	Dictionary<BoosterConstants.MainGameBoosterType,GravityBoosterTracker> boosterTrackers;
	BoosterConstants.MainGameBoosterType activeBoosterType;
	
	bool hasActiveBooster;
	
	static GravityBoosterHandler instance;
	public static GravityBoosterHandler Instance
	{
		get { return instance; }
	}
	
	void Awake () 
	{
		instance = this;
		
		hasActiveBooster = false;
		// The type defaults to AXE while nothing is armed, so read it only when hasActiveBooster
		// is true.
		activeBoosterType = BoosterConstants.MainGameBoosterType.AXE;
		
		boosterTrackers = new Dictionary<BoosterConstants.MainGameBoosterType, GravityBoosterTracker>();
		
		GravityBoosterTracker axeTracker = new GravityBoosterTracker(BoosterConstants.MainGameBoosterType.AXE);
		GravityBoosterTracker whirlwindTracker = new GravityBoosterTracker(BoosterConstants.MainGameBoosterType.WHIRLWIND);
		GravityBoosterTracker limestoneTracker = new GravityBoosterTracker(BoosterConstants.MainGameBoosterType.LIMESTONE);
		GravityBoosterTracker magicDustTracker = new GravityBoosterTracker(BoosterConstants.MainGameBoosterType.MAGIC_DUST);
		
		boosterTrackers.Add(BoosterConstants.MainGameBoosterType.AXE,axeTracker);
		boosterTrackers.Add(BoosterConstants.MainGameBoosterType.WHIRLWIND,whirlwindTracker);
		boosterTrackers.Add(BoosterConstants.MainGameBoosterType.LIMESTONE,limestoneTracker);
		boosterTrackers.Add(BoosterConstants.MainGameBoosterType.MAGIC_DUST,magicDustTracker);

		// Paired with the removal in OnDestroy so the broadcaster stops calling into a destroyed
		// handler.
		EventBroadcaster.Instance.AddObserver(EventNames.ON_SUCCESSFUL_PURCHASE_EXTEND, OnSuccessfulPurchaseLimit);
	}

	void Update () 
	{
	}
	
	void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_SUCCESSFUL_PURCHASE_EXTEND, OnSuccessfulPurchaseLimit);
		boosterTrackers.Clear();
		boosterTrackers = null;
		instance = null;
	}

	public GravityBoosterTracker GetTracker(BoosterConstants.MainGameBoosterType boosterType)
	{
		if(boosterTrackers.ContainsKey(boosterType))
		{
			return boosterTrackers[boosterType];
		}
		return null;
	}
	
	public bool HasBoosterAmount(BoosterConstants.MainGameBoosterType boosterType)
	{
		GravityBoosterTracker tracker = GetTracker(boosterType);
		if(tracker != null)
		{
			return tracker.Amount > 0;
		}
		return false;
	}
	
	public void UpdateBoosterAmounts()
	{
		foreach(BoosterConstants.MainGameBoosterType t in boosterTrackers.Keys)
		{
			boosterTrackers[t].UpdateAmount();
		}
	}
	
	public bool HasActiveBooster
	{
		get { return hasActiveBooster;}
	}
	
	public bool HasActiveCubeBooster()
	{
		
		if(HasActiveBooster)
	    {
            // Every armed type except AXE counts as a cube booster.
            return (activeBoosterType != BoosterConstants.MainGameBoosterType.AXE);	
	    }
        return false;
	}

     public void ActivateBooster(BoosterConstants.MainGameBoosterType boosterType)
	{
		// An unknown type clears the flag but keeps the previous type. If that type was AXE, the
		// check below clears the blocker handler's axe flag.
		if(boosterTrackers.ContainsKey(boosterType))
		{
			hasActiveBooster = true;
			activeBoosterType = boosterType;
		}
		else
		{
			hasActiveBooster = false;	
		}
		
		if(activeBoosterType == BoosterConstants.MainGameBoosterType.AXE)
		{
		 	GamePlayManager.Instance.GetBlockerHandler().BoosterAxeActive = hasActiveBooster;
		}
	}

	public void DeactivateBooster(BoosterConstants.MainGameBoosterType boosterType)
	{
		if(hasActiveBooster)
		{
			if(activeBoosterType == boosterType)
			{
				hasActiveBooster = false;
			
				if(activeBoosterType == BoosterConstants.MainGameBoosterType.AXE)
				{
				    GamePlayManager.Instance.GetBlockerHandler().BoosterAxeActive = hasActiveBooster;
				}
			}
		}
	}

    /// <summary>
    /// Unlike the typed overload, this leaves the blocker handler's axe flag as it is.
    /// </summary>
    public void DeactivateBooster()
	{
        hasActiveBooster = false;
	}
	
	public BoosterConstants.MainGameBoosterType GetActiveType()
	{
		return activeBoosterType;
	}
	
	public GravityBoosterTracker GetActiveTracker()
	{
		if(HasActiveBooster)
		{
			return GetTracker(activeBoosterType);
		}
		return null;
	}
	
	/// <summary>
	/// Checks run in order: editor testing always passes, then owned free-plus-bought stock, then
	/// enough gold for the price. For example, with a stock of 0, 7 gold and a price of 10, the
	/// gold panel opens and the check returns false.
	/// </summary>
	public bool CheckActiveBoosterAvailable()
	{
		if(GravityInGame.GamePlayVariables.EditorTesting)
		{
			return true;
		}

		GravityBoosterTracker tracker = GetActiveTracker();
		if(tracker != null)
		{
			int goldAmount = ProfileDataSystem.Instance.GetGoldCount();
			if( tracker.TotalAmount > 0)
			{
				return true;
			}
			else if(  goldAmount >= tracker.GoldPrice)
			{
				return true;
			}
			else
			{
				//show gold panel
				ShowGoldPanel();
				return false;
			}
		}
		return false;
	}

	public void UseActiveBooster()
	{
		GravityBoosterTracker tracker = GetActiveTracker();
		if(tracker != null)
		{
			tracker.UseBooster();
			// Disarms the booster only after the tracker has spent it, then hides the booster
			// hint.
			DeactivateBooster(activeBoosterType);
			EventBroadcaster.Instance.PostEvent(EventNames.BOOSTER_HIDE_HINT);
		}
	}

	public void ShowGoldPanel()
	{
		// The first-time buyer offer is shown instead of the normal gold panel while that bundle
		// is available.
		if(Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING"))
		{
			ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
		}
		else
		{
			ViewHandler.Instance.Show("GetMoreGoldPanel");
		}
	}

	public void OnSuccessfulPurchaseLimit(Parameters parameters)
	{
		// A missing key yields -1 and is ignored. Any other integer is cast to the enum without a
		// range check, so an unknown type finds no tracker but still posts the update event.
		int boosterType = parameters.GetIntExtra("PACKAGED_BOOSTER",-1);

		if(boosterType < 0)
		{
			return;
		}

		BoosterConstants.MainGameBoosterType goldPurchaseBooster = (BoosterConstants.MainGameBoosterType)boosterType;
		
		GravityBoosterTracker tracker = GetTracker(goldPurchaseBooster);
		if(tracker != null)
		{
			PlayerInventory.PurchasedBooster(tracker.BoosterKeyName);
		}
		
		EventBroadcaster.Instance.PostEvent(EventNames.INGAME_BOOSTER_UPDATE);
	}
	
	public static void PlayErrorSound()
	{
		SoundManager.Instance.PlaySFX("button_locked", 0f, 1f);
	}
}
