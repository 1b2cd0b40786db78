/*
 * Plays a boss preview on the world map the first time a given upcoming boss level is reached: the
 * camera pans to the boss node, the node is revealed, the camera pans back, and then the character
 * walks to the next level. TransitionUpdate, called each frame, starts one coroutine per state and
 * resets the state to NONE first so the coroutine starts only once; each coroutine sets the next
 * state when it is done. A PlayerPrefs flag per boss level makes later runs go straight to the
 * walk. All views stay hidden until Finish restores them.
 */
using UnityEngine;
using System.Collections;

public class BossPreviewTransition : ITransition {

	private const float 	DELAY_SWITCH = 0.5f;
	private const string 	BOSS_TRANSITION_PREFS_PREFIX 	= "BossTransitionVisited_";

	private GameObject 		character;
	private GameObject 		screenBlocker;

	private WorldMapLevelHandler worldMapLevelHandler;

	private Vector3 	bossCharacterPosition;
	private Vector3 	bossMapPosition;
	private Vector3 	nextLevelCharPosition;
	private Vector3 	nextLevelMapPosition;
	private Vector3 	originCharacterPosition;
	private Vector3 	originMapPosition;

	private ILevelButton 	bossButton;

	private int 		bossLevel;
	private float 		ANIMATION_TIME_DELTA_CONST = 150;

	private PanningState panningState;

	public BossPreviewTransition(GameObject character, WorldMapLevelHandler worldMapLevelHandler) 
	{
		this.character					= character;
		this.worldMapLevelHandler		= worldMapLevelHandler;
	}

	public void Initialize() 
	{
		Debug.Log("BossPreviewTransition: init");
		ViewHandler.Instance.ToggleAllViews(false);

		character.transform.localPosition 			= WorldMapPositionHolder.Instance.GetCharacterStartPosition (worldMapLevelHandler);
		originCharacterPosition 					= character.transform.localPosition;
		originMapPosition							= WorldMapPositionHolder.Instance.GetMapStartGlobalPosition (worldMapLevelHandler);

		// Origin and next-level positions are captured before the position holder's pointers are
		// re-aimed at the boss below, because after that the same getters return boss positions.
		nextLevelCharPosition 						= WorldMapPositionHolder.Instance.GetCharacterEndPosition (worldMapLevelHandler);
		nextLevelMapPosition 						= WorldMapPositionHolder.Instance.GetMapEndPositionScaled 	(worldMapLevelHandler);

		WorldMapScroller.Instance.UpdateCameraPosition (nextLevelMapPosition);

		LevelProgressionManager levelProgressionManager = LevelProgressionManager.Instance;
		int currentLevel 							= levelProgressionManager.GetCurrentLevel ();
		// bossLevel must be set before IsBossTransitionVisited is called, because its PlayerPrefs
		// key is built from it; for example, boss level 21 reads BossTransitionVisited_21.
		bossLevel	 								= levelProgressionManager.FindNextBossLevel (currentLevel);

		if (!IsBossTransitionVisited())
		{
			int chapterNum = levelProgressionManager.GetChapterAtLevel(currentLevel);
			// On a first visit, the nodes of the chapter after the current one are created before
			// the boss button is looked up.
			LevelNodesManager.Instance.CreateChapterNodes(chapterNum + 1, true);
		}

		bossButton 									= worldMapLevelHandler.GetLevelButtonComponent (bossLevel);

		Debug.Log("BossPreviewTransition: currentLevel " + currentLevel + ", bossLevel " + bossLevel);

		WorldMapPositionHolder.Instance.SetCharacterPointers(currentLevel, bossLevel);
		WorldMapPositionHolder.Instance.SetMapLevelPointers (currentLevel, bossLevel);

		bossCharacterPosition 						= WorldMapPositionHolder.Instance.GetCharacterEndPosition (worldMapLevelHandler);
		bossMapPosition 							= WorldMapPositionHolder.Instance.GetMapEndGlobalPosition 	(worldMapLevelHandler);

		worldMapLevelHandler.GetLevelButtonComponent (LevelProgressionManager.Instance.GetCurrentLevel ()).Lock ();
		panningState								= PanningState.NONE;

		// The coroutine is hosted on worldMapLevelHandler because this class is not a
		// MonoBehaviour. Nothing moves until the 2 second delay sets BOSS_PANNING.
		worldMapLevelHandler.StartCoroutine (DelaySwitchState (PanningState.BOSS_PANNING, 2f));

	}

