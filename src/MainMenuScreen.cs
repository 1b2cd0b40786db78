/*
 * The title-menu controller. Start lays out the UI, attaches handlers to the sound-effect and
 * music toggles, restores their saved states, and shows either the connect or the logout button
 * depending on the login state. The toggle handlers save the choice in UserSettings and set the
 * matching SoundManager volume to 0 or 1 based on the button's checked state. The play button
 * loads the tutorial game scene or the world map. Other buttons handle social login and logout, a
 * fanpage link after a connectivity check, email feedback, and a settings panel whose single clip
 * plays forward to open and backward to close.
 */
using UnityEngine;
using Gardedor;

public class MainMenuScreen : MonoBehaviour
{
    /// <summary>
    /// Read with a default of 0; only a stored 1 counts as having played the tutorial.
    /// </summary>
    public const string HAS_PLAYER_PLAYED_TUTORIAL_PREFS = "HAS_PLAYER_PLAYED_TUTORIAL_PREFS";

    [SerializeField] GameObject extendedSettings;
    [SerializeField] NewToggleButton sfxToggleButton;
    [SerializeField] NewToggleButton bgmToggleButton;
    [SerializeField] GameObject connectButton;
    [SerializeField] GameObject logoutButton;
    [SerializeField] UIScaling uiScaling;
    [SerializeField] Animation settingsAnimation;
    
    /// <summary>
    /// Starts false, so the extended settings panel is inactive after Start; each
    /// ExtendedSettingsToggle flips it.
    /// </summary>
    bool isExtendedSettingsShown;
    string dncFanpageUrl = "https://fanpage.example/game";
    string showSettingClip = "settingBtns";
    string hideSettingClip = "settingBtnsOut";

    void Start () {
        uiScaling.ForceSetup();
        extendedSettings.SetActive(isExtendedSettingsShown);
        sfxToggleButton.SetToggleActions(SFXToggleOnAction, SFXToggleOffAction);
        bgmToggleButton.SetToggleActions(BGMToggleOnAction, BGMToggleOffAction);

        bool isBGMOn = UserSettings.Instance.IsMusicOn();
        bool isSFXOn = UserSettings.Instance.IsSoundEffectsOn();
        // Toggle actions are attached before the saved values are applied, and the SFX volume is
        // then synced from the button's checked state.
        bgmToggleButton.SetValue(isBGMOn);
        sfxToggleButton.SetValue(isSFXOn);
        SwitchConnectStatus(PPLSDK.IsLoggedIn);
        UpdateSoundManagerSFX();
	}

    public void SwitchConnectStatus(bool isConnected)
    {
        // Exactly one of the two buttons is shown for any login state.
        connectButton.SetActive(!isConnected);
        logoutButton.SetActive(isConnected);
    }

    public void OnPlayButtonClicked()
    {
        LoadingManager.Instance.DropCurtain();
        int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
        bool playerHasPlayedTutorial = (PlayerPrefs.GetInt(HAS_PLAYER_PLAYED_TUTORIAL_PREFS, 0) == 1);

        Debug.LogWarning("HAS PLAYED TUTORIAL? " + playerHasPlayedTutorial);

        // The tutorial scene loads only for a player at level 1 or below who has not stored 1
        // under the tutorial key. For example, level 1 with the key absent goes to GameScene,
        // while level 1 with the key set to 1 goes to LevelWorldMap. The world-map elements and
        // preloaded chapters are unloaded only on the tutorial path.
        if(currentLevel <= 1 && !playerHasPlayedTutorial)
        {
            WorldMapLoader.Instance.UnloadElements();
			WorldMapLoader.Instance.UnloadPreloadedChapters();
            LoadingManager.LoadScene("GameScene");
        } else {
            LoadingManager.LoadScene("LevelWorldMap");
        }
    }
    
    public void OnConnectToFbButtonClicked()
    {
        SocialInitialization.Instance.FacebookLogin(OnFacebookLoginCallback, PELRODORAnalytics.FbLoginScreen.MainMenuScreen);
    }

    void OnFacebookLoginCallback(bool success)
    {
        if(success) {
            Debug.Log("Successful Login from MainMenu!");
        } else {
            Debug.Log("Failed Login from MainMenu!");
        }
        // The buttons follow the login result, so a failed login leaves the connect button
        // visible.
        SwitchConnectStatus(success);
    }

