/*
 * Confirmation dialog that lets the player pay gold to skip a side quest. Setup must run first to
 * store the quest and show its skip cost. OK then charges that cost, skips the quest, refreshes
 * quest counters, reports analytics and hides. When the balance is short, it sends the player to a
 * gold store panel instead.
 */
using UnityEngine;
using AlveTix;

public class DailyQuestsSkipScreen : View
{
	//=========================================================================
	//
	// INSPECTOR
	//
	//=========================================================================
	
	[SerializeField] private SideQuest sideQuest = null;
	[SerializeField] private UILabel costLabel = null;
	
	//=========================================================================
	//
	// PRIVATE MEMBERS
	//
	//=========================================================================
	
	private int skipCost = 0;
	private bool isPressed = false;
	
	//=========================================================================
	//
	// METHODS
	//
	//=========================================================================
	
	/// <summary>
	/// Setup this instance.
	/// </summary>
	public void Setup(SideQuest sideQuest)
	{
		this.sideQuest = sideQuest;
		// The cost is read once here; later changes to the counter's skip cost don't reach
		// OnOKClicked.
		skipCost = this.sideQuest.GetCounter().GetSkipCost();
		costLabel.text = skipCost.ToString();
	}

	public void OnOKClicked()
	{
		if(isPressed)
			return;
		
		// Has enough gold
		if(ProfileDataSystem.Instance.HasEnoughGold(skipCost))
		{	
			// Set only on the paying path, so a double tap can't charge twice. A short balance
			// leaves the button usable after a visit to the store.
			isPressed = true;

			ProfileDataSystem.Instance.RemoveGold(skipCost, GoldReason.SKIP_QUEST);
			QuestsManager.Instance.SkipSideQuest (sideQuest);
			EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_QUEST_COUNTER);
			ReportAnalytics();
			Hide();
		}
		else
		{
			ShowGoldStorePanel();
		}
	}
	
	public void OnCancelClicked()
	{
		Hide();
	}

	/// <summary>
	/// Showing up the GetMoreGoldPanel when button is accepted
	/// </summary>
	private void ShowGoldStorePanel()
	{
		// When the first-time buyer bundle is available, it is offered instead of the regular gold
		// store.
		if (Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING"))
		{
			ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
		}
		else
		{
			ViewHandler.Instance.Show("GetMoreGoldPanel");
		}
	}

	private void ReportAnalytics()
	{
		if (AnalyticsManager.IsReleaseBuild)
		{
			AnalyticsManager.Instance.ReportQuest (sideQuest.GetQuestID(), PELRODORAnalytics.QuestResult.Skipped);
		}
	}
}
