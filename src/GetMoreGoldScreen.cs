/*
 * Runs the gold shop popup. It fills five GoldContainerView entries with fixed offers; during a
 * pre-level tutorial the last entry becomes a free-gold offer and the other four are disabled.
 * Showing the popup pauses gameplay without a pause panel and adds a black overlay. Hiding it
 * lifts that pause and, if the free gold was taken during the gold-store tutorial, plays a gold
 * chest animation. The gold label refreshes on the player-gold event and on each show.
 */
using UnityEngine;

using IDZSimpleJSON;
using FenvoVan;

public class GetMoreGoldScreen : View {
	[SerializeField] private UILabel currentGoldLabel;

	[SerializeField] private GoldContainerView[] goldContainerListView;

	[SerializeField] private UIGrid uiGrid;

	private bool isFirstModalScreen = false;

	/// <summary>
	/// Set by FreeGoldTaken and read in OnHideEvent to decide on the chest animation.
	/// </summary>
	private bool hasFreeGoldTutorial = false;
	
	void OnEnable() {
		SoundManager.Instance.PlaySFX("big_popup_in");
	}

	// Use this for initialization
	void Start () {

		hasFreeGoldTutorial = false;
		
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_PRELEVELGOLD_TAKEN, FreeGoldTaken);
		UpdateGoldViews();
	}

	void OnDestroy() {
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PLAYER_GOLD_UPDATED, OnGoldChanged);
	}

	private void OnGoldChanged(){
		// The "#,##0" format groups thousands, so 12345 shows as "12,345" (the separator depends
		// on the culture).
		currentGoldLabel.text = ProfileDataSystem.Instance.GetGoldCount().ToString("#,##0");
	}

	public void FreeGoldTaken(){
		hasFreeGoldTutorial = true;
		Hide();//close the modal - which shouldnt be open at this time but hide anywyas
	}
	
	public void OnCloseButtonClick() {
        SoundManager.Instance.PlaySFX("button");

		// Closing is refused while a pre-level tutorial is running, though the click sound still
		// plays.
		if(TutorialPrelevel.IsUseable && TutorialPrelevel.Instance.HasTutorial()) {
			return; //cannot click out while in tutorial
		}

		Hide();
	}

	public override void OnBackButtonPressed() {

	}

	public override void OnShowEvent() {
		base.OnShowEvent();
		OnGoldChanged();

		UpdateGoldViews();

		if( GamePauseHandler.Instance != null ) {
			GamePauseHandler.Instance.SetPauseWithoutPanel(true, false, false);
		}
		UIBlackOverlay.Show( GetComponent<UIPanel>(), this );

		// Switches the grid to custom sorting only when the stored buyer key exists and no
		// pre-level tutorial is set.
		if( PersistentStorage.Exists( "PLAYER_GOLD_BUYER_KEY" ) && TutorialPrelevel.IsUseable && TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.NONE) {
			uiGrid.sorting = UIGrid.Sorting.Custom;
		}

		if(AnalyticsManager.IsReleaseBuild) {
			// The source screen for analytics is chosen by scene name: the world map scene counts
			// as the world map, and any other scene as the level-complete screen.
			Analytics.ScreenType callBackScreen = (Analytics.ScreenType)(Application.loadedLevelName == "LevelWorldMap" ? Analytics.ScreenType.WorldMap : Analytics.ScreenType.LevelCompleteScreen);
			AnalyticsManager.Instance.GetAnalytics().ViewPlace(Analytics.ScreenType.GoldShopScreen, callBackScreen);
		}
	}

	public void UpdateGoldViews() {

		// Entries 0-3 are always the same; entry 4 depends on the tutorial state below.
		goldContainerListView[0].SetupView( 1200, 00099.99f, 60 );
		goldContainerListView[1].SetupView( 560, 00049.99f, 50 );
		goldContainerListView[2].SetupView( 210, 00019.99f, 40);
		goldContainerListView[3].SetupView( 50, 00004.99f, 33 );

		if( TutorialPrelevel.IsUseable ){
			if( TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.NONE ){
				goldContainerListView[4].SetupView( 15, 0001.99f, 0 );
			} else {
				int freeGoldAmount = TutorialPrelevel.Instance.GetData("boosterFreeGold");
				goldContainerListView[4].SetupViewForTutorial( freeGoldAmount );
				// Disables the four paid entries, so only the free tutorial offer can be used.
				for (int i = 0 ;i < 4 ; ++i){
					goldContainerListView[i].DisableButtonForTutorial();
				}
			}
		} else {
			goldContainerListView[4].SetupView( 15, 0001.99f, 0 );
		}

		goldContainerListView[2].AddRibbon( GoldContainerView.RibbonType.MOST_POPULAR );
		goldContainerListView[0].AddRibbon( GoldContainerView.RibbonType.BEST_VALUE );
	}

	//When hiding this screen, we need to turn off blackoverlay and also turn off
	//game pause if we were coming from a pause situation
	public override void OnHideEvent() {
		base.OnHideEvent();

		if( GamePauseHandler.Instance != null ) {
			// Tells the pause handler whether a pause or out-of-moves panel still exists, so that
			// unpausing accounts for the panel still open underneath.
			bool isPauseOrOutofmoves = ViewHandler.Instance.IsViewExisting("PausePanel") || ViewHandler.Instance.IsViewExisting("OutOfMovesPanel");
			GamePauseHandler.Instance.SetPauseWithoutPanel( false, false, isPauseOrOutofmoves );
		}

		if( hasFreeGoldTutorial ) {
			if( TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.GOLDSTORE ){
				GoldRewardScreen.ShowGoldChestAnimation(8);
			}
		}
	}

	public override void Hide() {
		base.Hide();
		SoundManager.Instance.PlaySFX("big_popup_out");
	}

}
