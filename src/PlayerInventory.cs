/*
 * Static booster bookkeeping spread over three stores. PlayerPrefs keys built from the prefix
 * constants plus a booster name hold free-use counts, activation flags and one-time first-unlock
 * flags. DNCPlayerDataHandler holds purchased in-game booster counts and is touched only after
 * SocialInitialization has finished. The UserProgressHandler controller holds owned permanent
 * boosters. Purchases go through PurchasingHelper with a callback that, on success, records the
 * item, reports analytics and posts the gold-updated event. Free and activation state has no
 * expiry here, so callers must clear or consume it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Player Inventory.
/// NOTE: 2 TYPES OF INGAMEBOOSTER - Permanent ("Current_") and Non permanent ("Acquired_").
///       Permanent type can stack, while non-permanent cannot stack
/// </summary>
public class PlayerInventory
{

    #region Consts

    /// <summary>
    /// Prefixes joined to a booster name to form PlayerPrefs keys; for example FREE plus
    /// InGameBoosterWhirlwind gives the key free_InGameBoosterWhirlwind.
    /// </summary>
    public const string CURRENT = "current_";
    public const string ACQUIRED = "acquired_";
    public const string USED = "used_";
    public const string ACTIVATED = "activated_";
    public const string FIRST_UNLOCKED = "first_unlocked_";
    public const string FREE = "free_";

    // Keys for permanent booster
    public const string PLUS_MAX_HEART_KEY = "PlusMaxHeart";
    public const string FASTER_HEART_CD_KEY = "FasterHeartCooldown";
    public const string LONGER_CONNECT_RANGE_KEY = "LongerConnectRange";
    public const string VIP_PASS_KEY = "VIPPass";

    /// <summary>
    /// IsAllPermanentBoosterBought compares the owned count with this using equality, so any other
    /// count, higher or lower, reads as not all bought.
    /// </summary>
    public const int PERMANENT_BOOSTER_MAXCOUNT = 3;
    #endregion
    // properties

    // dictionary of all the items player has
    private static Dictionary<string, int> itemList;

    /// <summary>
    /// Static flag with no logic of its own; it lasts for the process and is not stored in
    /// PlayerPrefs.
    /// </summary>
    private static bool prelevelTutorial = false;

    /// <summary>
    /// The three names GetPreBoosterActiveCount checks, so its result ranges from 0 to 3.
    /// </summary>
    private static string[] preLevelBoosters = {"PreLevelBoosterWhirlwind","PreLevelBoosterLimestone","PreLevelBoosterMagicDust"};
    public PlayerInventory()
    {
    }

    public static bool PrelevelTutorial
    {
        get { return prelevelTutorial; }
        set { prelevelTutorial = value; }
    }

    #region In-Game Booster System

    public static int GetCurrentBoosterAmount(string boosterName)
    {
        int amount = 0;
        // Before social initialization completes, the count reads as 0 rather than the stored
        // value.
        if (SocialInitialization.HasInitialized)
        {
            amount = DNCPlayerDataHandler.Instance.GetBoosterCount(boosterName, DNCPlayerDataHandler.BoosterType.InGameBooster);
        }
        return amount;
    }

    public static void PurchasePermanentBooster(string boosterName, int price)
    {
        // Runs asynchronously: nothing is recorded until the callback runs, and on failure only an
        // error is logged, leaving player data unchanged.
        PurchasingHelper.BuyPermanentBooster(boosterName, price, delegate(bool success)
        {
            if (success)
            {
                // Update player data
                UserProgressHandler.GetInstance().Controller.AddPermanentBooster(boosterName);
                // Analytics
                AnalyticsManager.Instance.MonetezationGetItem(boosterName);
                // Notify player gold update
                EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
            }
            else
            {
                Debug.LogError("PurchasingHelper.BuyPermanentBooster - FAILED buying " + boosterName);
            }
        });
    }

    /// <summary>
    /// Determines whether this instance has permanent booster type.
    /// </summary>
    public static bool HasPermanentBooster(string boosterName)
    {
        // Looks up the handler object by scene name first, so a missing handler yields false
        // instead of reaching GetInstance; owned boosters are matched by exact, case-sensitive
        // name.
        if (GameObject.Find("UserProgressHandler") == null)
            return false;
        if (UserProgressHandler.GetInstance().Controller == null)
            return false;

        List<string> boosterList = UserProgressHandler.GetInstance().Controller.GetPermanentBoosters().ToList();
        return boosterList.Exists(name => name == boosterName);
    }

    public static int GetCurrentPermaBoosterCount()
    {
        // Unlike HasPermanentBooster, this does not look for the scene object before calling
        // GetInstance.
        if (UserProgressHandler.GetInstance().Controller == null)
            return 0;
        return UserProgressHandler.GetInstance().Controller.GetPermanentBoosters().Length;
    }

    public static bool IsAllPermanentBoosterBought()
    {
        return GetCurrentPermaBoosterCount() == PERMANENT_BOOSTER_MAXCOUNT;
    }

    // check if it is first time unlocking booster, assume it's unlocked after assignment
    public static bool IsBoosterFirstUnlock(string boosterName)
    {
        // Reads the flag, which defaults to 1 when the key is unset, and clears it in the same
        // call, so only the first call per booster returns true and later calls return false. Only
        // four names post to the feed; any other name still returns true once, without posting.
        int flag = PlayerPrefs.GetInt(FIRST_UNLOCKED + boosterName, 1);
        PlayerPrefs.SetInt(FIRST_UNLOCKED + boosterName, 0);
        if (flag == 1)
        {
            switch (boosterName)
            {
                case "InGameBoosterDestroyObstacle":
                    FacebookFeedHelper.PostUnlockBooster(FacebookFeedHelper.BoosterName.Axe);
                    break;
                case "InGameBoosterWhirlwind":
                    FacebookFeedHelper.PostUnlockBooster(FacebookFeedHelper.BoosterName.Whirlwind);
                    break;
                case "InGameBoosterLimestone":
                    FacebookFeedHelper.PostUnlockBooster(FacebookFeedHelper.BoosterName.Limestone);
                    break;
                case "InGameBoosterMagicdust":
                    FacebookFeedHelper.PostUnlockBooster(FacebookFeedHelper.BoosterName.MagicDust);
                    break;
            }

            return true;
        }
        return false;
    }

    // check if it is first time unlocking booster, assume it's unlocked after assignment
    public static bool IsBombFirstCreatedOnLevel(BombType bombType, int level)
    {
        // The key joins the enum name and the level, so AREA_BOMB on level 5 uses
        // first_unlocked_AREA_BOMB5; a first creation is tracked separately for each bomb type and
        // level.
        int flag = PlayerPrefs.GetInt(FIRST_UNLOCKED + bombType + level, 1);
        PlayerPrefs.SetInt(FIRST_UNLOCKED + bombType + level, 0);
        if (flag == 1)
        {
            switch (bombType)
            {
                case BombType.AREA_BOMB:
                    FacebookFeedHelper.PostCreateBomb(FacebookFeedHelper.BombName.Whirlwind);
                    break;
                case BombType.LINE_BOMB:
                    FacebookFeedHelper.PostCreateBomb(FacebookFeedHelper.BombName.Limestone);
                    break;
                case BombType.COLOR_BOMB:
                    FacebookFeedHelper.PostCreateBomb(FacebookFeedHelper.BombName.MagicDust);
                    break;
            }

            return true;
        }
        return false;
    }

    public static void AssignFreeBooster(string boosterName)
    {
        int anounts = PlayerPrefs.GetInt(FREE + boosterName, 0);
        // Each call adds one free use, so grants stack: two calls on an unset key leave 2.
        PlayerPrefs.SetInt(FREE + boosterName, ++anounts);
    }

    public static int GetFreeBooster(string boosterName)
    {
        int anounts = PlayerPrefs.GetInt(FREE + boosterName, 0);
        return anounts;
    }

    public static void ResetFreeBooster(string boosterName)
    {
        PlayerPrefs.SetInt(FREE + boosterName, 0);
    }

    public static void UseFreeIngameBooster(string boosterName)
    {
        int anounts = PlayerPrefs.GetInt(FREE + boosterName, 0);
        // Removes one free use, clamped so a zero or missing count stays at 0.
        anounts = Mathf.Clamp(anounts - 1, 0, int.MaxValue);
        PlayerPrefs.SetInt(FREE + boosterName, anounts);
    }

    // when you purchase an in-game booster
    public static void PurchasedBooster(string boosterName)
    {
        if (SocialInitialization.HasInitialized)
        {
            // Dropped without effect if social initialization has not finished.
            DNCPlayerDataHandler.Instance.AddBoosterData(boosterName, 1, DNCPlayerDataHandler.BoosterType.InGameBooster);
        }
    }

    // when you used an in-game booster
    public static void UsedBooster(string boosterName)
    {
        if (SocialInitialization.HasInitialized)
        {
            // Like PurchasedBooster, this deduction is skipped before social initialization.
            DNCPlayerDataHandler.Instance.DeductBoosterData(boosterName, 1, DNCPlayerDataHandler.BoosterType.InGameBooster);
        }
    }

    /// <summary>
    /// Unlike UseFreeIngameBooster, a successful use zeroes the whole free count, so three stacked
    /// free uses are all consumed by one call. The return value says whether any were available
    /// before clearing.
    /// </summary>
    public static bool UseFreeBooster(string boosterName)
    {
        // check if there's a free usage
        bool hasFree = HasFreeBooster(boosterName);
        if (hasFree)
        {
            PlayerPrefs.SetInt(FREE + boosterName, 0);
        }

        return hasFree;
    }

    public static void PurchaseAndUseBooster(string boosterName)
    {
        // Adds one and then deducts one, leaving the stored count as it was; both steps are
        // skipped before social initialization.
        PurchasedBooster(boosterName);
        UsedBooster(boosterName);
    }

    /// <summary>
    /// Buying an In-game booster (item). Note: Permanent type can't be bought that way
    /// </summary>
    public static void PurchaseInGameBooster(string boosterName, int price)
    {
        Debug.Log("PurchaseInGameBooster: " + boosterName + ", " + price);
        // The single name is wrapped in an array for the purchase call; on success
        // PurchasedBooster adds one to the stored count.
        PurchasingHelper.BuyInGameBooster(new string[] { boosterName }, price, delegate(bool success)
        {
            if (success)
            {
                // analytics
                AnalyticsManager.Instance.MonetezationGetItem(boosterName);
                Debug.Log(boosterName + " In-Game Booster Bought!");
                PurchasedBooster(boosterName);

                EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
            }
            else
            {
                Debug.LogError("PurchasingHelper.BuyInGameBooster - FAILED buying " + boosterName);
            }
        });
    }

    /// <summary>
    /// Activating a booster if you wish to use it in a level
    /// </summary>
    public static void ActivateBooster(string boosterName, bool active)
    {
        int flag = active ? 1 : 0;
        // Stored as 1 or 0; passing false is the only way this class clears the flag.
        PlayerPrefs.SetInt(ACTIVATED + boosterName, flag);
    }

    // activate a free booster
    public static void ActivateFreeBooster(string boosterName)
    {
        // Only sets the activation flag; the free count is left for UseFreeBooster or
        // UseFreeIngameBooster to consume.
        if (HasFreeBooster(boosterName))
        {
            PlayerPrefs.SetInt(ACTIVATED + boosterName, 1);
        }
    }

    // get the amount of pre-level boosters
    public static int GetPreBoosterActiveCount()
    {
        int activeCount = 0;

        // Each name counts at most once, whatever its stored flag value.
        for (int i = 0; i < preLevelBoosters.Length; i++)
        {
            if (CheckBoosterActivated(preLevelBoosters[i]))
            {
                activeCount++;
            }
        }
        return activeCount;
    }

    /// <summary>
    /// Check if booster is activated. Each booster can only be activated once before each level
    /// </summary>
    public static bool CheckBoosterActivated(string boosterName)
    {
        int flag = PlayerPrefs.GetInt(ACTIVATED + boosterName, 0);
        // Any positive stored value counts as active; an unset key defaults to 0.
        return flag > 0;
    }

    public static bool HasFreeBooster(string boosterName)
    {
        int anounts = PlayerPrefs.GetInt(FREE + boosterName, 0);
        return anounts > 0;
    }


    #endregion

}