    public void OnDisconnectToFacebookClicked()
    {
        PPLSDK.Logout();
        SwitchConnectStatus(false);
    }

    public void ExtendedSettingsToggle()
    {
        SoundManager.Instance.PlaySFX("button", 0, 1);
        isExtendedSettingsShown = !isExtendedSettingsShown;
        ShowExtendedSettings(isExtendedSettingsShown);
    }

    void SFXToggleOnAction()
    {   
        SoundManager.Instance.PlaySFX("button", 0, 1);
        UserSettings.Instance.SetSoundToggle(true);
        UpdateSoundManagerSFX();
    }

    void SFXToggleOffAction()
    {
        UserSettings.Instance.SetSoundToggle(false);
        UpdateSoundManagerSFX();
    }

    void BGMToggleOnAction()
    {
        SoundManager.Instance.PlaySFX("button", 0, 1);
        UserSettings.Instance.SetMusicToggle(true);
        UpdateSoundManagerBGM();
    }

    void BGMToggleOffAction()
    {
        SoundManager.Instance.PlaySFX("button", 0, 1);
        UserSettings.Instance.SetMusicToggle(false);
        UpdateSoundManagerBGM();
    }

    void UpdateSoundManagerSFX()
    {
        // The volume follows the button's checked state, not a fresh read of UserSettings.
        if(sfxToggleButton.IsChecked())
        {
            SoundManager.Instance.SFXVolume = 1;
        }
        else
        {
            SoundManager.Instance.SFXVolume = 0;
        }
    }

    void UpdateSoundManagerBGM()
    {
        if(bgmToggleButton.IsChecked())
        {
            SoundManager.Instance.BGMVolume = 1;
        }
        else
        {
            SoundManager.Instance.BGMVolume = 0;
        }
    }

    public void OnFacebookLikeButtonClicked()
    {
        SoundManager.Instance.PlaySFX("button", 0, 1);
        LoadingOverlay.Show();
        NetworkChecker.Instance.CheckConnectivity((status)=>{
            switch(status)
            {
                case InternetStatus.Connected:
                    Application.OpenURL(dncFanpageUrl);
                    break;
                case InternetStatus.BadInternet:
                case InternetStatus.NoConnectivity:
                    GenericDialog dialog = DialogBuilder.CreateDialog("NOT_CONNECTED_TO_FACEBOOK_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
                    dialog.SetNeutralAction(null);
                    break;
            }

            // The overlay is hidden after any status; a status outside the three listed cases only
            // hides it.
            LoadingOverlay.Hide();
        });
    }

    public void OnFeedbackButtonClicked()
    {
        SoundManager.Instance.PlaySFX("button", 0, 1);
        if(AnalyticsManager.IsReleaseBuild) AnalyticsManager.Instance.GetAnalytics().OpenGameFeedback();
        PPLSDK.SendFeedbackViaEmail("support@studio.example","Feedback");
    }

    void ShowExtendedSettings(bool isShow)
    {
        // The panel is activated even when hiding, because the closing motion is the same clip
        // played backward on it.
        extendedSettings.SetActive(true);

        if (isShow) {
            settingsAnimation[showSettingClip].speed = 1f;
        }
        else {
            // A clip at time 0 or earlier has nothing to play backward through, so it is first
            // moved to its end. For example, a clip of length 0.5 at time 0 restarts at 0.5 and
            // runs down to 0.
            if (settingsAnimation[showSettingClip].time <= 0) {
                settingsAnimation[showSettingClip].time = settingsAnimation[showSettingClip].length;
            }
            settingsAnimation[showSettingClip].speed = -1f;
        }

		settingsAnimation.Play(showSettingClip);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F4))
        {
            settingsAnimation[showSettingClip].speed = 1f;
            settingsAnimation.Play(showSettingClip);
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            if (settingsAnimation[showSettingClip].time <= 0) {
                settingsAnimation[showSettingClip].time = settingsAnimation[showSettingClip].length;
            }
            settingsAnimation[showSettingClip].speed = -1f;
            settingsAnimation.Play(showSettingClip);
        }
    }
}
