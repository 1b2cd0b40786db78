/*
 * Timed first-time buyer offer screen backed by a PromoBundle. Awake creates the bundle, and Start
 * initializes it, fills the five gold tiers and shows an expiry dialog if time has already run
 * out. Update keeps the countdown label current. Showing pauses the game behind a black overlay;
 * hiding lifts the pause, bringing back the pause panel when a pause or out-of-moves view exists.
 */
using UnityEngine;

public class FirstTimeBuyerScreen : View 
{
	//=========================================================================
	//
	// INSPECTOR
	//
	//=========================================================================
	
	[SerializeField] private UILabel timeLabel;
	[SerializeField] private BundleGoldContainerView[] goldContainerView;

	//=========================================================================
	//
	// PRIVATE|PROTECTED MEMBERS
	//
	//=========================================================================
	
	private PromoBundle promoBundle = null;

	//=========================================================================
	//
	// METHODS
	//
	//=========================================================================

	private void Awake()
	{
		// Created in Awake so Start, Update and the PromoBundle property never see null.
		promoBundle = new PromoBundle();
	}

	private void OnEnable()
	{
		SoundManager.Instance.PlaySFX("popup_in");
	}

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	private void Start() 
	{
		promoBundle.Initialize("FIRST_TIME_BUYER_BUNDLE_KEY_STRING", 24, null, null, null);

		UpdateViews();

		// Refreshes the time state before IsPromoBundleExpired is checked.
		promoBundle.UpdateTime();

		if(promoBundle.IsPromoBundleExpired)
		{
			promoBundle.SetPromoExpired();
			promoBundle.PopupDialog(this, GetComponent<UIPanel>(), "PROMO_BUNDLE_EXPIRED_STRING");
		}

		AnalyticsManager.Instance.MonetizationSelectItem(PELRODORAnalytics.ItemId.FirstTimeBuyerOffer.ToString());
	}

	public PromoBundle PromoBundle
	{
		get
		{
			return promoBundle;
		}
	}
	
	public override void OnShowEvent()
    {
        base.OnShowEvent();
		
		if (GamePauseHandler.Instance != null)
		{
			GamePauseHandler.Instance.SetPauseWithoutPanel(true, false, false);
			UIBlackOverlay.Show(GetComponent<UIPanel>(), this);
		}		
    }
	
	public override void OnHideEvent()
    {		
		base.OnHideEvent();
		
		// Posts ON_WORLD_MAP_UI_CLOSED only when GetBundleCount equals 1.
		if(Bundle.GetBundleCount == 1)
		{
			EventBroadcaster.Instance.PostEvent(EventNames.ON_WORLD_MAP_UI_CLOSED);
		}
		
		if (GamePauseHandler.Instance != null)
		{
			// The pause panel is requested only when a PausePanel or OutOfMovesPanel view still
			// exists.
			bool shouldShowPausePanel = ViewHandler.Instance.IsViewExisting("PausePanel") || 
				ViewHandler.Instance.IsViewExisting("OutOfMovesPanel");
			
			GamePauseHandler.Instance.SetPauseWithoutPanel(false, false, shouldShowPausePanel);
		}
	}

	/// <summary>
	/// After the base hide and the close sound, SetStringIfNotExist writes an empty string under
	/// the offer's key only when nothing is stored there, so an existing value is kept.
	/// </summary>
	public override void Hide()
	{
		base.Hide();
		SoundManager.Instance.PlaySFX("popup_out");

		//If not purchased, the bundle must appear on the next app launch
		PersistentStorage.SetStringIfNotExist ("PROMO_PACKAGE_BOUGHT_INSTANTLY_" + PELRODORAnalytics.ItemId.FirstTimeBuyerOffer.ToString (),
		                                       string.Empty);
	}

	public void OnCloseButtonClick()
	{
		Hide();
		SoundManager.Instance.PlaySFX ("button");
	}

	private void Update()
	{
		if (promoBundle.IsTimeActive)
		{
			timeLabel.text = promoBundle.UpdateTime();
		}
	}

	private void UpdateViews()
	{
		// Tiers are filled largest first, so goldContainerView needs five entries; each gets a
		// fixed gold amount and price.
		goldContainerView[0].SetupView(2100, 99.99f);
		goldContainerView[1].SetupView(980, 49.99f);
		goldContainerView[2].SetupView(368, 19.99f);
		goldContainerView[3].SetupView(88, 4.99f);
		goldContainerView[4].SetupView(27, 1.99f);
	}
}
