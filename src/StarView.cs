/*
 * Controls one result star. Start and ShowStarFull make the sprite fully transparent. ShowStarFull
 * also spawns the animated star effect and fades the sprite in to white once the effect's returned
 * wait time has passed. The activated flag records that a show method ran, and hasActivated
 * reports it.
 */
using UnityEngine;
using SMASH.Tweening;
using SMASH.VisualEffects;

public class StarView : MonoBehaviour 
{
    // ================================================================================================================
    // VARIABLES =============================================================================================

    [SerializeField]
    private GameObject animatedStarEffect;

    [SerializeField]
    private UISprite starSprite;

    private bool activated = false;

    // ================================================================================================================
    // UNITY METHODS =========================================================================================

    // Use this for initialization
    void Start () 
    {
        activated = false;
        starSprite.color = new Color(1, 1, 1, 0);
    }


    // ================================================================================================================
    // METHODS ===============================================================================================

    public void ShowStarFull()
    {
        activated = true;
        // The returned time becomes the tween delay, so the sprite appears only after the effect.
        // Alpha is reset first so the fade starts from invisible.
        float starWaitTime = GravityEffectsHandler.Instance.CreateAnimatedEffect(animatedStarEffect, false);
        this.starSprite.color = new Color(1, 1, 1, 0);

        // A 0.2-second tween from the current transparent color to opaque white.
        TweenColor colorComponent = TweenColor.Begin(this.gameObject, 0.2f, Color.white);
        colorComponent.delay = starWaitTime;
        colorComponent.PlayForward();
    }

    public void ShowStarEmpty()
    {
        activated = true;
    }

    public bool hasActivated()
    {
        return activated;
    }

    /// <summary>
    /// activated is cleared and then set again by ShowStarEmpty, so hasActivated returns true after
    /// Initialize. ShowStarEmpty does not change the sprite.
    /// </summary>
    public void Initialize()
    {
        activated = false;
        ShowStarEmpty();
    }

}
