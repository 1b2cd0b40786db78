/*
 * Plays the settings panel's exit animation when EXIT_SETTINGS_ANIMATION is posted, by setting
 * isHide. Once layer 0 reaches the Exit state, it deactivates the HUD's extended settings object.
 */
using UnityEngine;

public class ShowSettings : MonoBehaviour
{
    Animator animator;

    [SerializeField]
    private LevelSelectHudScreen levelSelectHud;

    void Start()
    {
        EventBroadcaster.Instance.AddObserver(EventNames.EXIT_SETTINGS_ANIMATION, OnExitAnimation);
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (animator != null)
        {
            // Polled every frame, so deactivation happens on the first frame spent in Exit.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Exit"))
            {
                levelSelectHud.GetExtendedSettings().SetActive(false);
            }
        }
    }

    public void OnExitAnimation()
    {
        animator.SetBool("isHide", true);
    }

    void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveObserver(EventNames.EXIT_SETTINGS_ANIMATION);
    }
}
