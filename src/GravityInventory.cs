/*
 * A lazily created singleton that loads booster data once and picks which pre-level boosters the
 * player gets. GetPreLevelBoosters walks the activated pre-level boosters. For each one it uses a
 * free use first, otherwise buys it with gold, and deactivates it if the player cannot afford it.
 * Purchased boosters join the returned list only from inside the purchase callback, so they appear
 * in the result only if that callback has run before the method returns.
 */
using UnityEngine;
using System.Collections.Generic;
using GravityCore;
/*
 * Gravity Inventory
 * */
public class GravityInventory
{
	private static GravityInventory instance;
	private GravityBoosterData boostersData;

	/// <summary>
	/// Booster data is read here once per instance, and Instance creates only one instance.
	/// </summary>
	public GravityInventory(){
		boostersData = GravityBoosterData.LoadData();
	}

	public static GravityInventory Instance{
		get {
			if(instance == null){
				instance = new GravityInventory();
			}
			return instance;
		}
	}

	public List<BoosterData> GetPreLevelBoosters()
	{
		List<BoosterData> availableBoosters = new List<BoosterData>();

		List<BoosterData> preLevelBoosters = boostersData.GetBoostersAtPlacement(BoosterPlacementType.PRE_LEVEL);
		int goldCredits =  ProfileDataSystem.Instance.GetGoldCount();
		
		// Walks the list backwards, so the result comes out in reverse placement order. For
		// example, with free boosters A then B, it returns B then A.
		for(int x = preLevelBoosters.Count-1; x>=0; x--)
		{
			BoosterData bdata = preLevelBoosters[x];
			// Boosters the player has not activated are skipped entirely.
			if (PlayerInventory.CheckBoosterActivated(bdata.name))
			{
				// A free use is tried first; false means no free uses remain, so the code falls
				// through to paying with gold.
				bool ok = PlayerInventory.UseFreeBooster(bdata.name);
				if (ok)
				{
					// has free shots remaining to use
					Debug.Log("Using Free pre level boosters - " + bdata.name);
					availableBoosters.Add(bdata);
				}
				else
				{
					if (ProfileDataSystem.Instance.HasEnoughGold(bdata.cost))
					{
						// automatically use booster
						Debug.Log("Using prelevel boosters-  Has Enough Gold");
						PlayerInventory.PurchaseAndUseBooster(bdata.name);
						if (PPLSDK.GoldStore!=null)
						{
				
							// On success it fires the gold-updated event and adds the booster to
							// the result; on failure the booster is only logged.
							PurchasingHelper.BuyInGameBooster(new string[]{bdata.name}, bdata.cost
								, (success)=>{
								if (success)
								{
									AnalyticsManager.Instance.MonetezationGetItem(bdata.name);
									EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
									goldCredits -= bdata.cost;
									availableBoosters.Add(bdata);
								}
								else
								{
									Debug.LogError("PurchasingHelper.BuyInGameBooster - FAILED buying "+bdata.name);
								}
							});
						}
						else
						{
							Debug.LogError("PurchasingHelper null PPLSDK.GoldStore");
						}
					}
					
					// This is a separate check rather than an else branch. A booster that was just
					// bought is also deactivated if gold has since dropped below its cost, so the
					// activation check above skips it on later calls.
					if (!ProfileDataSystem.Instance.HasEnoughGold(bdata.cost))
					{
						// deactivate booster
						Debug.Log("Using prelevel boosters-  NOT enough gold, deactivating booster");
						PlayerInventory.ActivateBooster(bdata.name, false);
					}
				}
				
			}
		}
		return availableBoosters;
	}

	public BoosterData GetBooster(string boosterName){
		return boostersData.GetData(boosterName);
	}
}