	public void TransitionUpdate() 
	{
		switch (panningState) 
		{
			case PanningState.BOSS_PANNING:
				panningState = PanningState.NONE;
				// A boss that has already been previewed skips the camera sequence. Otherwise the
				// visited flag is written first and then the pan to the boss starts.
				if (IsBossTransitionVisited())
				{
					panningState = PanningState.NORMAL_PANNING;
				}
				else
				{
					BossTransitionVisited();
					worldMapLevelHandler.StartCoroutine (PanToBoss ());
					break;
				}
				break;
	
			case PanningState.ZOOMING_IN:
				panningState = PanningState.NONE;
				worldMapLevelHandler.StartCoroutine (StartZooming ());
				break;
				
			case PanningState.RETURN_TO_ORIGIN:
				panningState = PanningState.NONE;
				worldMapLevelHandler.StartCoroutine (ReturnToOrigin ());
				break;

			case PanningState.NORMAL_PANNING:
				PanToNextLevel();
				break;
			default:
				break;
		}
	}

	private void BossTransitionVisited()
	{
		PlayerPrefs.SetInt(BOSS_TRANSITION_PREFS_PREFIX + bossLevel, 1);
	}

	private bool IsBossTransitionVisited()
	{
		return PlayerPrefs.GetInt(BOSS_TRANSITION_PREFS_PREFIX + bossLevel, 0) == 1;
	}

	private IEnumerator PanToBoss() 
	{
		WorldMapScroller.Instance.StartPreciseCameraMovement(bossMapPosition, 4);

		// Waits until the camera stops or reports that it is about to clamp, then forces the
		// movement to end either way before the next state is queued after DELAY_SWITCH.
		while (WorldMapScroller.Instance.IsCameraMoving() && !WorldMapScroller.Instance.IsAboutToClamp())
		{
			yield return null;
		} 

		WorldMapScroller.Instance.ForceStopCameraMovement ();
		SoundManager.Instance.PlaySFX("boss_attack", 1, 1);
		panningState = PanningState.NONE;
		worldMapLevelHandler.StartCoroutine (DelaySwitchState (PanningState.ZOOMING_IN, DELAY_SWITCH));
	}

	private IEnumerator StartZooming() 
	{
		bossButton.Reveal ();

		// The return pan is not queued until the reveal animation has finished.
		while (bossButton.IsRevealing()) 
		{
			yield return null;
		}

		panningState = PanningState.RETURN_TO_ORIGIN;
	}

	private IEnumerator ReturnToOrigin() 
	{
		WorldMapScroller.Instance.StartPreciseCameraMovement (originMapPosition, 3);
		while (WorldMapScroller.Instance.IsCameraMoving() && !WorldMapScroller.Instance.IsAboutToClamp())
		{
			yield return null;
		} 
		WorldMapScroller.Instance.ForceStopCameraMovement ();

		panningState = PanningState.NONE;
		worldMapLevelHandler.StartCoroutine (DelaySwitchState (PanningState.NORMAL_PANNING, DELAY_SWITCH));
	}

	private void PanToNextLevel() 
	{
		if (Vector3.Distance (character.transform.localPosition, nextLevelCharPosition) > 1f) 
		{
			// Uses the same step as the other transitions, 150 units per second times frame time.
			// Within one unit of nextLevelCharPosition the state drops to NONE, so
			// FinishLevelTransition is reached once and later updates do nothing.
			ANIMATION_TIME_DELTA_CONST 					= Time.deltaTime * 150;
			character.transform.localPosition 			= Vector3.MoveTowards(character.transform.localPosition, nextLevelCharPosition, ANIMATION_TIME_DELTA_CONST);
		}
		else
		{
			panningState 								= PanningState.NONE;
			WorldMapTransitionHandler.Instance.FinishLevelTransition ();
		}

	}

	private IEnumerator DelaySwitchState(PanningState panningState, float duration)
	{
		yield return new WaitForSeconds (duration);
		// The parameter shadows the field, so the assignment to this.panningState is what actually
		// changes the state.
		this.panningState = panningState;
	}

	public void Finish() 
	{
		ViewHandler.Instance.ToggleAllViews(true);

		if (AnalyticsManager.IsReleaseBuild) {
			AnalyticsManager.Instance.GetAnalytics().PELRODORMapIntroToCutScene();
		}
	}

	private enum PanningState 
	{
		NONE,
		BOSS_PANNING,
		ZOOMING_IN,
		RETURN_TO_ORIGIN,
		NORMAL_PANNING,
		FINISHED
	}


}
