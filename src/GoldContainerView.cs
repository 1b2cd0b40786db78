/*
 * Shows one gold pack in the gold store, with its amount, market price, an optional bonus label
 * and an optional ribbon, and sends a purchase on click. SetupView is the normal path.
 * SetupViewForTutorial swaps the price for a localized claim label and points the tutorial hand at
 * it, and from then on Update keeps the hand on that spot. In tutorial mode a click posts a
 * tutorial event instead of buying. Otherwise a connectivity check either starts the purchase or
 * shows an error dialog.
 */
using UnityEngine;
using System.Linq;
using Soomla.Store;

public class GoldContainerView : MonoBehaviour {
	
	[SerializeField] private LocalizedLabel getMoreLabel;
	[SerializeField] private UILabel goldToAddLabel;
	[SerializeField] private UILabel priceLabel;
	[SerializeField] private GameObject bestValueRibbon;
	[SerializeField] private GameObject mostPopularRibbon;
	[SerializeField] private UIButton buyButton;

	/// <summary>
	/// Gold count shared by pricing, analytics and the purchase call.
	/// </summary>
	private int goldAmount;
	private bool isInTutorial = false;
	private int randomPauseDuration = 2;
    private string monetaryPrice = string.Empty;

    public enum RibbonType
    {
        BEST_VALUE,
        MOST_POPULAR
    }
	
	/// <summary>
	/// Both ribbons start hidden, so only a later AddRibbon call shows one.
	/// </summary>
	void Awake () {
		RemoveRibbon();
	}
	
	void Start () {
		
	}

	public void SetupView(int goldAmount, float tempGoldAmount, int addedMoreValue) {
		this.goldAmount = goldAmount;

        monetaryPrice = UpdatePrice(this.goldAmount, tempGoldAmount);

		// A bonus of 0 hides the "added value" label; any other value is formatted into it.
		if(addedMoreValue == 0) {
			getMoreLabel.gameObject.SetActive(false);
		}else {
			getMoreLabel.gameObject.SetActive(true);
			getMoreLabel.FormatText("GOLD_STORE_ADDED_VALUE_STRING", addedMoreValue);
		}
		
		// A pack of 500 gold shows "+500". The tutorial path shows the number without the plus
		// sign.
		goldToAddLabel.text = "+" + goldAmount;
		priceLabel.text = monetaryPrice;

        // Re-enables the button in case DisableButtonForTutorial or LockButton turned it off
        // earlier.
        buyButton.isEnabled = true;
	}
	
	public void DisableButtonForTutorial() {
		buyButton.isEnabled = false;
	}

    public void SetupViewForTutorial(int goldAmount)
    {
		this.goldAmount = goldAmount;

        monetaryPrice = Localization.Get("CLAIM");

			
		getMoreLabel.gameObject.SetActive(false);

		
		goldToAddLabel.text = goldAmount.ToString();
		priceLabel.text = monetaryPrice;

		// Adds the local positions of the price label's parent and its next five ancestors to get
		// the button's position in the space of the seventh ancestor. The hierarchy must therefore
		// be at least that deep, or a null parent throws.
		Vector3 placementSlotPosition = priceLabel.transform.parent.localPosition 
					+ priceLabel.transform.parent.parent.localPosition
					+ priceLabel.transform.parent.parent.parent.localPosition
					+ priceLabel.transform.parent.parent.parent.parent.localPosition
					+ priceLabel.transform.parent.parent.parent.parent.parent.localPosition
					+ priceLabel.transform.parent.parent.parent.parent.parent.parent.localPosition;
		TutorialPrelevel.Instance.ShowHandOn (placementSlotPosition, TutorialPrelevel.TutorialHandTarget.GOLDSTORE_PRICE_BUTTON, false);
		isInTutorial = true;
    }

