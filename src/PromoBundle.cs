/*
 * Manages one timed promotional store bundle. It reads the bundle's store price, derives an
 * original price from the related items and the saving against it, tracks the time left since a
 * stored start time, and runs the purchase through PPLSDK's gold store. Initialize must run first,
 * because it fills the price strings and reads PersistentStorage under notifBundleKey to decide
 * whether the bundle is active. After a successful purchase, SetPromoExpired writes the marker
 * that later makes Initialize skip activation. isPurchasingWindowExist and LoadingOverlay bracket
 * each purchase from BuyItem to the purchase callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Soomla.Store;

public class PromoBundle
{
    //Protected Variables
    private int hourLimit;

    /// <summary>
    /// Hours left in the promotion as set by UpdateTime; it stays 0 until UpdateTime runs, so
    /// IsPromoBundleExpired reads true before the first update.
    /// </summary>
    private double currentHour;

    private string notifBundleKey;

    private bool isActive;

    private bool isPurchasingWindowExist;

    private DateTime storedPromoTime;

    private Action onPurchaseSuccessAction;

    private Action onPurchaseVerifiedAction;

    //Private Variables
    private string currencySymbol = string.Empty;
    private string currentPrice = string.Empty;
    private string originalPrice = string.Empty;
    private string discountPrice = string.Empty;
    /// <summary>
    /// Fallback amount shown after a dollar sign whenever a store price cannot be read; Initialize
    /// sets it to 99.99 when none is given.
    /// </summary>
    private string tempAmount = string.Empty;

    //Properties
    public bool IsTimeActive
    {
        get { return isActive; }
    }

    public bool IsPromoBundleExpired
    {
        get { return currentHour <= 0; }
    }

    public string GetCurrSymbol
    {
        get { return currencySymbol; }
    }
    public string GetOriginalPrice
    {
        get { return originalPrice; }
    }
    public string GetDiscountPrice
    {
        get { return discountPrice; }
    }
    public string GetCurrentPrice
    {
        get { return currentPrice; }
    }
    public bool IsPurchasingWindowExist
    {
        get { return isPurchasingWindowExist; }
        set { isPurchasingWindowExist = value; }
    }

    //Methods
    public virtual void Initialize(string notifBundleKey, int hourLimit, string itemId = null,  string tempAmount = null
        , Dictionary<string, int> relatedItemId = null)
    {
        this.tempAmount = !string.IsNullOrEmpty(tempAmount) ? tempAmount.ToString() : "99.99";
        this.hourLimit = hourLimit;
        this.notifBundleKey = notifBundleKey;
        currentPrice = GetPrice(itemId);
        // The symbol must be read before the next two calls, because both put currencySymbol in
        // front of their results.
        currencySymbol = GetCurrencySymbol(currentPrice);
        originalPrice = CalculateOriginalPrice(relatedItemId);
        discountPrice = CalculateDiscountPrice(originalPrice, currentPrice);

        bool isExist = PersistentStorage.Exists(notifBundleKey);
        if (isExist)
        {
            string promoTimeString = PersistentStorage.GetString(notifBundleKey);
            // An expired bundle returns here, which leaves isActive false and skips
            // RemoveNoficationFlag.
            if (promoTimeString == "EXPIRED")
                return;

            storedPromoTime = DateTime.Parse(promoTimeString);
            // Only a stored start time makes the bundle active; with no stored key, isActive stays
            // false and storedPromoTime keeps its default value.
            isActive = true;
        }


        RemoveNoficationFlag();
    }

    public string UpdateTime()
    {
        currentHour = (DateTime.UtcNow - storedPromoTime).TotalHours;
        // Remaining hours are the limit minus the hours elapsed since the stored start. A 24 hour
        // limit with 30 hours elapsed leaves -6, which counts as expired.
        currentHour = hourLimit - currentHour;
        return TimeHelper.ConvertHoursToTimeFormat(currentHour);
    }

    public string GetPrice(string itemId)
    {
        if (string.IsNullOrEmpty(itemId))
        {
            return string.Empty;
        }

        string currPrice = string.Empty;

        try
        {
            // Any failure along this lookup chain, such as no pack matching itemId, lands in the
            // catch and falls back to the temp amount.
            VirtualCurrencyPack asset = PPLSDK.GoldStore.GetVirtualCurrencyPacks().FirstOrDefault(product => product.ItemId == itemId);
            string productId = ((PurchaseWithMarket)asset.PurchaseType).MarketItem.ProductId;
            MarketItem marketItem = PPLSDK.GoldStore.GetMarketItemForProductId(productId);
            if (marketItem != null)
            {
                currPrice = marketItem.MarketPriceAndCurrency;
            }

            // Peso signs are spelled out as PHP, so ₱249.00 becomes PHP249.00.
            if (currPrice.IndexOf('₱') != -1)
            {
                currPrice = currPrice.Replace("₱", "PHP");
            }

            if (string.IsNullOrEmpty(currPrice))
            {
                currPrice = "$" + tempAmount;
            }
        }
        catch
        {
            currPrice = "$" + tempAmount;
        }

        return currPrice;
    }

    private string CalculateOriginalPrice(Dictionary<string, int> itemIds)
    {
        if (itemIds == null)
        {
            return string.Empty;
        }

        float calculatedPrice = 0f;

        // Each related item's store price is multiplied by its count and the results are summed;
        // {item: 2} at $1.99 gives $3.98.
        foreach (KeyValuePair<string, int> pair in itemIds)
        {
            float individualPriceNum = GetNumericPrice(GetPrice(pair.Key));
            calculatedPrice += individualPriceNum * pair.Value;
        }
        return currencySymbol + calculatedPrice.ToString("F");
    }

    private string CalculateDiscountPrice(string originalPrice, string currentPrice)
    {
        if (string.IsNullOrEmpty(originalPrice) || string.IsNullOrEmpty(currentPrice))
        {
            return string.Empty;
        }

        float originalPriceNum = GetNumericPrice(originalPrice);
        float currentPriceNum = GetNumericPrice(currentPrice);

        // The saving is the original total minus the bundle price, so $3.98 less $2.99 gives
        // $0.99, shown with the bundle price's symbol.
        return currencySymbol + (originalPriceNum - currentPriceNum).ToString("F");
    }

    private float GetNumericPrice(string priceString)
    {
        if (string.IsNullOrEmpty(priceString))
        {
            return 0f;
        }

        string numerics = string.Empty;

        for (int i = 0; i < priceString.Length; i++)
        {
            // Only digits and dots are kept, so separators and symbols drop out: $1,299.00 parses
            // as 1299.
            if (char.IsDigit(priceString[i]) || priceString[i] == '.')
            {
                numerics += priceString[i];
            }
        }

        return float.Parse(numerics);
    }

    private string GetCurrencySymbol(string priceString)
    {
        if (string.IsNullOrEmpty(priceString))
        {
            return string.Empty;
        }

        string symbols = string.Empty;

        for (int i = 0; i < priceString.Length; i++)
        {
            // Every character that is not a digit, dot or comma becomes part of the symbol, so
            // $4.99 gives $ and PHP249.00 gives PHP.
            if (!char.IsDigit(priceString[i])
                && priceString[i] != '.'
                && priceString[i] != ',')
            {
                //if peso
                if (priceString[i] == '₱')
                {
                    symbols += "PHP";
                }
                else
                {
                    symbols += priceString[i];
                }
            }
        }

        return symbols;
    }

    public void PopupDialog(View screen, UIPanel panel, string localizeKey)
    {
        GenericDialog dialog = DialogBuilder.CreateDialog(localizeKey, DialogBuilder.DialogType.GENERIC_DIALOG);

        // Closing the dialog shows the black overlay over panel when a panel is given, then hides
        // screen.
        dialog.SetNeutralAction(delegate
        {
            if (panel != null)
            {
                UIBlackOverlay.Show(panel, screen);
            }
            screen.Hide();
        });
    }

    public void BuyItem(string itemId, Action onPurchaseSuccess = null, Action onPurchaseVerified = null)
    {
        LoadingOverlay.Show();

        // The flag stays set until OnPurchaseCallback clears it, whatever the purchase result.
        isPurchasingWindowExist = true;

        PPLSDK.GoldStore.BuyItem(itemId, OnPurchaseCallback, OnPurchaseVerifiedCallback);

        onPurchaseSuccessAction = onPurchaseSuccess;
        onPurchaseVerifiedAction = onPurchaseVerified;
    }

    private void OnPurchaseCallback(PurchaseResult result)
    {
        if (result.status == PurchaseStatus.SUCCESS)
        {

            //codes for success here
            if (onPurchaseSuccessAction != null)
            {
                onPurchaseSuccessAction.Invoke();
            }

            // Only a successful purchase expires the promo, and it does so after the caller's
            // success action has run.
            SetPromoExpired();
        } 
        else if (result.status == PurchaseStatus.ERROR)
        {
            //codes for error here
            GenericDialog dialog = DialogBuilder.CreateDialog("PURCHASE_ERROR_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
            dialog.SetNeutralAction(null);
        }
        else if (result.status == PurchaseStatus.CANCELED)
        {
            //codes for cancel here
        }
        // Every result, including canceled and unlisted statuses, reaches these lines, so the flag
        // is cleared and the loading overlay is hidden.
        isPurchasingWindowExist = false;
        LoadingOverlay.Hide();
    }

    private void OnPurchaseVerifiedCallback(int amount, string transactionId, string productId, double price)
    {
        // Verification is passed to ProfileDataSystem before the caller's verified action runs.
        ProfileDataSystem.Instance.OnPurchaseVerifiedCallback(amount, transactionId, productId, price);

        if (onPurchaseVerifiedAction != null)
        {
            onPurchaseVerifiedAction.Invoke();
        }
    }

    public void SetPromoExpired()
    {
        //set cache
        if (PersistentStorage.Exists(notifBundleKey))
        {
            // The EXPIRED marker is written only when the key already exists, so a bundle that was
            // never started keeps no entry.
            PersistentStorage.SetString(notifBundleKey, "EXPIRED");
        }

        //get baseview
        if (ViewHandler.Instance.IsViewExisting("BundleWindowPanel"))
        {
            // While bundles remain, the open bundle window rebuilds its view; otherwise the
            // level-select bundle button is turned off.
            if (Bundle.GetBundleCount != 0)
            {
                BundleContainerScreen bundleContainerScreen = (BundleContainerScreen)(object)ViewHandler.Instance.FindActiveView("BundleWindowPanel");
                bundleContainerScreen.SetupView();
            }
            else
            {
                LevelSelectHudScreen levelSelectHud = (LevelSelectHudScreen)(object)ViewHandler.Instance.FindActiveView("LevelSelectHUDPanel");
                levelSelectHud.SetBundleButtonActive(false);
            }
        }
    }

    /// <summary>
    /// Runs at the end of every Initialize that does not return early; it clears
    /// Bundle.IsBundleFromNotification and calls the handler's CancelAllNotifications.
    /// </summary>
    public void RemoveNoficationFlag()
    {
        Bundle.IsBundleFromNotification = false;
        LocalNotificationHandler.Instance.CancelAllNotifications();
    }
}
