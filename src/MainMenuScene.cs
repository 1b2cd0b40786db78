/*
 * Prepares the main menu. Start hides the menu panel, keeps the screen awake, shows the loading
 * overlay and subscribes ShowMainMenu to ON_SHOW_MAIN_MENU before SDK setup begins. When that
 * event arrives, ShowMainMenu removes the overlay and starts music. It then either opens the panel
 * or, for a player whose tutorial flag is unset or zero, unloads world map data and loads
 * GameScene.
 */
using UnityEngine;

public class MainMenuScene : MonoBehaviour
{
    [SerializeField]
    private GameObject mainMenuPanel;
    
    private void Start()
    {
        Debug.LogWarning("System UDID: " + SystemInfo.deviceUniqueIdentifier);

        mainMenuPanel.SetActive(false);
        EventBroadcaster.Instance.AddObserver(EventNames.ON_SHOW_MAIN_MENU, ShowMainMenu);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        LoadingOverlay.Show();
        
        SocialInitialization.Instance.InitializePPLSDK();
    }

    private void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveObserver(EventNames.ON_SHOW_MAIN_MENU);
    }

    public void OnDragonSplashShowFinished()
    {
    }

    private void ShowMainMenu()
    {
        Debug.Log("ShowMainMenu - start");
        System.DateTime start = System.DateTime.Now;
        
        LoadingOverlay.Hide();
        SoundManager.Instance.PlayBGM("bgm_adventure", true, -1f);
        
        // A missing key reads as 0, so a player with no saved flag is treated as not having played
        // the tutorial.
        bool hasPlayerPlayed = PlayerPrefs.GetInt("HAS_PLAYER_PLAYED_TUTORIAL_PREFS") != 0;
        if(hasPlayerPlayed)
        {
            mainMenuPanel.SetActive(true);
        }
        else
        {
            WorldMapLoader.Instance.UnloadElements();
            WorldMapLoader.Instance.UnloadPreloadedChapters();
            LoadingManager.LoadScene("GameScene");
        }

        System.DateTime end = System.DateTime.Now;
        float deltaMilliseconds = (float)(end - start).TotalMilliseconds;
        Debug.Log("ShowMainMenu - end " + deltaMilliseconds + " msecs");
    }
    
    private void PreloadContent()
    {
    }
}
