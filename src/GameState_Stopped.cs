/*
 * Handles the Stopped state. It turns touch off and, on a passed level, may show the bonus effect
 * instead of finishing the level directly.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;

public class GameState_Stopped : MonoBehaviour, AbstractStateMachine.IStateFunctions
{

	[SerializeField]
	private SharedObjectInstance sharedObjectInstance;

	bool bonusFXcalled = false;

	public void StartState(System.Enum oldState, System.Enum newState) 
	{ 
		GameInput.AllowTouch = false;

		if(!bonusFXcalled && GameEndHandler.Instance.HasPassedLevel()) {

			bool bombBonusAllowed = GamePlayManager.Instance.GetBombHandler().GetBombCount() > 0;
			bool moreMovesBonusAllowed = GameRules.Instance.GetLimits().MovesLeft > 0;
			bool movesFXAllowed = GamePlayManager.Instance.GetBombHandler().CheckAllowBombsFromMoves();
			bool allowedFromLevel = GamePlayManager.Instance.GetBombHandler().CheckLevelAllowsBombs();
			// Bonus applies with bombs left, or with moves left when moves may become bombs, and
			// only if the level allows bombs. Example: 0 bombs and 3 moves, with both checks true,
			// shows the effect instead of calling FinishUpLevel.
			if(bombBonusAllowed || (moreMovesBonusAllowed && movesFXAllowed))
			{
				if(allowedFromLevel)
				{
					GravityEffectsHandler.Instance.ShowBonusFX();
					bonusFXcalled = true;
				}

			}
		}

		//Do not remove this..
		if(!bonusFXcalled) {
			// Because bonusFXcalled is never reset here, FinishUpLevel is also skipped on later
			// entries after the effect has shown once.
			GamePlayManager.Instance.FinishUpLevel();
		}
	}
	
	public void UpdateState(System.Enum state) { /*Do nothing here*/ }

	public void EndState(System.Enum oldState, System.Enum newState) { }

}
