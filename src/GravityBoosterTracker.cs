/*
 * Holds fixed settings for one in-game booster type, filled in by Setup from the type: unlock
 * level, gold price, inventory key and trigger event name. It also keeps the player's free and
 * bought counts, copied from PlayerInventory by UpdateAmount. UseBooster spends a free booster
 * first; otherwise it buys one with gold when none are owned, then uses it.
 */
using UnityEngine;


public class GravityBoosterTracker  
{
	BoosterConstants.MainGameBoosterType boosterType;

	string boosterKeyName;
	int currentAmount;
    int freeAmount;
	/// <summary>
	/// Stays 10 for a type that Setup does not handle, and the key and event name then stay null.
	/// </summary>
	int goldPrice = 10;

	int lockedUntilLevel;

	string eventName;
	
	public GravityBoosterTracker(BoosterConstants.MainGameBoosterType type)
	{
		this.boosterType = type;
		currentAmount = 0;
        freeAmount = 0;
		Setup();
	}
	public BoosterConstants.MainGameBoosterType BoosterType
	{
		get { return boosterType;}
	}
	
	public string BoosterKeyName
	{
		get { return boosterKeyName;}
	}
	
	public int Amount
	{
		get { return currentAmount;}
	}

	public int FreeAmount
	{
		get { return freeAmount;}
	}

	public int TotalAmount
	{
		// Free and bought boosters both count toward availability.
		get { return freeAmount + currentAmount;}
	}

	public int LockedUntilLevel
	{
		get {return lockedUntilLevel;}
	}

	public int GoldPrice
	{
		get { return goldPrice;}	
	}
	
	public string EventName
	{
		get {return eventName;}
	}
	
	public void Setup()
	{
		switch(boosterType)
		{
			case BoosterConstants.MainGameBoosterType.WHIRLWIND:

		        lockedUntilLevel = 22;
				goldPrice = 10;
				boosterKeyName = "InGameBoosterWhirlwind";
				eventName = EventNames.TRIGGER_BOOSTER_WHIRLWIND;
				break;
			
			case BoosterConstants.MainGameBoosterType.AXE:

				lockedUntilLevel = 13;
				goldPrice = 10;
				boosterKeyName = "InGameBoosterDestroyObstacle";
				eventName = EventNames.TRIGGER_BOOSTER_DESTROYBLOCKERS;
				break;
			
			case BoosterConstants.MainGameBoosterType.LIMESTONE:

				lockedUntilLevel = 25;
				goldPrice = 10;
				boosterKeyName = "InGameBoosterLimestone";
				eventName = EventNames.TRIGGER_BOOSTER_LIMESTONE;
				break;

			case BoosterConstants.MainGameBoosterType.MAGIC_DUST:
			
				lockedUntilLevel = 28;
				goldPrice = 10;
				boosterKeyName = "InGameBoosterMagicdust";
				eventName = EventNames.TRIGGER_BOOSTER_COLLECTCUBES;
				break;
		}
	}
    public void UpdateAmount()
	{
		currentAmount = PlayerInventory.GetCurrentBoosterAmount(BoosterKeyName);
		freeAmount = PlayerInventory.GetFreeBooster(BoosterKeyName);
	}

	public void UseBooster()
	{
		// Refreshes the counts first so the choice below uses current inventory. Editor testing
		// returns after this refresh without spending anything.
		UpdateAmount();
		
		if(GravityInGame.GamePlayVariables.EditorTesting)
		{
			return;
		}

		if(FreeAmount > 0)
		{
			PlayerInventory.UseFreeIngameBooster(BoosterKeyName);
		}
		else
		{
			// With 0 free and 0 bought, one booster is bought at GoldPrice and then used
			// immediately, so the bought count nets to zero.
			if(Amount <= 0)
			{
				PlayerInventory.PurchaseInGameBooster(BoosterKeyName, GoldPrice);
			}

			PlayerInventory.UsedBooster(BoosterKeyName);
		}
		UpdateAmount();
	}
}
