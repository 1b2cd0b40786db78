/*
 * How-to-play popup. It logs a view event in release builds, plays open and close sounds, ignores
 * the back button and announces that the world map UI closed when it is hidden.
 */
using UnityEngine;

public class HelpScreen : View
{
	void Start () 
    {
        if (AnalyticsManager.IsReleaseBuild)
        {
            AnalyticsManager.Instance.GetAnalytics().ViewHowToPlay();
        }
	}

    public override void OnBackButtonPressed()
    {
        //Empty method to override the back button behaviour which is defined in View.cs
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();

        SoundManager.Instance.PlaySFX ("big_popup_in");
    }

    public override void Hide()
    {
        base.Hide();

        SoundManager.Instance.PlaySFX ("big_popup_out");
    }

    public override void OnHideEvent()
    {
        base.OnHideEvent();

        var broadcaster = EventBroadcaster.Instance;
        // Lets listeners know a world map popup has closed.
        broadcaster.PostEvent(EventNames.ON_WORLD_MAP_UI_CLOSED);
    }

    public void OnCloseButtonClick()
    {
        Hide();
        SoundManager.Instance.PlaySFX("button");
    }
}
