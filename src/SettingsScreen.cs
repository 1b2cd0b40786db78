/*
 * Shows the settings panel. On start it fills the version label and sets both toggles from the
 * saved user settings, then pushes matching volumes into the sound manager. Each toggle handler
 * flips its button, saves the new state and reapplies only that channel's volume.
 */
using UnityEngine;

public class SettingsScreen : View {
	[SerializeField] private ToggleButton musicToggle = null;
	[SerializeField] private ToggleButton soundToggle = null;
	[SerializeField] private UILabel versionLabel = null;

	void Start () {
		this.versionLabel.text = DevelopmentFlags.GetVersionNumber();
		UpdateToggleDisplays();
	}
	
	private void UpdateToggleDisplays() {
		bool musicOn = UserSettings.Instance.IsMusicOn();
		bool soundsOn = UserSettings.Instance.IsSoundEffectsOn();
		
		musicToggle.SetChecked(musicOn);		
		soundToggle.SetChecked(soundsOn);

		UpdateSoundManagerBGM();
		UpdateSoundManagerSFX();
	}

	/// <summary>
	/// Volume is all or nothing: a checked toggle gives 1 and an unchecked one gives 0, with no
	/// level in between.
	/// </summary>
	private void UpdateSoundManagerSFX() {
		if(soundToggle.IsChecked()) {	
			SoundManager.Instance.SFXVolume = 1f;
		} else {
			SoundManager.Instance.SFXVolume = 0f;
		}
	}

	private void UpdateSoundManagerBGM() {
		if(musicToggle.IsChecked()) {	
			SoundManager.Instance.BGMVolume = 1f;
		} else {
			SoundManager.Instance.BGMVolume = 0f;
		}
	}
		
	public void OnMusicToggle() {
		musicToggle.Toggle();		
		UserSettings.Instance.SetMusicToggle(this.musicToggle.IsChecked());	
		UpdateSoundManagerBGM();
	}
	
	public void OnSoundToggle() {		
		soundToggle.Toggle();
		UserSettings.Instance.SetSoundToggle(this.soundToggle.IsChecked());
		UpdateSoundManagerSFX();
	}

	public void OnCloseButtonClicked() {
		Hide();
	}	

	public void OnHowToPlayClicked() {
		ViewHandler.Instance.Show("DragAndDropNotifPanel");
	}
}
