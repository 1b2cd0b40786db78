/*
 * A popup for lost connectivity. Clicking its reconnect button disables the button.
 * OnConnectionPing re-enables it and closes the popup when the ping reports a connection.
 */
using UnityEngine;

public class NoConnectionScreen : View {
    [SerializeField] UIButton reconnectButton;

    void Start () {
	}
    public override void OnShowEvent()
    {
        base.OnShowEvent();
        SoundManager.Instance.PlaySFX("popup_in", 0, 1);
    }
    public override void OnHideEvent()
    {
        base.OnHideEvent();
    }
    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX("popup_out", 0, 1);
    }
    public void OnCloseButtonClicked()
    {
        Hide();
        SoundManager.Instance.PlaySFX("button", 0, 1);
    }

    public void OnReconnectClicked()
    {
        SoundManager.Instance.PlaySFX("button", 0, 1);
        // Kept disabled until OnConnectionPing runs, so repeated clicks are blocked in the
        // meantime.
        reconnectButton.isEnabled = false;
    }

    public void OnConnectionPing(bool hasConnected)
    {
        reconnectButton.isEnabled = true;
        // A failed ping leaves the popup open with the reconnect button usable again.
        if(hasConnected) 
        {
            Hide();
        }
    }
}
