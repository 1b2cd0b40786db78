/*
 * Handles the Unpause state. It posts ON_PAUSESTATE_STOPPED on entry, then on its first update
 * returns to GameStart or InGame.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;
using LandaRen;

public class GameState_Unpause : MonoBehaviour, AbstractStateMachine.IStateFunctions
{

	[SerializeField]
	private SharedObjectInstance sharedObjectInstance;

	public void StartState(System.Enum oldState, System.Enum newState) 
	{ 
		EventBroadcaster.Instance.PostEvent (EventNames.ON_PAUSESTATE_STOPPED);
	}
	
	public void UpdateState(System.Enum state) 
	{ 
		// GameStart is chosen when a tutorial is active or the pause began there. Its StartState
		// then runs again, but its initialized flag stops the tutorial from being set up twice.
		if( TutorialHandler.Instance.IsTutorialActive() || GamePlayManager.Instance.StateMachine.PrePauseState == GameplayStateMachine.GameState.GameStart ) {
			GamePlayManager.Instance.StateMachine.StartGame();
		}
		else {
			GamePlayManager.Instance.StateMachine.ToGamePlay();
		}
		
	}

	public void EndState(System.Enum oldState, System.Enum newState) { }

}
