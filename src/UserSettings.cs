/*
 * Holds the sound-effect and music switches in a shared instance that is created on first use.
 * Loading reads both switches from PlayerPrefs and applies them to SoundManager as full or zero
 * volume. The setters store the new flag and write it to PlayerPrefs but leave SoundManager
 * volumes unchanged, so a change takes effect at the next LoadUserSettings.
 */
using UnityEngine;

public class UserSettings
{
    public const string SOUND_TOGGLE_KEY = "SOUND_TOGGLE_KEY";
    public const string MUSIC_TOGGLE_KEY = "MUSIC_TOGGLE_KEY";
    
    private bool soundEffectsOn = true;
    private bool musicOn = true;

    private UserSettings()
    {
        LoadUserSettings();
    }

    private static UserSettings sharedInstance = null;

    public static UserSettings Instance
    {
        get
        {
            if(sharedInstance == null)
            {
                sharedInstance = new UserSettings();
            }
            return sharedInstance;
        }
    }
    
    public void LoadUserSettings()
    {
        // A missing key defaults to 1, meaning on; any stored value other than 1 is treated as
        // off.
        int soundEffectsOnPref = PlayerPrefs.GetInt(SOUND_TOGGLE_KEY, 1);
        int musicOnPref = PlayerPrefs.GetInt(MUSIC_TOGGLE_KEY, 1);
        
        if(soundEffectsOnPref == 1)
        {
            soundEffectsOn = true;
            SoundManager.Instance.SFXVolume = 1f;
        }
        else
        {
            soundEffectsOn = false;
            SoundManager.Instance.SFXVolume = 0f;
        }
        
        if(musicOnPref == 1)
        {
            musicOn = true;
            SoundManager.Instance.BGMVolume = 1f;
        }
        else
        {
            musicOn = false;
            SoundManager.Instance.BGMVolume = 0f;
        }
    }

    public bool IsSoundEffectsOn()
    {
        return this.soundEffectsOn;
    }

    public bool IsMusicOn()
    {
        return this.musicOn;
    }

    /// <summary>
    /// Writes 1 for on and 0 for off, matching what LoadUserSettings reads.
    /// </summary>
    public void SetSoundToggle(bool flag)
    {
        this.soundEffectsOn = flag;

        if(this.soundEffectsOn)
        {
            PlayerPrefs.SetInt(SOUND_TOGGLE_KEY, 1);
        }
        else
        {
            PlayerPrefs.SetInt(SOUND_TOGGLE_KEY, 0);
        }
    }

    public void SetMusicToggle(bool flag)
    {
        this.musicOn = flag;

        if(this.musicOn)
        {
            PlayerPrefs.SetInt(MUSIC_TOGGLE_KEY, 1);
        }
        else
        {
            PlayerPrefs.SetInt(MUSIC_TOGGLE_KEY, 0);
        }
    }
}
