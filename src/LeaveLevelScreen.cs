/*
 * Confirmation popup for quitting a level. isPressed lets only one button act per showing. Giving
 * up either plays the heart-loss animation, which then loads the world map, or, if the player made
 * no successful move, adds one heart and loads the world map directly. Hiding this popup also
 * hides the pause panel.
 */
using UnityEngine;

public class LeaveLevelScreen : View
{
    /// <summary>
    /// Reset in OnEnable rather than OnShowEvent.
    /// </summary>
    bool isPressed = false;

    private void OnEnable()
    {
        isPressed = false;
        SoundManager.Instance.PlaySFX("popup_in");
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();
    }

    public override void Hide()
    {
        base.Hide();

        // Closing or continuing also dismisses the pause panel beneath, if it is active.
        PauseScreen pauseScreen = ViewHandler.Instance.FindActiveView("PausePanel") as PauseScreen;
        if(pauseScreen != null)
        {
            pauseScreen.Hide();
        }
    }

    public void OnCloseButtonClick()
    {
        if(isPressed)
            return;

        Hide();
        SoundManager.Instance.PlaySFX ("popup_out");
    }

    public void OnGiveUpButtonClick()
    {
        if(isPressed)
            return;

        SoundManager.Instance.PlaySFX("button");
        
        if(!GamePlayMetrics.Instance.NoSuccessfulPlayerInteraction()) // PLAYER PUT ATLEAST 1 GEM IN PLAY
        {
            // The heart-loss screen is shown, and FlagDismissImmediate makes its hide go straight
            // to the world map.
            ViewHandler.Instance.Show("HeartAnimPanel");
            HeartAnimScreen screen = ViewHandler.Instance.FindActiveView("HeartAnimPanel") as HeartAnimScreen;
            screen.FlagDismissImmediate();
        }
        else
        {
            // With no successful interaction, a heart is added before leaving.
            ProfileDataSystem.Instance.AddHeart(1);
            ViewHandler.Instance.HideCurrentView();
            LevelProgressionManager.Instance.ChangeLevelPointersToUnlockedLevel();
            LoadingManager.LoadScene("LevelWorldMap");
        }

        isPressed = true;

        // Counted on both give-up paths.
        DNCChartboostController.IncrementInterstitialShowCount();
    }

    public void OnContinueButtonClick()
    {
        if(isPressed)
            return;

        Hide();
        SoundManager.Instance.PlaySFX("button");
        isPressed = true;
    }
}
