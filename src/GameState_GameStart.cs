/*
 * Handles the GameStart state. On first entry it either starts a tutorial after a 2s delay or
 * enables hints and idle bombs. On every entry it listens for TUTORIAL_FINISHED, which leads to
 * ToGameIntro. Each frame it handles tutorial input, or, with no tutorial and no scroll area,
 * moves on at once. ToGameIntro calls GameProper, which changes to the Intro state.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;
using LandaRen;

public class GameState_GameStart : MonoBehaviour, AbstractStateMachine.IStateFunctions
{

	[SerializeField]
	private SharedObjectInstance sharedObjectInstance;

	private bool hasTutorial = false;
	private bool initialized = false;

	public void StartState(System.Enum oldState, System.Enum newState) 
	{ 		
		if(AnalyticsManager.IsReleaseBuild) {
			AnalyticsManager.Instance.GetAnalytics().PELRODORLevelReady(LevelProgressionManager.Instance.GetCurrentLevel());
		}

		// initialized stays true across re-entries, e.g. when returning from Pause, so tutorial
		// setup runs only once.
		if(!initialized) {
		    hasTutorial = TutorialHandler.Instance.HasTutorial();
			if (hasTutorial) {
				StartCoroutine(TutorialHandler.Instance.StartTutorialWithDelay(2.0f));
				EventBroadcaster.Instance.PostEvent(EventNames.GAME_HUD_SHOW);
			}
			else {
				EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_ALLOWHINTS);
				EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_ALLOWBOMB_IDLE);
			}

			initialized = true;
		}

		// Added on every entry and removed by event name in EndState.
		EventBroadcaster.Instance.AddObserver(EventNames.TUTORIAL_FINISHED, ToGameIntro);
	}
	
	public void UpdateState(System.Enum state)  
	{ 

		if(hasTutorial) {
			GamePlayManager.Instance.HandleInputTutorial();
		}
		else if(!GamePlayVariables.HasScrollArea) {
			ToGameIntro();
		}

		GamePlayMetrics.Instance.UpdatePlayTime();

	}

	public void EndState(System.Enum oldState, System.Enum newState) 
	{
		EventBroadcaster.Instance.RemoveObserver(EventNames.TUTORIAL_FINISHED);
	}
	
	public void ToGameIntro()
	{
		GamePlayManager.Instance.StateMachine.GameProper();
	}

}
