/*
 * One objective slot showing an icon and a "left" counter that turns into a check mark when done.
 * SetupSequencialDecrement starts a countdown that Update steps one unit every decrementSpeed
 * seconds after an optional delay, with sounds, until it reaches the target or zero.
 * SetupObjectivesInstantly and SetLabel write the label directly. Completion is recorded once in
 * isObjectiveMarkedCompleted, and later mark calls do nothing. The first time the slot is made
 * visible, it is reset to the counter layout.
 */
using UnityEngine;
using System.Collections;

public class UIObjectiveSubView : MonoBehaviour, IObjectiveCompleteState {

	[SerializeField]
	private UISprite cubeIcon;

	[SerializeField]
	private LocalizedLabel numberLabel;

	[SerializeField]
	private UISprite numberBG;
	
	[SerializeField]
	private UISprite completeIcon;
	
	[SerializeField]
	private Animation completeAnimation;

	[SerializeField]
	private bool isScoreDecrementing;	

	private bool isSequenceActive;
	/// <summary>
	/// movingNumber is the count on screen and currentNumber the value the countdown is heading
	/// for.
	/// </summary>
	private int movingNumber;
	private int currentNumber;
	private float timer;
	/// <summary>
	/// Seconds between countdown steps; a step of 5 units takes about 0.43 s.
	/// </summary>
	private float decrementSpeed = 0.085f;
	private bool isObjectiveMarkedCompleted;
	private bool isInitialized;
	private bool hasIconSet;

	/// <summary>
	/// On re-enable, an already-completed slot has its check icon's rotation and scale reset, and
	/// the label jumps to the countdown target, skipping any pending steps.
	/// </summary>
	void OnEnable () {
		ResetCheckIconTransformIfFinished ();
		UpdateInstantly();
	}

	void Start () {
	}
	
	public void SetIcon (string name) {
		if (!hasIconSet) {
			// Only the first call sets the sprite, sized through the helper with 68 as the width
			// argument; later calls are ignored.
			UISpriteUtils.SetIconBasedOnWidth (cubeIcon, name, 68);
			hasIconSet = true;
		}
	}
	
	public void SetLabel (int number, ObjectiveType objectiveType) {
		int labelValue = number;
		// Negative values are shown as 0. The objective type argument is not used.
		if(labelValue <= 0) {
			labelValue = 0;
		}
		
		numberLabel.FormatText("GAME_LIMIT_LEFT_STRING", labelValue);
	}
	
	public void SetupSequencialDecrement (int limit, int current, float delay = 0.0f) {
		// With nothing to count down, for example limit 10 and current 10, the limit is shown at
		// once and no sequence starts.
		if(limit <= current) {
			numberLabel.FormatText("GAME_LIMIT_LEFT_STRING", limit);
			movingNumber = limit;
			return;
		}
		
		currentNumber = current;
		// The count only goes down, so a number below current is left over (first use or after
		// an instant setup) and the count starts from the limit.
		if(movingNumber < current)
			movingNumber = limit;
		// The countdown waits for the delay coroutine. That coroutine runs on GamePlayManager, so
		// its timing does not depend on this object being active, but Update still needs it active
		// to step the count.
		isSequenceActive = false;
		
		GamePlayManager.Instance.StartCoroutine(DelayStartDecrement(delay));
	}
	
	public void SetupObjectivesInstantly(int limit, int current) {
		// Only an exact 0 counts as complete. The limit argument and the countdown fields are not
		// touched here.
		bool isCompleted = (current == 0);
		
		if(isCompleted) {
			MarkIfComplete();
		}else {
			numberLabel.FormatText("GAME_LIMIT_LEFT_STRING", current);
		}
	}
	
	IEnumerator DelayStartDecrement (float delay) {
		yield return new WaitForSeconds(delay);
		
		isSequenceActive = true;
	}
	
	private void CounterUpdate () {
		if(!isSequenceActive)
			return;
		
		if(movingNumber > currentNumber) {
			timer += Time.deltaTime;
			if(timer >= decrementSpeed) {
				movingNumber -= 1;
				
				timer = 0;
				
				// Reaching 0 plays the completion sound (the boss variant in boss levels), marks
				// the slot complete and stops the countdown; any other step plays the per-cube
				// sound.
				if(movingNumber <= 0) {
					string completedStateSFX = LevelProgressionManager.Instance.IsInBossLevel() ? "boss_collection_completed" : "collection_completed";
					SoundManager.Instance.PlaySFX(completedStateSFX);
					MarkIfComplete();
					isSequenceActive = false;
				} else {
					SoundManager.Instance.PlaySFX("cubes_collected");
				}
				
				numberLabel.FormatText("GAME_LIMIT_LEFT_STRING", movingNumber);
			}
		}else {
			// Already at or below the target: the display snaps to the target, and a target of 0
			// marks the slot complete without the sound.
			movingNumber = currentNumber;
			isSequenceActive = false;
			
			numberLabel.FormatText("GAME_LIMIT_LEFT_STRING", currentNumber);
			if(movingNumber <= 0) {
				MarkIfComplete();
			}
		}
	}

	private void UpdateInstantly () {
		movingNumber = currentNumber;
		numberLabel.FormatText("GAME_LIMIT_LEFT_STRING", movingNumber);
	}
	
	void Update () {
		CounterUpdate();
	}

	public void SetVisible (bool flag) {
		gameObject.SetActive(flag);
		
		// Initialize runs only on the first show, so a completed slot that is hidden and shown
		// again keeps its check mark.
		if(flag && !isInitialized) {
			Initialize ();
			isInitialized = true;
		}
	}
	
	public bool isVisible () {
		return gameObject.activeSelf;
	}

	public void MarkIfComplete () {
		// An inactive slot is marked through ForceMarkIfComplete, which shows the same layout but
		// skips the animation.
		if(!gameObject.activeSelf) {
			ForceMarkIfComplete();
			return;
		}
		
		if(!isObjectiveMarkedCompleted) {
			SetVisible (true);
			numberLabel.gameObject.SetActive(false);
			numberBG.gameObject.SetActive(false);
			completeIcon.gameObject.SetActive(true);
			
			completeAnimation.Play();
			
			isObjectiveMarkedCompleted = true;
		}
	}
	
	public void ForceMarkIfComplete () {
		// SetVisible may run Initialize first, which hides the check icon; the icon is switched on
		// again right after.
		if(!isObjectiveMarkedCompleted) {
			SetVisible (true);
			numberLabel.gameObject.SetActive(false);
			numberBG.gameObject.SetActive(false);
			completeIcon.gameObject.SetActive(true);
			
			isObjectiveMarkedCompleted = true;
		}
	}

	
	public void Initialize () {
		if(numberLabel != null)
			numberLabel.gameObject.SetActive(true);
		
		if(numberBG != null)
			numberBG.gameObject.SetActive(true);
		
		completeIcon.gameObject.SetActive(false);
	}
	
	public UISprite GetCubeIcon () {
		return cubeIcon;
	}
	
	public LocalizedLabel GetNumberLabel () {
		return numberLabel;
	}
	
	public UISprite GetCompleteIcon () {
		return completeIcon;
	}
	
	public bool GetIsScoreDecrementing() {
		return isScoreDecrementing;
	}

	private void ResetCheckIconTransformIfFinished () {
		if (isObjectiveMarkedCompleted) {
			completeIcon.transform.rotation = Quaternion.identity;
			completeIcon.transform.localScale = Vector3.one;
		}
	}
}
