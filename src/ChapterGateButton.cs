/*
 * A world-map chapter gate that fills the ILevelButton contract. Lock and Unlock swap the gate art
 * and the collider. The flames show torch progress and are refreshed when
 * ON_UPDATE_CHAPTER_GATE_KEYS is broadcast, on Unlock, and when the level is set. A click chooses
 * between the gate panel and the completed-gate panel.
 */
using UnityEngine;

public class ChapterGateButton : MonoBehaviour, ILevelButton {
	
	[SerializeField] UISprite backgound;
	[SerializeField] GameObject[] flames;
	
	[SerializeField]
	private int chapter = 1;
	[SerializeField]
	private int levelToPlay = 1;
	
	void Start() {
		if(Application.loadedLevelName == "ArtistWorldMap")
		{
			// Destroy is deferred until the end of the frame, so the rest of Start still runs and
			// registers the observer.
			Destroy(this);
		}

		EventBroadcaster.Instance.AddObserver(EventNames.ON_UPDATE_CHAPTER_GATE_KEYS, UpdateFlames);

		for (int i=0; i < flames.Length; i++)
		{
			flames[i].layer = WorldMapSetupHandler.CLOUD_LEVEL_LAYER;
		}
	}

	void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_UPDATE_CHAPTER_GATE_KEYS);
	}
	
	public void Lock() {
		collider.enabled = false;
		backgound.spriteName = "CHAPTER_Locked";
		backgound.MakePixelPerfect();
		UIButton button = GetComponent<UIButton>();
		// The normal sprite copies the background so the button falls back to the matching locked
		// or unlocked art.
		button.normalSprite = backgound.spriteName;
		HideAllFlames();
	}
	
	public void Unlock() {
		collider.enabled = true;
		backgound.spriteName = "CHAPTER_Unlocked";
		backgound.MakePixelPerfect();
		UIButton button = GetComponent<UIButton>();
		button.normalSprite = backgound.spriteName;
		UpdateFlames();
	}
	
	public void PlayUnlockAnimation() {
	}
	
	public bool IsUnlockAnimationPlaying() {
		return false;
	}
	
	public void Reveal() {
	}
	
	public bool IsRevealing() {
		return false;
	}
	
	public void Show() {
		base.gameObject.SetActive(true);
	}
	
	public void Hide() {
		base.gameObject.SetActive(false);
	}
	
	public void OnLevelButtonClicked() {
		if(TutorialPrelevel.Instance.HasTutorial() || !ViewHandler.Instance.IsUIActionsPermitted()) {
			return;
		}

		Debug.Log("Chapter gate button clicked! Level: " + levelToPlay);

		SoundManager.Instance.PlaySFX("button");

		string[] nameSplit = this.gameObject.name.Split('_');
		// The level comes from the second underscore-separated part of the object name, for
		// example Gate_25 gives 25. A name without an underscore, or without a number there,
		// throws.
		LevelProgressionManager.Instance.SetCurrentLevel(int.Parse(nameSplit[1]));

		bool IsInBetween;
		if( LevelProgressionManager.Instance.IsLevelCompleted(levelToPlay) )
		{
			IsInBetween = false;
		}
		else
		{
			IsInBetween = true;
		}

		// The unfinished-gate panel opens only while the chapter is incomplete and the torch limit
		// is unmet. Otherwise the completed panel opens.
		if(!ChapterGateScreen.IsChapterCompleted () && !ChapterGateScreen.IsTorchLimitMet(levelToPlay))
		{
			ViewHandler.Instance.Show("NewChapterGatePanel");
		}
		else
		{
			ViewHandler.Instance.Show("NewChapterGateCompletedPanel");
		}
	}
	
	public void SetLevelToPlay(int chapter, int level) {
		this.chapter = chapter;
		this.levelToPlay = level;
		// UpdateFlames only switches flames on, so they are cleared first.
		HideAllFlames();
		UpdateFlames();
	}
	
	public int GetLevelToPlay() {
		return levelToPlay;
	}
	
	public int GetChapter() {
		return chapter;
	}
	
	private void HideAllFlames() {
		for(int i = 0; i < flames.Length; i++) {
			flames[i].SetActive(false);
		}
	}
	
	void UpdateFlames()
	{
		int numFlamesToLight = 0;

		if(LevelProgressionManager.Instance.GetCurrentLevel() == levelToPlay)
		{
			// At the current gate, flames light with the torches gathered toward its limit, as the
			// gate screens count them. For example, 3 flames with 14 of 20 torches lights 2.
			int torchLimit = ChapterGateScreen.GetTorchLimitByGateLevel(levelToPlay);
			numFlamesToLight = flames.Length * Mathf.Min(ChapterGateScreen.GetCurrentTorchCount(), torchLimit) / torchLimit;
		}
		else if( LevelProgressionManager.Instance.IsLevelCompleted(levelToPlay) )
		{
			// Completed gates light three flames whatever flames.Length is, so at least three
			// entries are needed.
			numFlamesToLight = 3;
		}

		for(int i = 0; i < numFlamesToLight; i++) 
		{
			flames[i].SetActive(true);
		}
	}
}
