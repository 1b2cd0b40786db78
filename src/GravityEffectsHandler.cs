/*
 * A singleton scene component that spawns in-game visual and sound feedback: bomb and line
 * explosions, floating score and statement text, move and gold effects, combo, shuffle and bonus
 * banners, pieces flying to the HUD goal tray, and star-score pops. Most methods clone a
 * serialized prefab, parent it under this object, position it and hand control to the clone's own
 * effect component. Banners are instead pre-placed children found by name and re-shown. Update
 * counts down two timers: bombFxDelay, read by GetIsBombFXShown, and delayForNextText, which lets
 * ShowLevelCompleteFX hold the victory banner until a combo banner has had its time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GravityInGame;


public class GravityEffectsHandler : MonoBehaviour {
	
	/// <summary>
	/// Indexed by BombType value in CreateBombExplosion, which also routes some bomb types to slots
	/// 0 and 3.
	/// </summary>
	[SerializeField]
	GameObject[] referenceBombEffects; 
	[SerializeField]
	GameObject referenceCompensateConnector;
	[SerializeField]
	GameObject referenceMoveUIEffects;
	[SerializeField]
	GameObject referenceMinusMoveUIEffects;
	/// <summary>
	/// Indexed directly by the lineType passed to CreateLineBombEffect.
	/// </summary>
	[SerializeField]
	GameObject[] referenceLineEffects;
	[SerializeField]
	GameObject referenceDragonUIEffect;	
	[SerializeField]
	GameObject referenceTargetedEffect;
	[SerializeField]
	GameObject referenceDiamondEffect;
	[SerializeField]
	GameObject referenceMoveCompenEffect;
	[SerializeField]
	GravityBlackFX blackEffect;
	[SerializeField]
	GameObject refCubeStarEffect;
	[SerializeField]
	GameObject refObstacleMover;
	[SerializeField]
	GameObject refDragonMover;

	[SerializeField]
	GameObject refdeductGoldEffect_10;

	[SerializeField]
	GameObject refdeductGoldEffect_5;

	[SerializeField]
	GravitySpriteText tutorialText;

	[SerializeField]
	GravitySpriteText scoreText;

	[SerializeField]
	ScoreTextFx refScoreTextEffect;

	[SerializeField]
	GravitySpriteText characterText;

	[SerializeField]
	GravitySpriteText heldText;
	[SerializeField]
	GameObject cubeHeldText;
	/// <summary>
	/// An inactive template loaded in Awake; ShowStar clones it for each star.
	/// </summary>
	GameObject referenceStarScore;

	/// <summary>
	/// Seconds left while a combo banner counts as visible; ShowBombTextFX sets it to 2 and Update
	/// counts it down. Only its sign is read, so slightly negative values are harmless.
	/// </summary>
	float bombFxDelay;

	/// <summary>
	/// Counts stars shown by this instance; the first three each pick a different sound, and later
	/// stars play none.
	/// </summary>
	int starCounter;
	/// <summary>
	/// Latch so the few-moves banner appears at most once per instance.
	/// </summary>
	bool shownFewMoves;
	
	/// <summary>
	/// Set to 2.5 seconds after a combo banner; while it is positive, ShowLevelCompleteFX defers
	/// the victory banner.
	/// </summary>
	float delayForNextText;
	/// <summary>
	/// Pending victory request and its callback, stored by ShowLevelCompleteFX and replayed by
	/// Update.
	/// </summary>
	bool showVictoryNeeded;
	Action levelVictoryAction;
	
	/// <summary>
	/// Set in Awake, so the most recently awakened handler is the one returned.
	/// </summary>
	static GravityEffectsHandler instance;
	
	public static GravityEffectsHandler Instance
	{
		get {
			return instance;
		}
	}
	
	
	/// <summary>
	/// Registers the singleton, falls back to a child for the dragon effect when none is assigned,
	/// builds the star template and subscribes to star-score events.
	/// </summary>
	void Awake () {
		instance = this;
		shownFewMoves = false;
		
		if (referenceDragonUIEffect == null) {
			Transform dragonEffectTransform = transform.FindChild("dragon_to_ui_effects");
			if (dragonEffectTransform != null) {
				referenceDragonUIEffect = dragonEffectTransform.gameObject;
			}
		}
		
		// Loaded once and deactivated so that it does not show itself; ShowStar only clones it.
		referenceStarScore = Instantiate(Resources.Load("Prefabs/GravityVFX/scorestar")) as GameObject;
		referenceStarScore.transform.parent = transform;
		referenceStarScore.SetActive(false);
		
		EventBroadcaster.Instance.AddObserver(EventNames.INGAME_STARSCORE_REACHED, StarScoreReached);
	}
	
	void Start () {
	
	}
	
	/// <summary>
	/// Counts down both timers. When delayForNextText reaches zero in a frame and a victory was
	/// deferred, ShowLevelCompleteFX is called again. The timer is no longer positive at that
	/// point, so the banner is shown instead of deferred. Example: a combo at t=0 sets 2.5; a
	/// level-complete request at t=1 is stored; the banner appears at about t=2.5.
	/// </summary>
	void Update () {
		if (bombFxDelay > 0.0f) {
			bombFxDelay-= Time.deltaTime;
		}
		if (delayForNextText > 0.0f) {
			delayForNextText-=Time.deltaTime;
			if (delayForNextText <= 0.0f) {
				if (showVictoryNeeded) {
					showVictoryNeeded = false;
					ShowLevelCompleteFX(levelVictoryAction);
				}
			}
		}
	}
	
	void OnDestroy() {
		EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_STARSCORE_REACHED);	
	}
	
	/// <summary>
	/// Does nothing when no tutorial text builder is assigned.
	/// </summary>
	public void CreateTutorialText(string textvalue, GameObject parentObject, float width) {
		if (tutorialText != null) {
			tutorialText.CreateText( textvalue, parentObject, width );
		}
	}
	
	/// <summary>
	/// Clones the score-text effect, starts its motion at startPos, and builds the digit glyphs as
	/// children of the clone at width 2 so they move with it.
	/// </summary>
	public void CreateScoreEffect(int score, Vector3 startPos) {
		if (scoreText != null) {
			ScoreTextFx scorefx = Instantiate(refScoreTextEffect) as ScoreTextFx;
			if (scorefx != null) {
				scorefx.transform.parent = transform;
				scorefx.StartEffect(startPos);
				scoreText.CreateText(score.ToString(), scorefx.gameObject, 2.0f);
			}				
		}
	}
	
	/// <summary>
	/// Same flow as CreateScoreEffect, but with the character font at width 6. The x position is
	/// clamped to ±2.3 so long statements stay on screen; for example, x=3.1 becomes 2.3.
	/// </summary>
	public void CreateStatementEffect(string statement, Vector3 startPos, float delay = 1.0f) {
		if (characterText != null) {
			float xClamper = 2.3f;
			startPos.x = Mathf.Clamp( startPos.x, -xClamper, xClamper );
			
			ScoreTextFx scorefx = Instantiate(refScoreTextEffect) as ScoreTextFx;
			if (scorefx != null) {
				scorefx.transform.parent = transform;
				scorefx.StartEffect(startPos);
				characterText.CreateText(statement, scorefx.gameObject, 6.0f);
			}
		}
	}
	
	/// <summary>
	/// Returns the clip length so callers can wait for the effect to finish; a null prefab returns
	/// 0. It uses the clone's root Animation, or else the first one found in its children. With
	/// isDestroy, the clone is destroyed after exactly that length. The clone is not parented or
	/// positioned here.
	/// </summary>
	public float CreateAnimatedEffect(GameObject prefab, bool isDestroy = true ) {
		if (prefab == null) {
			return 0;
		}
		
		GameObject instantiatedObject = Instantiate(prefab) as GameObject;
		Animation animationMain = instantiatedObject.animation;
		if (animationMain == null) {
			animationMain = instantiatedObject.GetComponentInChildren<Animation>();
		}
		float animLength = animationMain.clip.length;
		if (isDestroy) {
			Destroy(instantiatedObject, animLength);
		}
		
		return animLength;
	}
	
	/// <summary>
	/// A count of zero hides the label. Otherwise the holder object is placed 0.35 above pos and
	/// shown, and the new number is built inside it.
	/// </summary>
	public void ShowHeldText(int num, Vector3 pos) {
		if (num == 0) {
			HideHeldText();
			return;
		}
		if (heldText != null) {
			pos.y +=  0.35f;
			cubeHeldText.transform.position = pos;
			cubeHeldText.SetActive(true);
			// Old glyphs are removed first so repeated calls replace the number instead of
			// stacking digits.
			GravityUtils.DestroyChildren(cubeHeldText);
			heldText.CreateText(num.ToString(), cubeHeldText, 5.0f);
		}
	}
	
	public void HideHeldText() {
		if (cubeHeldText != null) {
			cubeHeldText.SetActive(false);
		}
	}
	
	//creates explosions according to the index. Highly dependent on list
	public void CreateBombExplosion(Vector3 position, BombType btype, bool isHorizontal = false, List<Vector3> targets = null) {
		// The enum value is used as the prefab index. DOUBLE_AREA_BOMB reuses slot 0, and a
		// vertical LINE_BOMB uses slot 3. A horizontal LINE_BOMB keeps its own index and is
		// rotated 90 degrees below.
		int refIndex = (int)(btype);
		if (btype == BombType.DOUBLE_AREA_BOMB) {
			refIndex = 0;
		}
		if (!isHorizontal && btype == BombType.LINE_BOMB) {
			refIndex = 3;
		}
		
		// An index past the array skips the whole effect, including the screen darkening.
		if (refIndex < referenceBombEffects.Length) {
            
			ShowBlackEffect(1.1f);     
			GameObject ingameBombFX = Instantiate(referenceBombEffects[refIndex]) as GameObject;
			ingameBombFX.transform.parent = gameObject.transform;
			ingameBombFX.transform.position = position;
			
			if (btype == BombType.LINE_BOMB && isHorizontal) {
				ingameBombFX.transform.eulerAngles = new Vector3 (0f, 0f, 90f);
			}
			
			BombExplosionFx bombExplosion = ingameBombFX.GetComponent<BombExplosionFx>();
			if (bombExplosion != null) {
				bombExplosion.StartExplosion(position);
				// Targets are handed over only when the clone has a BombExplosionFx and a list was
				// given.
				if (targets != null) {
					bombExplosion.SetTargets(targets);
				}
			}
		}
	}
	
	//creates Line bomb UI effect
	public void CreateLineBombEffect(Vector3 basepos, int lineType) {
		// A missing or empty array returns silently; an index past its end is logged and skipped.
		if (referenceLineEffects == null || referenceLineEffects.Length <= 0) {
			return;
		}
		if (lineType >= referenceLineEffects.Length) {
			Debug.Log ("Cannot find line effect " + lineType.ToString());
			return;
		}
		ShowBlackEffect(1.1f);
		GameObject lineEffect = Instantiate( referenceLineEffects[lineType]) as GameObject;
		lineEffect.transform.parent = transform;
		lineEffect.transform.position = basepos;
		lineEffect.SetActive(true);
	}
	
	/// <summary>
	/// Builds up to three pieces. First, an unparented move UI effect at basePos, pushed to z=-1.
	/// Second, a connector from basePos to the target, discarded when it lacks GravityCompensateFX.
	/// Third, a burst at the target. The first two depend only on the connector prefab being
	/// assigned.
	/// </summary>
	public void CreateMoveCompensationEffect(Vector3 basePos, GameObject target) {
        if (referenceCompensateConnector != null) {
			GameObject instantiatedMove = Instantiate (referenceMoveUIEffects) as GameObject;
			Vector3 instBasePos = basePos; 	instBasePos.z = -1.0f;
			instantiatedMove.transform.position = instBasePos;
			
			GameObject moveLineInstance = Instantiate( referenceCompensateConnector ) as GameObject;	
			GravityCompensateFX compensateFX = moveLineInstance.GetComponent<GravityCompensateFX>();
			if (compensateFX != null ) {
				moveLineInstance.name = "moveCompensateEffect" + target.name.ToString();
				compensateFX.gameObject.transform.parent = gameObject.transform;
				
				compensateFX.InitializeEffect(basePos, target.transform.position);
			}
			else {
				Destroy(moveLineInstance);
			}
		}
		if (referenceMoveCompenEffect != null) {
			GameObject instantiatedGO = Instantiate (referenceMoveCompenEffect) as GameObject;
			instantiatedGO.transform.parent = gameObject.transform;
			instantiatedGO.transform.position = target.transform.position;
			instantiatedGO.SetActive(true);
		}
	}
	
	/// <summary>
	/// The clone is left unparented, 0.05 left of basePos.
	/// </summary>
	public void CreateMinusMovesEffect(Vector3 basePos) {
		if (referenceMinusMoveUIEffects != null) {
			GameObject instantiatedMove = Instantiate (referenceMinusMoveUIEffects) as GameObject;
			Vector3 instBasePos = basePos;  instBasePos.x -= 0.05f;
			instantiatedMove.transform.position = instBasePos;
		}
	}
	
	public void ShowGoldDeductFX(Vector3 startPos, int goldAmount) {
		// Only exactly 10 selects the 10-gold prefab; any other amount, such as 20, uses the
		// 5-gold one.
		GameObject reference10 = (goldAmount == 10)?refdeductGoldEffect_10:refdeductGoldEffect_5;
		GameObject goldDeductEffect = Instantiate( reference10) as GameObject;
		if (goldDeductEffect == null) {
			Debug.Log ("goldDeductEffect gameobject is null");
		}
		else {
			// z=-5 places the effect in front of the board. The sound below plays whichever branch
			// ran.
			startPos.z = -5.0f;
			goldDeductEffect.transform.position = startPos;
			goldDeductEffect.SetActive(true);
		}

        SoundManager.Instance.PlaySFX("gold_received", 0f, 1f);
	}
	
	public void ShowGoldDeductFXFromObject( GameObject refObject, int goldAmount, float delay = 0 ) {
		// Runs on a coroutine so the effect can start after the delay at the object's position at
		// that time.
		StartCoroutine(ShowGoldDeductIEnumerator(refObject, goldAmount, delay));
	}
	
	IEnumerator ShowGoldDeductIEnumerator( GameObject refObject, int goldAmount, float delay = 0 ) {
		yield return new WaitForSeconds(delay);
		
		// A reference destroyed during the wait compares equal to null, so no effect is shown.
		if (refObject != null) {
			ShowGoldDeductFX( refObject.transform.position, goldAmount );

			SoundManager.Instance.PlaySFX("gold_received", 0f, 1f);
		}
	}
	
	/// <summary>
	/// The bonus banner's end callback is routed to GamePlayManager.OnBonusDisplayEnd.
	/// </summary>
	public void ShowBonusFX() {
		SoundManager.Instance.PlaySFX("bonus_time", 0.2f, 1f);		
		
		GravityAnimationFX anim = FindTextAndShow("bonus_texteffect");
		anim.onAnimationEnded = OnBonusFXFinished;
	}
	
	public void OnBonusFXFinished() {
		GamePlayManager.Instance.OnBonusDisplayEnd();
	}
	
	public void ShowFewMovesLeft() {
		// Shown once per instance, and never below level 3.
		if (shownFewMoves) {
			return;
		}
		if (GamePlayVariables.Level < 3) {
			return;
		}
		shownFewMoves = true;
		
		FindTextAndShow ("few_moves_texteffects");
	}
	
	public void ShowBombTextFX (int bombCount) {
		// Combo banners appear only in the in-game state and for two or more bombs. Two bombs give
		// onfire with combo01, three give roarsome with combo02, and four or more give fantoastic
		// with combo03.
		if (!GamePlayManager.Instance.StateMachine.InInGameState()) {
			return;
		}
		if (bombCount < 2) {
			return;
		}
		
		string fxname = "onfire_texteffects";
		string sfxName = "combo01";
		
		if (bombCount >= 4) {
			fxname = "fantoastic_texteffects";
			sfxName = "combo03";
        } else if (bombCount >= 3) {
			fxname = "roarsome_texteffects";							
			sfxName = "combo02";
		}  
		
		SoundManager.Instance.PlaySFX(sfxName, 0.25f, 1f);
		// The glow sound, delayed 2.3 seconds, is added only below four bombs.
		if (bombCount < 4) {
			SoundManager.Instance.PlaySFX("combo_glow", 2.3f, 1f);
		}
		FindTextAndShow (fxname);		
		// The victory delay runs half a second longer than the bomb flag, which leaves a gap
		// before a deferred level-complete banner.
		bombFxDelay = 2.0f;
		
		delayForNextText = 2.5f;
	}
	
	public bool GetIsBombFXShown () {
		// True for about 2 seconds after a combo banner.
		return (bombFxDelay > 0);
	}
	
	public void ShowShuffleFX() {
		// Skipped while the game is paused; otherwise it shows the banner and queues the shuffle
		// and glow sounds.
		if (GamePlayManager.Instance.StateMachine.InPausedState()) {
			return;
		}
		FindTextAndShow("shuffle_texteffect");
		SoundManager.Instance.PlaySFX("shuffle", 0f, 1f);
		SoundManager.Instance.PlaySFX("combo_glow", 1.0f, 1f);
	}
	
	GravityAnimationFX FindTextAndShow( string textname) {
		// Banners are pre-placed direct children looked up by name and re-activated. The
		// GravityAnimationFX may sit on the child or below it. Returns null when the child is
		// missing, and returns the component, possibly null, otherwise.
		Transform textFxTransform = transform.FindChild(textname);
		if (textFxTransform != null) {
			textFxTransform.gameObject.SetActive(true);
			GravityAnimationFX gravAnim = textFxTransform.gameObject.GetComponent<GravityAnimationFX>();
			if (gravAnim == null) {
				gravAnim = textFxTransform.gameObject.GetComponentInChildren<GravityAnimationFX>();
			}
			if (gravAnim != null) {
				gravAnim.Show();
			}
			return gravAnim;
		}
		return null;
	}
	
	public void ShowLevelCompleteFX( Action finishedAction ) {
		// While a combo banner's delay is running, the first request is stored for Update to
		// replay. A second call while one is pending is not deferred and shows the banner at once.
		if (delayForNextText > 0 && !showVictoryNeeded) {
			showVictoryNeeded = true;
			levelVictoryAction = finishedAction;
			return;
		}
		
		Transform victoryTransform = transform.FindChild("levelcomplete");
		if (victoryTransform != null) {
			victoryTransform.gameObject.SetActive(true);
			GravityAnimationFX gravAnim = victoryTransform.gameObject.GetComponent<GravityAnimationFX>();
			gravAnim.finishedEventAction = finishedAction;
			gravAnim.Show();
		}
		else {
			// With no levelcomplete child, the callback runs immediately so the flow that waits on
			// it still continues.
			if (finishedAction != null) {
				finishedAction();
			}
		}
		
	}
	
	public void ShowCubeFX( GravityElement elem, bool isCube = true ) {
		Debug.Log("ShowCubeFX()");
		// Clones the dragon UI effect and places it on the element, sets its first target 0.7
		// above the element and its end at a fixed HUD point, then plays the cube or the blocker
		// variant.
		GameObject dragonEffectGO = Instantiate (referenceDragonUIEffect) as GameObject;
		if (dragonEffectGO == null) {
			Debug.Log ("text gameobject is null");
			return;
		}
		Transform dragonEffect = dragonEffectGO.transform;
		dragonEffect.transform.parent = gameObject.transform;
		Vector3 gameTgtPos = elem.transform.position;
		// The position is assigned before the y offset, so the effect starts on the element and
		// only its first target is raised.
		dragonEffect.transform.position = gameTgtPos; gameTgtPos.y+= 0.7f;
        GravityDragonEffect dragon = dragonEffect.gameObject.GetComponent<GravityDragonEffect>();
		dragon.gameObject.SetActive(true);
		dragon.SetupEffect(elem);
		dragon.firstTarget = gameTgtPos;
        dragon.endTarget = new Vector3(-0.5f, 5.3f, -10);
		if (isCube) {
			dragon.Show();
		}
		else {
			dragon.ShowBlocker();
		}
	}
	
	
	//if true, then the target reference is taken into consideration
	public bool CubeTargetedFX( GameObject source, float delay = 0.0f, bool withTarget = false, 
	                           float targX = 0, float targY = 0) {
		// Sends a dragon mover from source to a random x in [-2.5, 2.5] at y=7, or to (targX,
		// targY) when withTarget is set, at z=-10. A random horizontal offset in [-1, 1] is added.
		// Returns whether the mover was created.
		Vector3 startPos = source.transform.position;
		startPos.z = -10;
		float xPos = UnityEngine.Random.Range (-2.5f, 2.5f);
		Vector3 endPos = new Vector3 (xPos, 7, startPos.z);
		if (withTarget) {
			endPos = new Vector3( targX, targY, startPos.z ); 
		}
		GameObject moverObject = Instantiate(refDragonMover) as GameObject;
		if (moverObject != null) {
			moverObject.transform.parent = transform;
			DragonHudEffect dragonHud = moverObject.GetComponent<DragonHudEffect> ();
			dragonHud.StartMoving (source, endPos, delay );
			float offsetX = UnityEngine.Random.Range (-1.0f, 1.0f);
			dragonHud.SetOffset (new Vector3(offsetX, 0, 0));
			return true;
		}
		return false;
	}
	
	public bool GoalCubeFX( GameObject source, bool withBomb, Vector3 bombPos, float delay = 0.0f, float xOffset = 0.0f) {
		// Returns false without any effect when the game is in the stop state.
		if (GamePlayManager.Instance.StateMachine.InStopGameState()) {
			return false;
		}
		Camera orthoCamera = transform.parent.FindChild("CameraGoalEffects").GetComponent<Camera>();
		GameHudScreen hud = (GameHudScreen) ViewHandler.Instance.FindActiveView("GameHUDPanel");
		List<UIObjectiveSubView> goalsInTray = hud.GetGoalsInTray();
		List<Vector3> goalsPositions = hud.GetGoalsPositions();
		Vector3 target = Vector3.zero;
		// Picks the first enabled goal slot whose lowercased icon sprite name contains the tile's
		// data name, then converts that slot's screen position to world space through the
		// goal-effects camera. Only the sprite name is lowercased, so the tile name must already
		// be lowercase to match. The source's parent must carry a GravityTile.
		for (int i = 0; i < goalsInTray.Count; i++) {
			GravityTile tileElement = source.transform.parent.GetComponent<GravityTile>();
			string tileName = tileElement.Data.Name;
			// Runs on each loop pass, so tile colors are reset only when the tray has at least one
			// goal.
			tileElement.ResetSpriteColors();
			if (!goalsInTray[i].enabled) {
				continue;
			}
			if (goalsInTray[i].GetCubeIcon().spriteName.ToLower().Contains(tileName)) {
				target = orthoCamera.ScreenToWorldPoint (goalsPositions[i]); 
				break;
			}
		}
		
		Vector3 startPos = source.transform.position;
		startPos.z = -10;
		GameObject moverObject = Instantiate(refDragonMover) as GameObject;
		if (moverObject != null) {
			moverObject.transform.parent = transform;
			DragonHudEffect dragonHud = moverObject.GetComponent<DragonHudEffect> ();
			// With a bomb, the piece travels through bombPos before reaching the goal slot;
			// otherwise it flies straight to the slot.
			if (withBomb) {
				dragonHud.StartPath (source, bombPos, target, delay );
			}
			else {
				dragonHud.StartMoving (source, target, delay );
			}
			if (xOffset != 0.0f) {
				dragonHud.SetOffset (new Vector3 (xOffset, 0, 0));
			}
			return true;
		}
		return false;
	}

    /// <summary>
    /// Works like GoalCubeFX, but matches the sprite name to the blocker's HudIcon exactly and has
    /// no game-state check. It then raises static collect flags by substring.
    /// </summary>
    public void GoalBlockerFX(GravityBlocker blocker) {
		Camera orthoCamera = transform.parent.FindChild("CameraGoalEffects").GetComponent<Camera>();
		GameHudScreen hud = (GameHudScreen) ViewHandler.Instance.FindActiveView("GameHUDPanel");
		List<UIObjectiveSubView> goalsInTray = hud.GetGoalsInTray();
		List<Vector3> goalsPositions = hud.GetGoalsPositions();
		Vector3 target = Vector3.zero;
		for (int i = 0; i < goalsInTray.Count; i++) {
			if (!goalsInTray[i].enabled) {
				continue;
			}
			if (goalsInTray[i].GetCubeIcon().spriteName == blocker.HudIcon) {
				target = orthoCamera.ScreenToWorldPoint (goalsPositions[i]); 
				break;
			}
		}
		
		GameObject mover = Instantiate(refObstacleMover) as GameObject;
		if (mover == null) {
			Debug.Log ("Obstacle Mover gameobject is null");
			return;
		}
		
		Transform obstacleMover = mover.transform;
		obstacleMover.transform.parent = transform;
		Vector3 startPos = blocker.transform.position;
		Vector3 endPos = target;
		// The mover is placed on the blocker, while its motion starts 0.7 higher; both ends of the
		// motion use z=-10.
		obstacleMover.transform.position = startPos;
		startPos.y+= 0.7f;
		startPos.z = -10; endPos.z = -10;
		
		ObstacleHudEffect obstacleEffect = mover.GetComponent<ObstacleHudEffect>();
		obstacleEffect.StartMoving(startPos, endPos, blocker.HudSprite);
		
        // Both diamond blocker types add the diamond sprite animation to the flying piece.
        if (blocker.Type == BlockerType.DIAMOND_WOOD || blocker.Type == BlockerType.DIAMOND_STONE) {
			obstacleEffect.CreateSpriteAnimation(referenceDiamondEffect);
		
		}
		
		if (blocker.HudIcon.Contains("stone")) {
			GravityBlockerHandler.stoneCollect = true;
		}
		
		if (blocker.HudIcon.Contains("wood")) {
			GravityBlockerHandler.woodCollect = true;
		}
		
		if (blocker.HudIcon.Contains("barrel")) {
			GravityBlockerHandler.barrelCollect = true;
		}
		
		// Crate and helmet icons set the same woodCollect flag as wood.
		if (blocker.HudIcon.Contains("crate")) {
			GravityBlockerHandler.woodCollect = true;
		}
		if (blocker.HudIcon.Contains("web")) {
			GravityBlockerHandler.webCollect = true;
		}
		if (blocker.HudIcon.Contains("helmet")) {
			GravityBlockerHandler.woodCollect = true;
		}
		
	}
	
	public void GoalCollectibleFX(GravityCollectible collectible) {
		// Same goal lookup as GoalCubeFX, using the collectible's icon name and the collectible's
		// own sprite.
		if (GamePlayManager.Instance.StateMachine.InStopGameState()) {
			return;
		}
		Camera orthoCamera = transform.parent.FindChild("CameraGoalEffects").GetComponent<Camera>();
		GameHudScreen hud = (GameHudScreen) ViewHandler.Instance.FindActiveView("GameHUDPanel");
		List<UIObjectiveSubView> goalsInTray = hud.GetGoalsInTray();
		List<Vector3> goalsPositions = hud.GetGoalsPositions();
		Vector3 target = Vector3.zero;
		for (int i = 0; i < goalsInTray.Count; i++) {
			if (!goalsInTray[i].enabled) {
				continue;
			}
			if (goalsInTray[i].GetCubeIcon().spriteName.ToLower().Contains(collectible.Icon)) {
				target = orthoCamera.ScreenToWorldPoint (goalsPositions[i]); 
				break;
			}
		}
		
		GameObject mover = Instantiate(refObstacleMover) as GameObject;
		if (mover == null) {
			Debug.Log ("Obstacle Mover gameobject is null");
			return;
		}
		
		Transform obstacleMover = mover.transform;
		obstacleMover.transform.parent = transform;
		Vector3 startPos = collectible.transform.position;
		Vector3 endPos = target;
		obstacleMover.transform.position = startPos; 
		startPos.z = -10; 
		endPos.z = -10;
		
		ObstacleHudEffect obstacleEffect = mover.GetComponent<ObstacleHudEffect>();
		obstacleEffect.StartMoving(startPos, endPos, collectible.Sprite.sprite);
		
		// Shrinks the flying piece to 75% in x and y after it starts; for example, a scale of 1
		// becomes 0.75.
		Vector3 objSize = obstacleEffect.gameObject.transform.localScale;
		objSize.x*= 0.75f; objSize.y*= 0.75f;
		obstacleEffect.gameObject.transform.localScale = objSize;

	}
	
	//this changes the layer of all the children, not of the object itself
	void ChangeLayersRecursively(GameObject gameobject, string layerName) {
		// Walks the hierarchy depth-first, looking up the layer by name for each child.
		for (int i = 0; i < gameobject.transform.childCount; i++) {
			GameObject child = gameobject.transform.GetChild(i).gameObject;
			child.layer = (LayerMask.NameToLayer(layerName));
			ChangeLayersRecursively(child, layerName );
		}
	}
	
	//event called when a star is dropped in the game
	public void StarScoreReached (Parameters sParams) {
		// Missing coordinate extras default to 0, and both points are placed at z=0. The rotation
		// extra is cast directly to a Quaternion.
		float x = sParams.GetFloatExtra ("x", 0f);
		float y = sParams.GetFloatExtra ("y", 0f);
		float endx = sParams.GetFloatExtra ("endx", 0f);
		float endy = sParams.GetFloatExtra ("endy", 0f);
		Quaternion rotation = (Quaternion)sParams.GetObjectExtra("rotation");
		ShowStar(new Vector3(x, y, 0), new Vector3(endx, endy, 0), rotation);
	}
	
	/// <summary>
	/// Each star is a clone of the inactive template, activated only when it has a StarScore.
	/// Otherwise the inactive clone stays under this object and a log entry is written.
	/// </summary>
	public void ShowStar(Vector3 start, Vector3 end, Quaternion rotation) {
		if (referenceStarScore == null) {
			return;
		}
		GameObject instantiatedStar = Instantiate(referenceStarScore) as GameObject;
		instantiatedStar.transform.parent = transform;
		
		StarScore star = instantiatedStar.GetComponent<StarScore>();
		if (star != null) {
			instantiatedStar.SetActive(true);
			star.SetStarPosition(start, end, 1.0f);
			// The counter moves on only for valid stars, so the sound order follows the stars
			// actually shown.
			starCounter++;
			if (starCounter == 1) {
				SoundManager.Instance.PlaySFX("starComplete_1", 0.2f, 1f);
			}
			else if (starCounter == 2) {
				SoundManager.Instance.PlaySFX("starComplete_2", 0.2f, 1f);
			}
			else if (starCounter == 3) {
				SoundManager.Instance.PlaySFX("starComplete_3", 0.2f, 1f);
			}

		}
		else {
			Debug.Log ("NULL STAR SCORE");
		}
	}
	
	public void ShowBlackEffect (float blackTime) {
		// Darkens the screen for the given seconds; bombs and line effects call it with 1.1.
		blackEffect.ShowBlackScren(blackTime);
	}
	
	public void ShowCubeStarEffect(Vector3 position, float delay = 0) {
		// The delay is passed to GravityCubeStarFX. Without that component, the clone is placed
		// and shown but not started.
		if (refCubeStarEffect != null) {
			GameObject cubeStarEffect = Instantiate(refCubeStarEffect) as GameObject;
			if (cubeStarEffect != null) {
				cubeStarEffect.transform.parent = transform;
				cubeStarEffect.transform.position = position;
				cubeStarEffect.SetActive(true);
				GravityCubeStarFX cubeStarFX = cubeStarEffect.GetComponent<GravityCubeStarFX>();
				if (cubeStarFX != null) {
					cubeStarFX.StartEffect(delay);
				}
			}
		}
	}
	
	//show stars over character
	public void ShowCubeStarEffect( List<GravityTouchElement> hitElements, 
	                               bool withDelay = true, float baseDelay = 0.0f, float delayInterval = 0.05f ) {
		// Only tile elements get stars. With withDelay, the delay is baseDelay + (count − i) ×
		// delayInterval, so later entries start sooner. Example: with 3 entries, base 0 and
		// interval 0.05, the delays are 0.15, 0.10 and 0.05.
		if (hitElements == null || hitElements.Count == 0) {
			return;
		}
		for (int i = 0; i < hitElements.Count; i++) {
			Vector3 position = hitElements[i].transform.position;
			if (hitElements[i].IsTile()) {
				float tempDelay = 0;
				if (withDelay) {
					tempDelay = baseDelay + (hitElements.Count - i)*delayInterval;
				}
				ShowCubeStarEffect( position, tempDelay );
			}
		}
		// Touch input is held for 0.5 seconds after any non-empty list, even one with no tiles.
		GameInput.Instance.DelayTouch(0.5f);
	}
}
