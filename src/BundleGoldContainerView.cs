/*
 * Shows the price of a gold pack inside the first-time buyer promo screen and runs its purchase.
 * SetupView must run first: it stores the gold amount that OnBuyButtonClicked later uses to pick
 * the store pack. A click checks connectivity, then hands the pack id to the promo bundle along
 * with two callbacks. The purchase callback unpauses, announces the gold change and hides the
 * screen. The verify callback only records analytics.
 */
using UnityEngine;
using System.Linq;
using Soomla.Store;

public class BundleGoldContainerView : MonoBehaviour
{

    [SerializeField]
    private UILabel priceLabel;

    [SerializeField]
    private FirstTimeBuyerScreen firstTimeBuyerScreen;
    /// <summary>
    /// Gold count used as the key for finding the store pack, both for pricing and for buying.
    /// </summary>
    private int goldAmount;

    public void SetupView(int goldValue, float goldPrice)
    {
        goldAmount = goldValue;
        priceLabel.text = UpdatePrice(goldValue, goldPrice);
    }

    //solution if locale is in PHP
    private string UpdatePrice(int price, float tempGoldAmount)
    {
        // The first argument is matched against each pack's CurrencyAmount, and the second is the
        // fallback price. For example, with no market item and 4.99 passed as the fallback, the
        // label shows "$4.99".
        string displayed = string.Empty;
        try
        {
            var tVirtualCurrencyPacks = PPLSDK.GoldStore.GetVirtualCurrencyPacks();
            VirtualCurrencyPack gold = tVirtualCurrencyPacks.FirstOrDefault(product => product.CurrencyAmount == price);

            // If no pack has the gold count, or its purchase type is not a market purchase, this
            // line throws and the catch block supplies the dollar fallback.
            string productId = ((PurchaseWithMarket)gold.PurchaseType).MarketItem.ProductId;

            var item = PPLSDK.GoldStore.GetMarketItemForProductId(productId);

            if (item != null)
            {
                displayed = item.MarketPriceAndCurrency;
            }


            // A market string such as "₱249.00" becomes "PHP 249.00".
            if (displayed.IndexOf('₱') != -1)
            {
                displayed = displayed.Replace("₱", "PHP ");
            }


            if (string.IsNullOrEmpty(displayed))
                displayed = "$" + tempGoldAmount;
        }
        catch
        {
            displayed = "$" + tempGoldAmount;
        }

        return displayed;
    }

    public void OnBuyButtonClicked()
    {
        // Clicks are ignored once the promo bundle reports that it has expired or that a
        // purchasing window already exists.
        if (firstTimeBuyerScreen.PromoBundle.IsPromoBundleExpired ||
            firstTimeBuyerScreen.PromoBundle.IsPurchasingWindowExist)
        {
            return;
        }

        NetworkChecker.Instance.CheckConnectivity(delegate(InternetStatus status)
        {
            if (status != InternetStatus.Connected)
            {
                firstTimeBuyerScreen.PromoBundle.PopupDialog(firstTimeBuyerScreen,
                    firstTimeBuyerScreen.GetComponent<UIPanel>(),
                    "CHECK_INTERNET_CONNECTION_STRING");

                // GamePauseHandler may be absent, so it is null-checked before the game is
                // unpaused.
                if (GamePauseHandler.Instance != null)
                {
                    GamePauseHandler.Instance.SetPauseWithoutPanel(false, false, false);
                }
            }
            else
            {
                AnalyticsManager.Instance.MonetezationSelectGold(goldAmount);
                // List.Find returns null when no pack has the stored gold amount, so SetupView
                // must have been called with a real pack size.
                VirtualCurrencyPack gold = PPLSDK.GoldStore.GetVirtualCurrencyPacks()
                    .Find(product => product.CurrencyAmount == goldAmount);

                firstTimeBuyerScreen.PromoBundle.BuyItem(gold.ItemId, OnPurchaseCallback, OnVerifyCallback);
                SoundManager.Instance.PlaySFX("gold_received");
            }
        });

    }

    private void OnPurchaseCallback()
    {
        if (GamePauseHandler.Instance != null)
        {
            GamePauseHandler.Instance.SetPauseWithoutPanel(false, false, false);
        }

        EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);

        firstTimeBuyerScreen.Hide();

    }

    private void OnVerifyCallback()
    {
        // Analytics for the promo purchase is sent only in release builds. The promo-package event
        // is skipped when a persistent storage key for this item id already exists.
        if (AnalyticsManager.IsReleaseBuild)
        {
            PELRODORAnalytics.ItemId itemId = PELRODORAnalytics.ItemId.FirstTimeBuyerOffer;
            AnalyticsManager.Instance.MonetezationGetItem(itemId.ToString());

            if (!PersistentStorage.Exists("PROMO_PACKAGE_BOUGHT_INSTANTLY_" + itemId.ToString()))
            {
                AnalyticsManager.Instance.GetAnalytics().BuyPromoPackage(itemId, true);
            }
        }
    }

}
