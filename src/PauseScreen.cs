/*
 * Pause overlay for a level: enabling it hides the game HUD, and hiding it by any route posts an
 * in-game resume event and shows the HUD again. Start sets the adventure map button from level
 * progress, syncs the music and sound toggles with saved settings, and binds the gold label to
 * gold updates until the object is destroyed. Quit either asks for confirmation through a dialog,
 * when no player interaction has succeeded yet, or opens the leave-level panel.
 */
using UnityEngine;

public class PauseScreen : View
{
	[SerializeField] private ToggleButton musicToggle;
	[SerializeField] private ToggleButton soundToggle;
	[SerializeField] private UILabel goldAmountLabel;
	[SerializeField] private UIButton adventureMap;

	private void OnEnable()
	{
		SoundManager.Instance.PlaySFX("popup_in", 0.3f);
		EventBroadcaster.Instance.PostEvent(EventNames.GAME_HUD_HIDE);
	}

	private void Start()
	{
		int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
		// The adventure map opens only from last unlocked level 3 upward; at 2 or below the button
		// is disabled.
		if (lastUnlockedLevel > 2)
		{
			adventureMap.isEnabled = true;
		}
		else
		{
			adventureMap.isEnabled = false;
		}
		UpdateToggleDisplays();
		UpdateTextDisplays();
		// Removed in OnDestroy with the same method, so the label follows gold changes only while
		// this screen exists.
		EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_GOLD_UPDATED, UpdateTextDisplays);
	}

	private void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_PLAYER_GOLD_UPDATED, UpdateTextDisplays);
	}


	private void OnApplicationPause(bool pauseState)
	{
		// focus is gone, need to pause
		Show();
	}
	
	public override void OnShowEvent()
	{
		base.OnShowEvent();

		ViewHandler.Instance.SetViewVisibility("GameHUDPanel", false);
	}

	public override void OnHideEvent()
	{
		base.OnHideEvent();

		// Resume is posted from the hide event rather than the resume button, so closing the
		// screen by any route unpauses the game.
		TriggerResume();

		ViewHandler.Instance.SetViewVisibility("GameHUDPanel", true);
		EventBroadcaster.Instance.PostEvent(EventNames.GAME_HUD_SHOW);
	}

	public void OnClickResumeButton()
	{
		SoundManager.Instance.PlaySFX("button");

		Hide();
	}

	public void TriggerResume()
	{
		Parameters parameters = new Parameters();
		parameters.PutExtra(GameHudScreen.PAUSE_KEY, false);
		EventBroadcaster.Instance.PostEvent(EventNames.INGAME_PAUSE_TRIGGERED, parameters);
	}

	public void OnClickQuitButton()
	{
		SoundManager.Instance.PlaySFX("button");
		if (GamePlayMetrics.Instance.NoSuccessfulPlayerInteraction())
		{
			GenericDialog genericDialog = DialogBuilder.CreateDialog("DIALOG_QUIT_GAME_STRING_NO_HEART_DEDUCTION",
				DialogBuilder.DialogType.GENERIC_DIALOG);
			genericDialog.SetPositiveNegativeActions(OnPositiveDialogButtonClicked, null);
		}
		else
		{
			ViewHandler.Instance.Show("LeaveLevelPanel");
		}
	}

	public void OnHowToPlayClicked()
	{
		SoundManager.Instance.PlaySFX("button");
		ViewHandler.Instance.Show("HelpPanel");
	}

	private void OnPositiveDialogButtonClicked()
	{
		SoundManager.Instance.PlaySFX("button");

		// The interaction check runs again on confirm; if an interaction succeeded in the
		// meantime, the heart animation panel is shown and told to dismiss immediately instead of
		// quitting here.
		if (!GamePlayMetrics.Instance.NoSuccessfulPlayerInteraction())
		{
			ViewHandler.Instance.Show ("HeartAnimPanel");
			HeartAnimScreen heartAnimScreen = (HeartAnimScreen) ViewHandler.Instance.FindActiveView("HeartAnimPanel");
			heartAnimScreen.FlagDismissImmediate();
		}
		else
		{
			ProfileDataSystem.Instance.AddHeart(1);
			QuitGame();
		}

		// Counts one interstitial show per confirmed quit, whichever branch ran.
		DNCChartboostController.IncrementInterstitialShowCount ();
	}

	private void QuitGame()
	{
		ViewHandler.Instance.SetViewVisibility("GenericDialogPanel", false);
		ViewHandler.Instance.SetViewVisibility("PausePanel", false);
		LevelProgressionManager.Instance.ChangeLevelPointersToUnlockedLevel();
		LoadingManager.LoadScene("LevelWorldMap");
	}

	private void UpdateTextDisplays()
	{
		goldAmountLabel.text = ProfileDataSystem.Instance.GetGoldCount().ToString();
	}


    public void OnGoldButtonClicked()
    {
        SoundManager.Instance.PlaySFX("button");

        // The target panel is picked before the connectivity check, so the callback only decides
        // between it and the connection-lost panel.
        string screenName = Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING") ? "1stTimeBuyerOfferPanel" : "GetMoreGoldPanel";

        LoadingOverlay.Show();
        NetworkChecker.Instance.CheckConnectivity((InternetStatus status) =>
        {
            if (status == InternetStatus.Connected)
                ViewHandler.Instance.Show(screenName);
            else
                ViewHandler.Instance.Show("ConnectionLostPanel");
            LoadingOverlay.Hide();
        });

    }

	private void UpdateToggleDisplays()
	{
		bool isMusicOn = UserSettings.Instance.IsMusicOn();
		bool isSFXOn = UserSettings.Instance.IsSoundEffectsOn();


		// The two update calls below then set each channel from its toggle, so a channel ends at
		// volume 1 when its setting is on and 0 when off.
		if (isMusicOn)
		{
			SoundManager.Instance.BGMVolume = 1f;
		}

		if (isSFXOn)
		{
			SoundManager.Instance.SFXVolume = 1f;
		}


		musicToggle.SetChecked(isMusicOn);
		soundToggle.SetChecked(isSFXOn);

		UpdateSoundManagerBGM();
		UpdateSoundManagerSFX();
	}

		void UpdateSoundManagerSFX()
		{
			if (soundToggle.IsChecked())
			{
				SoundManager.Instance.SFXVolume = 1f;
			}
			else
			{
				SoundManager.Instance.SFXVolume = 0f;
			}
		}

		void UpdateSoundManagerBGM()
		{
			if (musicToggle.IsChecked())
			{
				SoundManager.Instance.BGMVolume = 1f;
			}
			else
			{
				SoundManager.Instance.BGMVolume = 0f;
			}
		}


	public void OnMusicToggle()
	{
		// The toggle flips first so the saved setting and the volume both read its new state; the
		// click sound plays before the volume changes.
		musicToggle.Toggle();
		UserSettings.Instance.SetMusicToggle(musicToggle.IsChecked());
		SoundManager.Instance.PlaySFX("button");
		UpdateSoundManagerBGM();
	}

	public void OnSoundToggle()
	{
        soundToggle.Toggle();
		UserSettings.Instance.SetSoundToggle(soundToggle.IsChecked());
		SoundManager.Instance.PlaySFX("button");
		UpdateSoundManagerSFX();
    }
}
