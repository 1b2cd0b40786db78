/*
 * Button that opens the cheats panel, deactivating itself outside debug mode and closing the pause
 * panel if it is open.
 */
using UnityEngine;

public class DebugCheatsButton : MonoBehaviour
{
	private void Start()
	{
		if (!DevelopmentFlags.DEBUG_MODE)
		{
			gameObject.SetActive(false);
		}	
	}

	public void OnCheatButtonClicked()
	{
		//Show cheat view!
		ViewHandler.Instance.Show("CheatsPanel");

		//Hide outside view
		PauseScreen pauseScreen = (PauseScreen)ViewHandler.Instance.FindActiveView("PausePanel");

		if(pauseScreen != null)
		{
			pauseScreen.Hide();
		}
	}
}
