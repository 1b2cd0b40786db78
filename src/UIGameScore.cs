/*
 * Shows the in-game score as a counting-up label and three star bars that fill as the score passes
 * each star threshold. A score-change event stores the new target and checks the three-star
 * crossing, and Update then eases the shown score toward it each frame and refills the stars. A
 * separate event recolors a chosen star as filled. Start also publishes each star's screen
 * position for use elsewhere.
 */
using UnityEngine;
using GravityInGame;

public class UIGameScore : MonoBehaviour {

	[SerializeField]
	private UILabel scoreLabel;

	[SerializeField]
	private UISprite[] starSpriteList;

	private int prevScore;
	private int currentScore;
	private float tweenedScore;
	
	[SerializeField] private Color unfilledColor = Color.white;
	[SerializeField] private Color filledColor = Color.white;
	
	[SerializeField] private float tweenSpeed = 5.0f;

	void Start () {
		
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_SCORE_CHANGED, OnPlayerScoreChanged);
		EventBroadcaster.Instance.AddObserver(EventNames.ON_UPDATE_SCORE_STAR, UpdateScoreStar);
		
		HideStarRating();

		scoreLabel.text = "0";
		currentScore = 0;
		tweenedScore = 0;
		prevScore = 0;
		
		// The list is rebuilt here, and its entries line up by index with starSpriteList.
		GamePlayVariables.starScreenPositions = new System.Collections.Generic.List<Vector3>();
		
		for( int i = 0; i < starSpriteList.Length; i++ ){
			Vector3 ssp = CamUtils.NguiToScreenPosition(starSpriteList[i].gameObject);
			GamePlayVariables.starScreenPositions.Add(ssp);
			starSpriteList[i].color = unfilledColor;
		}
		
	}
	
	public void OnPlayerScoreChanged(Parameters parameters) {
		int score = parameters.GetIntExtra(GameHudScreen.PLAYER_SCORE_KEY, 0);
		// Only the target changes here; Update animates the label and star fills toward it.
		currentScore = score;
		
		ProcessStarRatingFromScore(score);
	}
	
	/// <summary>
	/// Removes the score and star observers registered in Start.
	/// </summary>
	void OnDestroy () {
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PLAYER_SCORE_CHANGED);
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_UPDATE_SCORE_STAR);
	}
	
	private void HideStarRating () {
		foreach(UISprite star in starSpriteList)
			star.fillAmount = 0;
	}
	
	void Update () {
		
		// Each frame moves a fraction tweenSpeed × deltaTime of the gap. For example, from 0
		// toward 1000 at speed 5 and deltaTime 0.02, the shown score becomes 100.
		if(tweenedScore != currentScore){
			float newScore = Mathf.Lerp (tweenedScore, currentScore, Time.deltaTime * tweenSpeed);
			
			// Once above 99% of the target, the value snaps to it. From 0 toward 1000, anything
			// over 990 becomes 1000. A drop in score passes this test at once and so snaps
			// immediately.
			if(newScore > currentScore * 0.99){
				newScore = currentScore;
			}
			
			DisplayScore(newScore);
			tweenedScore = newScore;
			
			if ( tweenedScore > currentScore * 0.99 ){
				tweenedScore = currentScore;
			}
			
			// The "#,##0" format rounds to a whole number and adds group separators, so 12345.6
			// shows as "12,346".
			scoreLabel.text = newScore.ToString("#,##0");
		}

	}
	
	private void DisplayScore (float scoreDisplayed) {
		GravityCore.GravityScoreReqData starScoreData = GamePlayManager.Instance.ScoreReqData;
		int starScore = starScoreData.oneStar;
		int scoreBig = starScoreData.twoStar;
		int scoreVeryBig = starScoreData.threeStar;
		
		// Each star fills across its own score band. With thresholds 1000/3000/6000 and a shown
		// score of 2000, star 0 gets 2.0 and star 1 gets (2000−1000)/(3000−1000) = 0.5. Star 1 and
		// star 2 are written only after their lower threshold is passed.
		starSpriteList[0].fillAmount = scoreDisplayed * 1f / starScore;
		
		if (scoreDisplayed > starScore) //MAKE THE ONE STAR FULL
			starSpriteList[1].fillAmount = (scoreDisplayed - starScore) * 1f / (scoreBig - starScore);
		
		if (scoreDisplayed > scoreBig) {//MAKE THE TWO STAR FULL
			starSpriteList[2].fillAmount = (scoreDisplayed - scoreBig) * 1f / (scoreVeryBig - scoreBig);
			
			if ( prevScore < scoreVeryBig && scoreDisplayed >= scoreVeryBig) {
				EventBroadcaster.Instance.PostEvent(EventNames.INGAME_THREESTAR_ACHIEVED);
			}
		}
	}
	
	private void ProcessStarRatingFromScore(int scoreDisplayed) {
		GravityCore.GravityScoreReqData starScoreData = GamePlayManager.Instance.ScoreReqData;
		int scoreVeryBig = starScoreData.threeStar;
		
		// The event fires only when a new score reaches threeStar from below the previous score,
		// so later scores past the threshold do not repeat it.
		if ( prevScore < scoreVeryBig && scoreDisplayed >= scoreVeryBig) {
			EventBroadcaster.Instance.PostEvent(EventNames.INGAME_THREESTAR_ACHIEVED);
		}
		
		prevScore = scoreDisplayed;
	}
	
	private void UpdateScoreStar (Parameters param) {
		int starId = param.GetIntExtra("star_id", 0);
		// Star ids 1 to 3 map to indices 0 to 2. A missing id defaults to 0 and is clamped to 1,
		// which selects the first star.
		starId = Mathf.Clamp(starId, 1, 3);
		starId -= 1;
		
		starSpriteList[starId].color = filledColor;
	}
}
