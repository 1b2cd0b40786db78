/*
 * Detail popup for one quest: UpdateDisplay fills the title and dialog from the quest's
 * localization keys, the reward through the shared QuestUIContainer helper at icon size 96, and
 * the giver's mascot sprite, then logs a quest view in release builds.
 */
using UnityEngine;

public class QuestDetailsScreen : View
{
	private const int QUEST_MASCOT_ICON_SIZE = 212;
	private const int QUEST_REWARD_ICON_SIZE = 96;

	[SerializeField] private LocalizedLabel questTitleLabel;
	[SerializeField] private LocalizedLabel questDialogLabel;
	[SerializeField] private UISprite questMascotIcon;
	[SerializeField] private UISprite rewardIcon;
	[SerializeField] private UILabel rewardValueLabel;


	private void Start() 
	{
	
	}
	public void OnOkClicked()
	{
		Hide();
	}

	public void UpdateDisplay(BaseQuest baseQuest)
	{
		questTitleLabel.FormatText(baseQuest.GetTitle());
		questDialogLabel.FormatText(baseQuest.GetQuestDialog());

		QuestReward questReward = baseQuest.GetReward();
		QuestUIContainer.UpdateRewardDisplay(rewardIcon, rewardValueLabel, questReward, QUEST_REWARD_ICON_SIZE);

		string iconName = QuestIconRepo.Instance.GetQuestGiverIcon(baseQuest.GetQuestGiverType());
		questMascotIcon.spriteName = iconName;
		// Resizes the sprite to its native pixel size after the sprite name is swapped.
		questMascotIcon.MakePixelPerfect();

		if (AnalyticsManager.IsReleaseBuild)
			AnalyticsManager.Instance.GetAnalytics().ViewQuest(PELRODORAnalytics.QuestScreen.QuestDetailScreen);
    }

	public override void OnShowEvent()
	{
		base.OnShowEvent();
	
	}
	
}
