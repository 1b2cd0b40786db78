/*
 * Handles the InGame state. On entry it enables touch and sends the HUD the limit name, the
 * current limit value and the objective status. Each frame it handles input, starts the limit
 * while unpaused, and updates play time.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;

public class GameState_InGame : MonoBehaviour, AbstractStateMachine.IStateFunctions
{

	[SerializeField]
	private SharedObjectInstance sharedObjectInstance;

	private bool triggerdInitialFill = false;

	public void StartState(System.Enum oldState, System.Enum newState) 
	{ 
	
		GameInput.AllowTouch = true;

		string limitsName = GameRules.Instance.GetLimits().LimitsName;
		int currentCounterValue = GameRules.Instance.GetLimits().CurrentValue;
		string objectiveStatus = GameRules.Instance.GetObjectives().GetObjectiveStatusString();

		Parameters setupHudParams = new Parameters();
		setupHudParams.PutExtra(GameHudScreen.GAMELIMIT_COUNT_KEY, currentCounterValue);
		setupHudParams.PutExtra(GameHudScreen.GAMELIMIT_NAME_KEY, limitsName);
		setupHudParams.PutExtra(GameHudScreen.OBJECTIVE_STATUS_KEY, objectiveStatus);

		EventBroadcaster.Instance.PostEvent(EventNames.UI_SETUP_GAMEHUD, setupHudParams);

		// The initial fill is retried on each entry until InitialFillGravityLevel returns true.
		// ON_INGAME_START is posted only on the call that succeeds.
		if(!triggerdInitialFill) {
			triggerdInitialFill = GamePlayManager.Instance.InitialFillGravityLevel();
			if(triggerdInitialFill) {
				EventBroadcaster.Instance.PostEvent(EventNames.ON_INGAME_START);
			}
		}
	}
	
	public void UpdateState(System.Enum state)  
	{ 
	
		GamePlayManager.Instance.HandleInput();

		if( !GameRules.Instance.IsPaused ) {
		    // Called on every unpaused frame, not just once.
		    GameRules.Instance.StartLimit();
		}

		GamePlayMetrics.Instance.UpdatePlayTime();
	
	}

	public void EndState(System.Enum oldState, System.Enum newState) 
	{ 

	}

}
