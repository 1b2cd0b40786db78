using UnityEngine;

/// Handles display and storage of a quest info on UI
public class QuestUIContainer : MonoBehaviour
{
	private const int QUEST_OBJECTIVE_ICON_SIZE = 101;
	private const int QUEST_REWARD_ICON_SIZE    = 96;

	// References
	/// A label referance to display quest title
	[SerializeField]
	private LocalizedLabel questTitleLabel;
	
	/// A label referance to display quest description
	[SerializeField]
	private LocalizedLabel descLabel;
	
	/// A label referance to display progress of the quest
	[SerializeField]
	private UILabel progressLabel;
	
	/// UIProgressBar reference to show the progress visually
	[SerializeField]
	private UIProgressBar progressBar;
	
	/// Reference to quest objective icon
	[SerializeField]
	private UISprite objectiveIcon;

	/// Reference to quest reward icon
	[SerializeField]
	private UISprite rewardIcon;
	
	/// A label to display quest reward text if reward amount > 1
	[SerializeField]
	private UILabel rewardvalueLabel;

	/// Reference to quest details button
	[SerializeField]
	private UIButton questDetailButton;
	
	/// Reference to redeem button
	[SerializeField]
	private UIButton redeemButton;
	
	// Variables
	/// Assigned base quest
	private BaseQuest assignedBaseQuest;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{

	}

	/// <summary>
	/// Updates the display.
	/// </summary>
	/// <param name="baseQuest">Base quest to show on this container</param>
	public void UpdateDisplay(BaseQuest baseQuest)
	{
		this.assignedBaseQuest = baseQuest;
		
		/// If quest ins't assigned, don't update the display, deactivate this container
		if(assignedBaseQuest == null)
		{
			// A null quest hides the container, and the reference is cleared as well.
			this.gameObject.SetActive(false);
			return;
		}
		
		/// Quest title
		this.questTitleLabel.FormatText(assignedBaseQuest.GetTitle());		

		/// Quest icon name (ex. shakeQuestIcon)
		UISpriteUtils.SetIconBasedOnWidth(objectiveIcon, assignedBaseQuest.GetQuestIconName(), QUEST_OBJECTIVE_ICON_SIZE);
		
		/// Quest reward to display icon, title and value
		QuestReward baseQuestReward = baseQuest.GetReward();

		/// Quest description
		descLabel.FormatText(baseQuest.GetQuestDescription(), baseQuest.GetCounter().GetCountLimit());

		if(baseQuest.GetCounter().GetCountingType() == QuestCounter.CountingType.GATHERED_STARS)
		{
			// Star quests take their progress from the saved total stars rather than from their
			// counter.
			int starCountFromPrefs = LevelProgressionManager.Instance.GetTotalStarsEarned();
			baseQuest.GetCounter().SetProgress(starCountFromPrefs);
		}

		/// If quest is achieved, activate redeem button
		if(baseQuest.IsQuestAchieved())
		{
			this.questDetailButton.gameObject.SetActive(false);
			this.redeemButton.gameObject.SetActive(true);
		}
		else
		{
			this.questDetailButton.gameObject.SetActive(true);
			this.redeemButton.gameObject.SetActive(false);
		}

		/// Update reward display
		UpdateRewardDisplay(rewardIcon, rewardvalueLabel, baseQuestReward, QUEST_REWARD_ICON_SIZE);

		/// Update progress label and progress bar value
		UpdateProgressDisplay();
	}
    
    /// <summary>
    /// Updates the progress display.
    /// </summary>
    private void UpdateProgressDisplay()
    {
		/// Update progress label and progress bar value
		QuestCounter questCounter = assignedBaseQuest.GetCounter();
		int questProgress = questCounter.GetProgress();
		int questLimit = questCounter.GetCountLimit();
		
		// Chain quests show as done or not done, so any progress of 1 or more shows as 1 / 1.
		if(questCounter.GetCountingType() == QuestCounter.CountingType.CREATE_CUBE_CHAIN)
		{
			questLimit = 1;
			questProgress = Mathf.Clamp(questProgress, 0, 1);
		}

		this.progressLabel.text = questProgress + " / " + questLimit;
		// A count limit of 0 gives infinity or NaN here.
		this.progressBar.value = (float) questProgress / (float) questLimit;
		
		// Hides the foreground so an empty bar shows no sliver.
		if (this.progressBar.value <= 0f)
		{
			this.progressBar.foregroundWidget.gameObject.SetActive(false);
		}
		else
		{
			this.progressBar.foregroundWidget.gameObject.SetActive(true);
		}
    }

