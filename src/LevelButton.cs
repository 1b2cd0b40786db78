/*
 * LevelButtonKeys holds a parameter key, a message and the sprite names for level nodes.
 * LevelButton is one map node for a chapter and level: Lock turns off its collider, shows the
 * locked sprite and hides the stars. Unlock picks a background from the level's objective and
 * fills stars up to the earned count. A click sets the current level and opens the briefing panel
 * with it.
 */
using UnityEngine;

public class LevelButtonKeys
{
    public const string LEVEL_NUM_KEY = "LEVEL_NUM_KEY";
	
    public const string CHAPTER_UNLOCKED = "Chapter already Unlocked! CONGRATULATIONS!";
    public const string BG_LOCKED = "LEVEL_Locked";
    public const string BG_SCORE_UNLOCKED = "LEVEL_Score";
    public const string BG_CLEAR_UNLOCKED = "LEVEL_Clear";
    public const string BG_COLLECT_UNLOCKED = "LEVEL_Collect";
    public const string BG_DROP_UNLOCKED = "LEVEL_Drop";
    public const string BG_DESTROY_UNLOCKED = "LEVEL_Destroy";
    public const string BG_MULTIPLE_UNLOCKED = "LEVEL_Multiple";

    public const string BG_SCORE_COMPLETE = "LEVEL_Complete_Score";
    public const string BG_CLEAR_COMPLETE = "LEVEL_Complete_Clear";
    public const string BG_COLLECT_COMPLETE = "LEVEL_Complete_Collect";
    public const string BG_DROP_COMPLETE = "LEVEL_Complete_Drop";
    public const string BG_DESTROY_COMPLETE = "LEVEL_Complete_Destroy";
    public const string BG_MULTIPLE_COMPLETE = "LEVEL_Complete_Multiple";

    public const string BG_STARS_FULL = "icon_star_with_border";
    public const string BG_STARS_EMPTY = "icon_star_empty";
}

public class LevelButton : MonoBehaviour, ILevelButton
{
	[SerializeField] private bool isBoss = false;
    [SerializeField] private int chapter = 1;
    [SerializeField] private int levelToPlay = 1;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UISprite backgound;
    [SerializeField] private UISprite[] stars;
    private bool isChapterGate = false;
    private Transform cloudRoot = null;

    private Vector3 LOCK_POSITION = new Vector3(-1.5f, 3.0f, 0);
    private Vector3 UNLOCK_POSITION = new Vector3(-1.5f, -8.0f, 0);
    private Vector3 COMPLETE_POSITION = new Vector3(-1.5f, 8.0f, 0);

    public int GetLevelToPlay()
    {
        return levelToPlay;
    }

    public int GetChapter()
    {
        return chapter;
    }

    public void SetDetails(int chapter, int level) {
        levelToPlay = level;
        this.chapter = chapter;

        levelLabel.text = level.ToString();
    }

    /// <summary>
    /// In the ArtistWorldMap scene only this component is destroyed; the GameObject stays.
    /// </summary>
    void Start()
    {
        if (Application.loadedLevelName == "ArtistWorldMap") {
            Destroy(this);
        }
    }

    public void SetLevelToPlay(int chapter, int level) {
        this.chapter = chapter;
        this.levelToPlay = level;
        levelLabel.text = levelToPlay.ToString();
    }

    /// <summary>
    /// MakePixelPerfect resizes for the new sprite. The button's localScale is saved and restored
    /// around it so the node keeps its scale.
    /// </summary>
    public void Lock()
    {
        //disable the button to avoid game start
        collider.enabled = false;

        backgound.spriteName = LevelButtonKeys.BG_LOCKED;
        Vector3 prevScale = transform.localScale;
        backgound.MakePixelPerfect();
        transform.localScale = prevScale;
        HideAllStars();
    }

    public void Unlock()
    {
        //enable the button to let game start
        collider.enabled = true;

        UpdateDiplay();
        ShowAllStars(); 
        UpdateStarsFromScore();
    }

    public void PlayUnlockAnimation()
    {
        Animation unlockAnimation = gameObject.GetComponent<Animation>();
        unlockAnimation.Play();
    }

    public bool IsUnlockAnimationPlaying()
    {
        Animation unlockAnimation = GetComponent<Animation>();
        return unlockAnimation != null && unlockAnimation.isPlaying;
    }

