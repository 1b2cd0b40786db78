/*
 * Each time the panel is enabled, it shows "YOU" with the best score for the current level. The
 * gold icon is shown only when the login reward is available.
 */
using UnityEngine;

public class OfflineFriendPanel : MonoBehaviour {
	
	[SerializeField] UILabel playerNameLabel;
	[SerializeField] UILabel playerScoreLabel;
	[SerializeField] GameObject goldIconSprite;

	void OnEnable()
	{
		ShowUserDataView();
	}
	
	void ShowUserDataView()
	{
		bool isLoginReward = ProfileDataSystem.Instance.IsRewardAvailable("FB_Login_Reward",0);
		goldIconSprite.SetActive(isLoginReward);

        var currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
        var highestScore = 0;
        
        // Without a progress controller, the score shown stays 0.
        if(UserProgressHandler.GetInstance().Controller != null)
        {
        	var userScore = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(currentLevel);                
        
        	var resultPanel = (ResultsUIScreen)ViewHandler.Instance.FindActiveView("ResultsUIPanel");
        	
        	if(resultPanel != null)
        	{
	        	var resultScore = GamePlayMetrics.Instance.GetScore(); 
	        	// While the results panel is active, the score just played can beat the saved high
	        	// score, so the larger one is shown; saved 800 and played 950 shows 950.
	        	if(userScore < resultScore)
	        	{
	        		highestScore = resultScore;
	        	}
	        	else
	        	{
	        		highestScore = userScore;
	        	}
	        }
	        else 
	        {
	        	highestScore = userScore;
	        }
	    }
	    
    	playerNameLabel.text = "YOU";
    	playerScoreLabel.text = highestScore.ToString();	
	}
	
}
