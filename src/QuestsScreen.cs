/*
 * Quest list refreshed each time it is shown: slot 0 holds the active main quest, slots 1 and 2
 * the first two side quests, and closing is ignored while UI actions are blocked or a pre-level
 * tutorial is active.
 */
using UnityEngine;

public class QuestsScreen : View 
{
	[SerializeField] private QuestUIContainer[] questContainerList;
	[SerializeField] private UIGrid grid;
	
	private void Start() 
	{

	}

	private void UpdateDisplay()
	{
		int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		MainQuest mainQuest = QuestsManager.Instance.GetActiveMainQuest();

		// unlock main quest at level 9
		if (lastUnlockedLevel >= 9)
		{
			questContainerList[0].UpdateDisplay(mainQuest);
		}
		else
		{
			questContainerList[0].gameObject.SetActive(false);
		}

		SideQuest sideQuest = QuestsManager.Instance.GetSideQuest(0);
		questContainerList[1].UpdateDisplay(sideQuest);

		sideQuest = QuestsManager.Instance.GetSideQuest(1);
		questContainerList[2].UpdateDisplay(sideQuest);

		// Lays the grid out again after slot 0 may have been deactivated.
		grid.Reposition();

		if (AnalyticsManager.IsReleaseBuild)
			AnalyticsManager.Instance.GetAnalytics().ViewQuest(PELRODORAnalytics.QuestScreen.QuestMainScreen);
    }

	public void OnCloseButtonClicked()
	{
		if(!ViewHandler.Instance.IsUIActionsPermitted() || TutorialPrelevel.Instance.HasTutorial())
        {
			return;
        }

		Hide();
	}

	public override void OnShowEvent()
	{
		base.OnShowEvent();
		UpdateDisplay();
	
	}
		

}
