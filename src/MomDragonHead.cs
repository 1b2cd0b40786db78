/*
 * Controls a dragon head animation through broadcast events registered in Start and removed in
 * OnDestroy. When the level finishes, it plays the hide clip and deactivates the object after a
 * fixed three seconds. When the black overlay is shown, both named animation states are frozen by
 * setting their speed to 0, and hiding the overlay sets them back to 1. PauseGameTriggered maps a
 * pause flag onto the same freeze and resume.
 */
using UnityEngine;

public class MomDragonHead : MonoBehaviour
{
    [SerializeField]
    private Animation dragonAnimation;
    [SerializeField]
    private AnimationClip hideClip;

    private bool hidingDragon = false;

    private float timer;

	// Use this for initialization
	void Start () 
    {
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_LEVEL_FINISHED, StartHideAnimation);
	    EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BLACKOVERLAY_SHOWN, UIWindowsShown);
	    EventBroadcaster.Instance.AddObserver(EventNames.INGAME_BLACKOVERLAY_HIDDEN, UIWindowsHidden);
	}
	
	// Update is called once per frame
	void Update () 
	{
	    if (hidingDragon)
	    {
	        timer -= Time.deltaTime;
	        if (timer <= 0)
	        {
	            OnHideFinished();
	        }
	    }
	}

    void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_LEVEL_FINISHED, StartHideAnimation);
        EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_BLACKOVERLAY_SHOWN, UIWindowsShown);
        EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.INGAME_BLACKOVERLAY_HIDDEN, UIWindowsHidden);
    }

    public void PauseGameTriggered(Parameters pauseParams)
    {
        // A missing pause key counts as unpaused, so the animation resumes.
        bool isPause = pauseParams.GetBoolExtra(GameHudScreen.PAUSE_KEY, false);

        if (dragonAnimation != null)
	    {
	        if (isPause)
	        {
                UIWindowsShown();
	        }
            else
            {
                UIWindowsHidden();
            }
	    }
    }

    public void UIWindowsShown()
    {
        dragonAnimation["mamaDragon"].speed = 0;
        dragonAnimation["mamaDragonLeaving"].speed = 0;
    }
    public void UIWindowsHidden()
    {
        dragonAnimation["mamaDragon"].speed = 1;
        dragonAnimation["mamaDragonLeaving"].speed = 1;
    }

    public void StartHideAnimation()
    {
        if (dragonAnimation != null && hideClip != null)
        {            
            // Speeds are restored first so the hide clip is not left frozen if the overlay was
            // showing when the level ended.
            UIWindowsHidden();
            dragonAnimation.clip = hideClip;    
            dragonAnimation.Play();

            // This fixed wait does not depend on the clip's actual length.
            timer = 3;
            hidingDragon = true;
        }
    }

    public void OnHideFinished()
    {
        hidingDragon = false;
        gameObject.SetActive(false);
    }
}
