/*
 * Handles the Intro state. On entry it shows the intro, deducts one heart, and stores the current
 * level in PlayerPrefs under CURRENT_LEVEL. On exit it posts an event making the booster panel
 * clickable.
 */
using UnityEngine;
using GravityCore;
using GravityInGame;

public class GameState_Intro : MonoBehaviour, AbstractStateMachine.IStateFunctions
{
	[SerializeField]
	private SharedObjectInstance sharedObjectInstance;

	public void StartState(System.Enum oldState, System.Enum newState) 
	{ 
		
		GamePlayManager.Instance.ShowIntro();

		//deduct heart
		ProfileDataSystem.Instance.DeductHeart(1);
		
		int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		PlayerPrefs.SetInt("CURRENT_LEVEL", currentLevel);

	}
	
	public void UpdateState(System.Enum state) { }
	
	public void EndState(System.Enum oldState, System.Enum newState) 
	{
		Parameters showBoosterPanelParams = new Parameters();
		showBoosterPanelParams.PutExtra ("clickable", true);
		EventBroadcaster.Instance.PostEvent (EventNames.TUTORIAL_SETBOOSTERCLICKABLE, showBoosterPanelParams);
	}

}
