/*
 * A world-map button for a boss level that fills the ILevelButton contract. Lock, Unlock and
 * MarkComplete switch between the alive and defeated boss objects, the collider and the star row.
 * Stars are filled from LevelDataHolder scores. Reveal records the boss in PlayerPrefs at once and
 * plays a cutscene, and IsRevealing reports true until the cutscene finishes. A click opens the
 * level briefing and hands it the level number.
 */
using System.Collections;
using UnityEngine;

public class BossButton : MonoBehaviour, ILevelButton {
	private const string BOSS_PREFS_KEY = "BOSS_PREFS_KEY_";
	private const float DELAY = 0f;
	private const float UNLOCK_DURATION = 1f;
	private const string BOSS_DIALOG_PREFIX_KEY = "WORLD_MAP_BOSS_DIALOG_";

	[SerializeField] private GameObject bossAliveObject;
	[SerializeField] private GameObject bossDefeatedObject;
	[SerializeField] private GameObject cutsceneObject;
	[SerializeField] private GameObject normalObject;
	
	[SerializeField] private UISprite[] stars;

	[SerializeField] private TextBubble textBubble;

	[SerializeField]
	private int chapter = 1;
	[SerializeField]
	private int levelToPlay = 1;
	private bool isBossRevealing = false;

	private UI2DSprite[] spriteList;

	protected void Start() {
		if(Application.loadedLevelName == "ArtistWorldMap")
		{
			// Only the component is removed in ArtistWorldMap, and the GameObject stays in the
			// scene.
			Destroy(this);
		}
	}

	public virtual void Lock() {
		collider.enabled = false;

		bossAliveObject.gameObject.SetActive(true);
		bossDefeatedObject.gameObject.SetActive(false);
		
		HideAllStars();
		
		if(!HasBeenRevealed()) {
			if (spriteList != null)
			{
				foreach(UI2DSprite uiSprite in spriteList)
				{
				}
			}
		}
	}
	
	public virtual void Unlock() {
		collider.enabled = true;

		bossAliveObject.gameObject.SetActive(true);
		bossDefeatedObject.gameObject.SetActive(false);
		
		ShowAllStars();
		
		UpdateStarsFromScore();	
		
		// Show fills spriteList. If Show has not run, the tint reset is skipped.
		if (spriteList != null)
		{
			foreach(UI2DSprite uiSprite in spriteList)
			{
				uiSprite.color = Color.white;
			}
		}
	}
	
	public virtual void PlayUnlockAnimation() {
	}
	
	public virtual bool IsUnlockAnimationPlaying() {
		return false;
	}
	
	public void Reveal() {
		isBossRevealing = true;
		
		// The revealed flag is written before the cutscene starts, so it stays set even if the
		// cutscene is cut short.
		MarkAlreadyRevealed();
		
		ShowTextBubble();
		
		OnTweenFinished();	
	}
	
	private void ShowTextBubble() {
		if (textBubble != null) {
			string key = BOSS_DIALOG_PREFIX_KEY + levelToPlay;
			textBubble.Show(4);
		}
	}

	private void OnTweenFinished() {
		StartCoroutine(PlayCutsceneAnimation());
	}
	
	private IEnumerator PlayCutsceneAnimation() {
		normalObject.SetActive(false);
		cutsceneObject.SetActive(true);
		
		Animation firstAnimation = cutsceneObject.GetComponentInChildren<Animation>();
		
		// The pause is the length of the first Animation's clip found under the cutscene plus 3
		// seconds. For example, a 2.5 s clip gives 5.5 s.
		yield return new WaitForSeconds(firstAnimation.clip.length + 3);
		
		cutsceneObject.SetActive(false);
		normalObject.SetActive(true);
		
		isBossRevealing = false;
	}
	
	public bool IsRevealing() {
		return isBossRevealing;
	}
	
	public virtual void MarkComplete() {
		collider.enabled = true;

		bossAliveObject.gameObject.SetActive(false);
		bossDefeatedObject.gameObject.SetActive(true);
		
		ShowAllStars();
		
		UpdateStarsFromScore();	
	}
	
	public virtual void Show() {
		base.gameObject.SetActive(true);
		
        if (normalObject != null)
        {
		    normalObject.SetActive(true);
        }

        if (cutsceneObject != null)
        {
		    cutsceneObject.SetActive(false);
        }

        spriteList = GetComponentsInChildren<UI2DSprite>();
	}
	
	public virtual void Hide() {
		base.gameObject.SetActive(false);
	}
	
	public virtual void OnLevelButtonClicked() {
		if(TutorialPrelevel.Instance.HasTutorial() || !ViewHandler.Instance.IsUIActionsPermitted()) {
			return;
		}
		// Level numbers of 10005 or higher open ComingSoonPanel instead, with no click sound and
		// no briefing.
		if(levelToPlay >= 10005)
		{
			Debug.Log("COMING SOON : " + LevelDataManager.ComingSoonNodeId);
			ViewHandler.Instance.Show("ComingSoonPanel");
			return;
		}
		SoundManager.Instance.PlaySFX("button");
		
		Parameters param = new Parameters();
		param.PutExtra("LEVEL_NUM_KEY", levelToPlay);

		LevelProgressionManager.Instance.SetCurrentLevel(levelToPlay);

		ViewHandler.Instance.Show("LevelBriefingScreenPanel");

		// The cast requires the view opened just above to be a LevelObjectiveScreen.
		LevelObjectiveScreen levelBriefingPanel = (LevelObjectiveScreen)ViewHandler.Instance.GetActiveView();

		levelBriefingPanel.SetLevelToPlay(levelToPlay);
	}



	public void SetLevelToPlay(int chapter, int level) {
		this.chapter = chapter;
		this.levelToPlay = level;
	}
	
	public int GetLevelToPlay() {
		return levelToPlay;
	}
	
	public int GetChapter() {
		return chapter;
	}
	
	private void UpdateStarsFromScore() {
		int starsEarned = LevelDataHolder.Instance.GetStarsEarnedAt(levelToPlay);
		// Only the first starsEarned entries change sprite, and the others keep theirs. The earned
		// count indexes stars directly, so it must not exceed the array length.
		for(int index = 0; index < starsEarned; index++) {
			stars[index].spriteName = "icon_star_with_border";
		}
	}
	
	private void HideAllStars() {
		for(int i = 0; i < stars.Length; i++) {
			stars[i].gameObject.SetActive(false);
		}
	}
	
	private void ShowAllStars() {
		for(int i = 0; i < stars.Length; i++) {
			stars[i].gameObject.SetActive(true);
		}
	}
	
	private void MarkAlreadyRevealed() {
		// Uses one key per level, for example level 12 uses BOSS_PREFS_KEY_12, set to 1.
		PlayerPrefs.SetInt(BOSS_PREFS_KEY + levelToPlay.ToString(), 1);
	}
	
	private bool HasBeenRevealed() {


		// A key that was never written reads as 0, so the boss counts as not yet revealed.
		int result = PlayerPrefs.GetInt(BOSS_PREFS_KEY + levelToPlay.ToString(), 0);

		Debug.LogWarning("Boss key: " + BOSS_PREFS_KEY + levelToPlay.ToString() + " result: " + result);

		return result == 1;
	}
}
