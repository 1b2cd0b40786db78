/*
 * Counts the end-of-level score up in a label and then plays one star animation per star threshold
 * reached. AddScore waits a second, resets the label and queues the score, after which Update
 * increments the label until the queued amount is used up, looping a counter sound meanwhile;
 * ShowStar runs two seconds later. HasPassed reads the label back to test the one-star threshold.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// UIStarRating.cs
/// Displays the user's star rating after beating a level
/// </summary>
public class UIStarRating : MonoBehaviour 
{
	[SerializeField] private UILabel totalScoreLabel;				
	[SerializeField] private Animation[] starAnimation;				// reference to the star rating you got
	[SerializeField] private GameObject[] particleEffect;
	[SerializeField] private Animation goldAnim;
	[SerializeField] private float addScoreInterval = 0.5f;
	[SerializeField] private float ScoreIncrementDuration = 2.0f;
	public GravityCore.GravityScoreReqData scoreReq;
	private bool firstTimeFlag = false;

	private int level;
	[SerializeField] private float addTimer;
	private int scoreToAdd;
	private int scoreHandler;


	public IEnumerator AddScore(int score)
	{
		yield return new WaitForSeconds(1.0f);
		totalScoreLabel.text = "0";
		
		scoreToAdd += score;
		scoreHandler += score;
		
		SoundManager.Instance.PlayLoopSFX("score_counter", 0.35f, 1.0f);		// the sound starts earlier, but it should still be okay
		StartCoroutine(ShowStar());
	}

	// Use this for initialization
	void Start () 
	{
		scoreReq = GamePlayManager.Instance.ScoreReqData;
		level = LevelProgressionManager.Instance.GetCurrentLevel();

		// set layers
		for (int i = 0; i < particleEffect.Length; i++)
		{
			particleEffect[i].layer = LayerMask.NameToLayer("UICameraEffects");
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if (scoreToAdd > 0)
		{
			IncrementScore();
		}
		else
		{
			SoundManager.Instance.StopLoopSFX("score_counter");			
		}
	}
		
	void IncrementScore()
	{		
		addTimer += Time.deltaTime;
				
		if (addTimer >= addScoreInterval)		
		{
			// Example: with ScoreIncrementDuration 2 and addTimer 0.5, the ratio is 0.5 / 200 =
			// 0.0025, so a scoreHandler of 10000 adds 25; addTimer is never reset, so each later
			// frame adds more.
			float timeRatio = (addTimer / (ScoreIncrementDuration * 100.0f));
			int scoreToAssign = Mathf.RoundToInt(Mathf.Lerp(0, scoreHandler, timeRatio));
		
			ChangeTotalScore(scoreToAssign);
		}
	}

	void ChangeTotalScore(int plusScore)
	{
		float currentScore = float.Parse(totalScoreLabel.text);
		currentScore += plusScore;
		scoreToAdd = scoreToAdd - plusScore;

		// score validation go.. again
		if (currentScore > scoreHandler)		
		{
			currentScore = scoreHandler;
		}

		totalScoreLabel.text = currentScore.ToString("#,##0");
	}

	IEnumerator ShowStar()
	{
		yield return new WaitForSeconds(2.0f);

		int starObtained = 0;
		
		// Thresholds are checked in rising order, each later match overwriting the count; only
		// three stars plays the gold animation.
		if (scoreHandler >= scoreReq.oneStar)	starObtained = 1;
		if (scoreHandler >= scoreReq.twoStar)   starObtained = 2;
		if (scoreHandler >= scoreReq.threeStar)
		{
			starObtained = 3;
			goldAnim.Play();			
		}
		
		int starIndex = 0; 		
		
		while (starIndex < starObtained)
        {
			starAnimation[starIndex].Play();
			// Stars appear one by one, half a second apart.
			yield return new WaitForSeconds(0.5f);
			starIndex++;  
        }
	}
	
	public void ActivateGoldRewardAnim(bool firstTimeFlag)
	{
		this.firstTimeFlag = firstTimeFlag;
		
		goldAnim.gameObject.SetActive(this.firstTimeFlag);
	}
	
	public void SetGoldSpriteVisibility ( bool active )
	{
		goldAnim.gameObject.SetActive( active );
	}
	
	public bool HasPassed()
	{
		// AllowThousands is needed because the label is written with group separators.
		int currentScore = int.Parse(totalScoreLabel.text, System.Globalization.NumberStyles.Integer | System.Globalization.NumberStyles.AllowThousands);
		if(currentScore < scoreReq.oneStar)
		{
			return false;
		}
		else
		{
			return true;
		}
	}	
}
