/*
 * Handles the Initialize state: on entry it starts balancing, initializes the game and turns touch
 * off, and on its first update it moves to GameStart.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;

public class GameState_Initialize : MonoBehaviour, AbstractStateMachine.IStateFunctions
{
	[SerializeField]
	private SharedObjectInstance sharedObjectInstance;

	public void StartState(System.Enum oldState, System.Enum newState) 
	{ 		 
		Balancing.BalanceManager.Instance.StartBalancing();
	 
		//Load default values of the gameplay
		GamePlayManager.Instance.InitializeGame();
		// Touch stays off until the InGame state turns it back on.
		GameInput.AllowTouch = false;
	}
	
	public void UpdateState(System.Enum state)  
	{ 
	
		GamePlayManager.Instance.StateMachine.StartGame();
	
	}

	public void EndState(System.Enum oldState, System.Enum newState) 
	{ 

	}

}
