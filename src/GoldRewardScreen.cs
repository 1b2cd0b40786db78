/*
 * Gold reward popup. SetRewardBounty fills the labels and stores the amount. Closing the popup
 * with the neutral button records the claim in PlayerPrefs and hides it. On hide, unless the
 * gold-store tutorial is pending, it opens GiveRewardPanel, which credits the gold and plays the
 * chest animation, then shows the chapter gate on exit.
 */
using UnityEngine;

public class GoldRewardScreen : ConcretePopupDialog
{
    private const string HAS_CLAIMED_GOLD_PREFS = "HAS_CLAIMED_GOLD_PREFS";
    
    #region inspector members
    [SerializeField]
    UILabel goldTitleLabel;

    [SerializeField]
    UILabel goldPrizeLabel;
    #endregion inspector members

    /// <summary>
    /// Set through SetRewardBounty and passed to the chest animation on hide.
    /// </summary>
    int goldReward = 8;
    /// <summary>
    /// Set by the neutral button; when true, OnHideEvent skips the chest animation.
    /// </summary>
    bool hasTutorial;

    void Start()
    {
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();
        hasTutorial = false;
        SoundManager.Instance.PlaySFX("popup_in");
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();

        if (!hasTutorial)
        {
            ShowGoldChestAnimation(goldReward);
        }
    }

    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX("popup_out");
    }

    public void SetRewardBounty(int numGold)
    {
        goldTitleLabel.text = Localization.Get("GOLD_REWARD");
        goldPrizeLabel.text = Localization.Get("FREE_GOLD_BODY");
        this.goldReward = numGold;
    }

    public override void OnNeutralButtonClicked()
    {
        SoundManager.Instance.PlaySFX("button");

        int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        // True whenever the tutorial type is GOLDSTORE at any level, so the chest animation is
        // skipped even when PointToGoldStore is not called.
        hasTutorial = TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.GOLDSTORE;
        if (lastUnlockedLevel == 10001 && hasTutorial)
        {
            TutorialPrelevel.Instance.PointToGoldStore();
        }

        PlayerPrefs.SetInt(HAS_CLAIMED_GOLD_PREFS, 1);

        Hide();
    }
    
    public static bool HasClaimedReward()
    {
        int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        // Reads the claim state from ProfileDataSystem for the last unlocked level, not from the
        // PlayerPrefs key written above.
        bool hasClaimedReward = !ProfileDataSystem.Instance.IsRewardAvailable(
            "chapterUnlock_Special_1", lastUnlockedLevel);
        return hasClaimedReward;
    }

    public static void ShowGoldChestAnimation(int goldAmount)
    {
        int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        // Show must come first because FindActiveView finds only an active view, and the Setup
        // that follows credits the gold at once with the tutorial reason.
        ViewHandler.Instance.Show ("GiveRewardPanel");
        GiveRewardScreen view = ViewHandler.Instance.FindActiveView ("GiveRewardPanel") as GiveRewardScreen;
        if (view != null) 
        {
            view.Setup(goldAmount, GoldReason.TUTORIAL_REWARD);
            view.SetExitAction(() => {
                ObjectiveUICommand.ShowChapterGate();
			});
        }
    }
}
