/*
 * Debug panel that fires sample Facebook feed posts through FacebookFeedHelper, often several
 * variants per button, and resumes the game on exit.
 */
using UnityEngine;

public class FeedPanel : View 
{
	public void OnExitButtonClicked()
	{
		Hide();

		if (GamePauseHandler.Instance != null)
		{
			GamePauseHandler.Instance.SetPauseWithoutPanel(false, false, false);
		}
	}

	public void PostShareHeart()
	{
		FacebookFeedHelper.PostShareHeart();
	}

	public void PostCreatedBomb()
	{
		FacebookFeedHelper.PostCreateBomb(FacebookFeedHelper.BombName.Whirlwind);
		FacebookFeedHelper.PostCreateBomb(FacebookFeedHelper.BombName.Limestone);
		FacebookFeedHelper.PostCreateBomb(FacebookFeedHelper.BombName.MagicDust);
	}

	public void PostLevelCompleted()
	{
		int levelID = LevelProgressionManager.Instance.GetCurrentLevel();
		// Uses the stored high score of the current level and sends the post once for each of the
		// values 1, 2 and 3.
		int score = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(levelID);

		FacebookFeedHelper.PostCompleteLevel(levelID, score, 1);
		FacebookFeedHelper.PostCompleteLevel(levelID, score, 2);
		FacebookFeedHelper.PostCompleteLevel(levelID, score, 3);
	}

	public void PostBossLevelCompleted()
	{
		int levelID = LevelProgressionManager.Instance.GetCurrentLevel();

		// Sends the same boss-level post five times in a row.
		FacebookFeedHelper.PostCompleteBossLevel(levelID);
		FacebookFeedHelper.PostCompleteBossLevel(levelID);
		FacebookFeedHelper.PostCompleteBossLevel(levelID);
		FacebookFeedHelper.PostCompleteBossLevel(levelID);
		FacebookFeedHelper.PostCompleteBossLevel(levelID);
	}

	/// <summary>
	/// Has no body, so its button does nothing.
	/// </summary>
	public void PostJoinParty()
	{
	}

	public void PostSurpassFriend()
	{
		int levelID = LevelProgressionManager.Instance.GetCurrentLevel();
		int score = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(levelID);

		// Posts with the player's own social name and id, the fixed value 20 and the current
		// level's high score.
		FacebookFeedHelper.PostPassPlayer(PPLSDK.SocialName, PPLSDK.SocialUserId, 20, score);
	}

	public void PostUnlockWorld()
	{
		// One post for each world number from 2 to 5.
		FacebookFeedHelper.PostUnlockWorld(2);
		FacebookFeedHelper.PostUnlockWorld(3);
		FacebookFeedHelper.PostUnlockWorld(4);
		FacebookFeedHelper.PostUnlockWorld(5);
	}

	public void PostUnlockBooster()
	{
		// One post for each of four booster names.
		FacebookFeedHelper.PostUnlockBooster(FacebookFeedHelper.BoosterName.Axe);
		FacebookFeedHelper.PostUnlockBooster(FacebookFeedHelper.BoosterName.Whirlwind);
		FacebookFeedHelper.PostUnlockBooster(FacebookFeedHelper.BoosterName.Limestone);
		FacebookFeedHelper.PostUnlockBooster(FacebookFeedHelper.BoosterName.MagicDust);
	}
}