    /// <summary>
    /// This node has no reveal step: Reveal does nothing and IsRevealing always reports false.
    /// </summary>
    public void Reveal()
    {

    }

    public bool IsRevealing()
    {
        return false;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnLevelButtonClicked()
    {
        // In the LEVEL2PREVIEW tutorial, only the object named "1_2" advances the mascot and goes
        // on. Any other click returns while a tutorial is pending or UI actions are not permitted.
        if (TutorialPrelevel.Instance.TutorialType == TutorialPrelevel.TutorialPreLevelType.LEVEL2PREVIEW 
            && gameObject.name == "1_2")
        {
            TutorialPrelevelMascot.Instance.NextAction();
            TutorialPrelevel.Instance.State = TutorialPrelevel.TutorialPreLevelState.ACTIVATED;
        }
        else if (TutorialPrelevel.Instance.HasTutorial() || !ViewHandler.Instance.IsUIActionsPermitted()) {
            return;
        }

        SoundManager.Instance.PlaySFX("button");

        // Levels numbered 10005 and above open the coming-soon panel instead of a briefing.
        if (levelToPlay >= 10005) {
            Debug.Log("COMING SOON : " + LevelDataManager.ComingSoonNodeId);
            ViewHandler.Instance.Show("ComingSoonPanel");
            return;
        }

        Parameters parameters = new Parameters();
        parameters.PutExtra(LevelButtonKeys.LEVEL_NUM_KEY, levelToPlay);

        // The current level is set before the panel opens, and the active view is cast to
        // LevelObjectiveScreen.
        LevelProgressionManager.Instance.SetCurrentLevel(levelToPlay);

        ViewHandler.Instance.Show("LevelBriefingScreenPanel");

        LevelObjectiveScreen screen =
            (LevelObjectiveScreen)ViewHandler.Instance.GetActiveView();

        screen.SetLevelToPlay(levelToPlay);
    }

    /// <summary>
    /// Returns when there is no LevelDataHolder. Objective codes 3 and 6 share the clear sprite,
    /// and any code not listed uses the score sprite.
    /// </summary>
    private void UpdateDiplay() {
        LevelDataHolder levelsData = LevelDataHolder.Instance;
        if (levelsData == null) {
            return;
        }

        GravityCore.GravitySimpleLevelData levelData = levelsData.GetLevelData(levelToPlay);

        string backgroundSpriteKey = string.Empty;

        switch (levelData.GetObjectiveType()) {
            case 1:   //destroy mystery box
                backgroundSpriteKey = LevelButtonKeys.BG_DESTROY_UNLOCKED;
                break;
            case 2:   //collect dino
                backgroundSpriteKey = LevelButtonKeys.BG_COLLECT_UNLOCKED;
                break;
            case 3:   //clear all cubes
            case 6:   //dynamites
                backgroundSpriteKey = LevelButtonKeys.BG_CLEAR_UNLOCKED;
                break;
            case 4:   //drop to bottom
                backgroundSpriteKey = LevelButtonKeys.BG_DROP_UNLOCKED;
                break;
            default:
                backgroundSpriteKey = LevelButtonKeys.BG_SCORE_UNLOCKED;
                break;
        }
        backgound.spriteName = backgroundSpriteKey;
        Vector3 prevScale = transform.localScale;
        backgound.MakePixelPerfect();
        transform.localScale = prevScale;
    }

    /// <summary>
    /// Fills the first starsEarned sprites, so 2 earned fills stars[0] and stars[1]; the rest keep
    /// whatever sprite they had.
    /// </summary>
    private void UpdateStarsFromScore()
    {
        int starsEarned = LevelDataHolder.Instance.GetStarsEarnedAt(levelToPlay);

        for (int i = 0; i < starsEarned; i++) {
            stars[i].spriteName = LevelButtonKeys.BG_STARS_FULL;
        }
    }

    private void HideAllStars() {
        for (int i = 0; i < stars.Length; i++) {
            stars[i].gameObject.SetActive(false);
        }
    }

    private void ShowAllStars() {
        for (int i = 0; i < stars.Length; i++) {
            stars[i].gameObject.SetActive(true);
        }
    }
}