	void Update () {
		// Runs only after tutorial setup and while a tutorial is active, and re-aims the hand
		// every frame so it follows the button if the layout moves.
		if ( isInTutorial && TutorialPrelevel.Instance.HasTutorial () ) {
			Vector3 placementSlotPosition = priceLabel.transform.parent.position;
			TutorialPrelevel.Instance.UpdateHandOn(placementSlotPosition, TutorialPrelevel.TutorialHandTarget.GOLDSTORE_PRICE_BUTTON);
		}
	}
	
	public void AddRibbon(RibbonType ribbonType) {

		// Any type other than BEST_VALUE shows the most-popular ribbon. Neither ribbon is hidden
		// here, so switching ribbons needs RemoveRibbon first.
		switch(ribbonType)
		{
		case RibbonType.BEST_VALUE:
			bestValueRibbon.SetActive(true);
			break;
		default:
			mostPopularRibbon.SetActive(true);
			break;
		}

        // Starts the buy button's scale tween. RemoveRibbon does not stop it.
        buyButton.GetComponent<TweenScale>().enabled = true;
	}
	
	public void RemoveRibbon() {
		bestValueRibbon.SetActive(false);
		mostPopularRibbon.SetActive(false);
	}
	
	public void OnBuyButtonClicked () {
		if ( isInTutorial && TutorialPrelevel.Instance.HasTutorial () ) {
			TutorialPrelevel.Instance.HideHand (TutorialPrelevel.TutorialHandTarget.GOLDSTORE_PRICE_BUTTON);
			EventBroadcaster.Instance.PostEvent (EventNames.TUTORIAL_PRELEVELGOLD_TAKEN);
		}
		else {
			// The overlay is hidden here only for the two error statuses; on success it stays up
			// after the purchase call.
			LoadingOverlay.Show();
			
			NetworkChecker.Instance.CheckConnectivity(delegate(InternetStatus status) {
				switch(status) {
				case InternetStatus.Connected:
						AnalyticsManager.Instance.MonetezationSelectGold(goldAmount);
						
						ProfileDataSystem.Instance.BuyItem(goldAmount);
					break;
				case InternetStatus.BadInternet:
					GenericDialog dialog = DialogBuilder.CreateDialog("BAD_CONNECTION_TO_INTERNET_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
					dialog.SetNeutralAction(null);
					LoadingOverlay.Hide();
					break;
				case InternetStatus.NoConnectivity:
					dialog = DialogBuilder.CreateDialog("CHECK_INTERNET_CONNECTION_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
					dialog.SetNeutralAction(null);
					LoadingOverlay.Hide();
					break;
				}
			
				});
		}
	}

    //solution if locale is in PHP
    private string UpdatePrice(int price, float tempGoldAmount)
    {
        // Same lookup as the pricing in the bundle view: the first argument is matched against the
        // pack's CurrencyAmount, and any failure to find the pack or its market item falls back to
        // "$" plus the second argument.
        string displayed = string.Empty;
        try
        {
            var tVirtualCurrencyPacks = PPLSDK.GoldStore.GetVirtualCurrencyPacks();
            VirtualCurrencyPack gold = tVirtualCurrencyPacks.FirstOrDefault(product => product.CurrencyAmount == price);

            string productId = ((PurchaseWithMarket)gold.PurchaseType).MarketItem.ProductId;

            var item = PPLSDK.GoldStore.GetMarketItemForProductId(productId);

            if(item != null)
            {
                displayed = item.MarketPriceAndCurrency;
            }

            // Replaces the peso sign with "PHP ", so "₱49.00" becomes "PHP 49.00".
            if (displayed.IndexOf('₱') != -1)
            {
                displayed = displayed.Replace("₱", "PHP ");
            }

            if(string.IsNullOrEmpty(displayed))
				displayed =  "$" + tempGoldAmount;
            
        }
        catch
        {
			displayed =  "$" + tempGoldAmount;
        }

        return displayed;
    }
	
	public void LockButton() {
		buyButton.isEnabled = false;
	}
	
	public void UnlockButton() {
		buyButton.isEnabled = true;
	}
}