	/// <summary>
	/// Updates the reward display.
	/// </summary>
	/// <param name="rewardIcon">UISprite referance for reward icon</param>
	/// <param name="rewardValueLabel">UILabel referance for reward label</param>
	/// <param name="questReward">Quest reward data</param>
	/// <param name="intendedSize">Intended size of the reward icon</param>
	public static void UpdateRewardDisplay(UISprite rewardIcon, UILabel rewardValueLabel, QuestReward questReward, int intendedSize)
	{
		/// If reward amount is more than 1, activate value label
		if (questReward.GetRewardValue() > 1)
		{
			/// Update reward value label
			rewardValueLabel.gameObject.SetActive(true);
			rewardValueLabel.text = questReward.GetRewardValue().ToString();
		}
		else
		{
			rewardValueLabel.gameObject.SetActive(false);
		}

		/// Update reward icon
		string iconName = QuestIconRepo.Instance.GetRewardIcon(questReward.GetRewardType());
		UISpriteUtils.SetIconBasedOnWidth(rewardIcon, iconName, intendedSize);
	}

	/// <summary>
	/// Called when quest details button clicked.
	/// </summary>
	public void OnDetailsClicked()
	{
		// Manages multiple touches on quest buttons and tutorials
		if(!ViewHandler.Instance.IsUIActionsPermitted() || TutorialPrelevel.Instance.HasTutorial())
		{
			return;
		}

		if(assignedBaseQuest != null)
		{
			ViewHandler.Instance.Show("DailyQuestPopupPanel");
			QuestDetailsScreen questDetailsScreen = 
				(QuestDetailsScreen)ViewHandler.Instance.FindActiveView("DailyQuestPopupPanel");
	
			questDetailsScreen.UpdateDisplay(assignedBaseQuest);
		}
	}

	/// <summary>
	/// Called when redeem button clicked.
	/// </summary>
	public void OnRedeemClicked()
	{
		// Manages multiple touches on quest buttons and tutorials
		if(!ViewHandler.Instance.IsUIActionsPermitted() || 
			!TutorialPrelevel.Instance.IsNoTutorialOrIsAssignedTutorial(TutorialPrelevel.TutorialPreLevelType.QUEST_REDEEM_BUTTON))
		{
			return;
		}
		
		/// Give player the quest reward
		if(TutorialPrelevel.Instance.IsNoTutorialOrIsAssignedTutorial(TutorialPrelevel.TutorialPreLevelType.QUEST_REDEEM_BUTTON))
		{
			TutorialPrelevel.Instance.HideHand(TutorialPrelevel.TutorialHandTarget.QUEST_REDEEM_BUTTON);
			TutorialPrelevel.Instance.SaveCompletedTutorial(LandaRen.TutorialUtils.TUTORIAL_QUEST_REWARD_REDEEM);
			TutorialPrelevel.Instance.SetTutorialType(TutorialPrelevel.TutorialPreLevelType.NONE);
		}
		
		QuestReward.RewardType rewardType = assignedBaseQuest.GetReward().GetRewardType();

		// Close panel
		QuestsScreen questsScreen = (QuestsScreen)ViewHandler.Instance.FindActiveView("DailyQuestPanel");
		if(questsScreen != null)
		{
			questsScreen.Hide();
		}
		
		// Show reward
		ViewHandler.Instance.Show("GiveRewardPanel");
		GiveRewardScreen giveRewardScreen = (GiveRewardScreen)ViewHandler.Instance.FindActiveView("GiveRewardPanel");
		int questReward = assignedBaseQuest.GetReward().GetRewardValue();
		if(assignedBaseQuest.GetReward().GetRewardType() == QuestReward.RewardType.GOLD)
		{
			giveRewardScreen.Setup(questReward, GoldReason.QUEST_REWARD);
		}
		else
		{
			giveRewardScreen.Setup(questReward, (int)assignedBaseQuest.GetReward().GetRewardType());
		}
		
		// Target and one-time side quests are closed by claiming the reward, while repeatable side
		// quests restart from zero.
		if(assignedBaseQuest.GetQuestType() == BaseQuest.QuestType.MAIN_QUEST)
		{
			assignedBaseQuest.GetReward().MarkAsClaimed();
		}
		else if(assignedBaseQuest.GetQuestType() == BaseQuest.QuestType.SIDE_QUEST)
		{
			if(assignedBaseQuest.IsOneTime())
			{
				assignedBaseQuest.GetReward().MarkAsClaimed();
			}
			else
			{
				assignedBaseQuest.GetCounter().ResetProgress();
			}
		}

		if(AnalyticsManager.IsReleaseBuild)
		{
			AnalyticsManager.Instance.ReportQuest(assignedBaseQuest.GetQuestID(), PELRODORAnalytics.QuestResult.Completed);
		}

		QuestsManager.Instance.ReportQuestRewardRedeemed(assignedBaseQuest);
	}

	/// <summary>
	/// Called when cancel quest clicked.
	/// </summary>
	public void OnCancelQuestClicked()
	{
		// Manages multiple touches on quest buttons and tutorials
		if(!ViewHandler.Instance.IsUIActionsPermitted() || TutorialPrelevel.Instance.HasTutorial())
		{
			return;
		}
		
		ViewHandler.Instance.Show("DailyQuestSkipPanel");
		DailyQuestsSkipScreen skipScreen = (DailyQuestsSkipScreen) ViewHandler.Instance.FindActiveView("DailyQuestSkipPanel");
		// The cast requires the assigned quest to be a SideQuest.
		skipScreen.Setup((SideQuest)assignedBaseQuest);
	}
}
