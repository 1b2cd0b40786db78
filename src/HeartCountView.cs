/*
 * Draws the player's hearts as a row of heart sprites. Start subscribes to the hearts-updated
 * event and draws once. Each redraw picks one of two serialized rows by the profile's max heart
 * slot and hides the other row. It then resets every sprite in the chosen row to the empty heart,
 * fills hearts from the left, and plays the Animation on the last filled sprite.
 */
using UnityEngine;

public class HeartCountView : MonoBehaviour 
{
    // ================================================================================================================
    // ENUMS =================================================================================================

    public enum LifeCountMode
    {
        DEFAULT,
        MAX_OF_8
    }

    // ================================================================================================================
    // CONSTANTS =============================================================================================

    private const string LIFE_EMPTY_SPRITE_NAME = "icon_HeartEmpty";
    private const string LIFE_FULL_SPRITE_NAME = "icon_Heart";

    // ================================================================================================================
    // MEMBERS ===============================================================================================

    private LifeCountMode currentLifeCountMode;

    [SerializeField]
    private UISprite[] defaultLifeSprites;
    [SerializeField]
    private UISprite[] premiumLifeSprites;

    // ================================================================================================================
    // METHODS ===============================================================================================

    // Use this for initialization
    void Start () 
    {
        EventBroadcaster.Instance.AddObserver(EventNames.ON_PLAYER_HEARTS_UPDATED, this.OnHeartsChanged);

        OnHeartsChanged();
    }

    void OnDestroy()
    {
        // Pairs with the AddObserver call in Start; only the event name is passed here.
        EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PLAYER_HEARTS_UPDATED);
    }

    /// <summary>
    /// Visibility is switched before the refresh, and only the row being shown gets its sprite
    /// names rewritten. The hidden row keeps whatever it showed before.
    /// </summary>
    private void SetLifeCountMode(LifeCountMode lifeCountMode)
    {
        currentLifeCountMode = lifeCountMode;

        if (currentLifeCountMode == LifeCountMode.DEFAULT)
        {
            ToggleDefaultLifeSprites(true);
            TogglePremiumLifeSprites(false);

            UpdateDefaultLifeSprites();
        }
        else if (currentLifeCountMode == LifeCountMode.MAX_OF_8) 
        {
            ToggleDefaultLifeSprites(false);
            TogglePremiumLifeSprites(true);

            UpdatePremiumLifeSprites();
        }
    }

    private void ToggleDefaultLifeSprites(bool flag)
    {
        for (int i = 0; i < defaultLifeSprites.Length; i++) 
        {
            defaultLifeSprites[i].gameObject.SetActive(flag);
        }
    }

    private void TogglePremiumLifeSprites(bool flag)
    {
        for (int i = 0; i < premiumLifeSprites.Length; i++) 
        {
            premiumLifeSprites[i].gameObject.SetActive(flag);
        }
    }

    /// <summary>
    /// Worked example: with 5 slots and a heart count of 3, shown is 3, so slots 0–2 become full,
    /// slot 2 animates, and slots 3–4 stay empty. A count of 7 clamps to 5 and slot 4 animates. A
    /// count of 0 fills nothing and plays no animation. The last filled sprite must carry an
    /// Animation component.
    /// </summary>
    private void UpdateDefaultLifeSprites()
    {
        for (int i = 0; i < defaultLifeSprites.Length; i++)
        {
            defaultLifeSprites[i].spriteName = LIFE_EMPTY_SPRITE_NAME;
        }

        // Extra hearts above the slots stay in the profile; the sprites show at most a full row.
        int shown = Mathf.Min(ProfileDataSystem.Instance.GetHeartCount(true), defaultLifeSprites.Length);
        for (int i = 0; i < shown; i++)
        {
            defaultLifeSprites[i].spriteName = LIFE_FULL_SPRITE_NAME;

            if (i == shown - 1)
            {
                defaultLifeSprites[i].GetComponent<Animation>().Play();
            }
        }
    }

    /// <summary>
    /// Works like the default row, over the premium sprites. With 8 slots and 6 hearts, slots 0–5
    /// are full and slot 5 animates.
    /// </summary>
    private void UpdatePremiumLifeSprites()
    {
        for (int i = 0; i < premiumLifeSprites.Length; i++) 
        {
            premiumLifeSprites[i].spriteName = LIFE_EMPTY_SPRITE_NAME;
        }

        int shown = Mathf.Min(ProfileDataSystem.Instance.GetHeartCount(true), premiumLifeSprites.Length);
        for (int i = 0; i < shown; i++)
        {
            premiumLifeSprites[i].spriteName = LIFE_FULL_SPRITE_NAME;

            if (i == shown - 1)
            {
                premiumLifeSprites[i].GetComponent<Animation>().Play();
            }
        }
    }

    #region Event Handling

    /// <summary>
    /// The test is equality with 5, so any other max slot value, such as 4, 6 or 8, takes the
    /// MAX_OF_8 row. The count is also logged as a warning on every call.
    /// </summary>
    public void OnHeartsChanged()
    {
        Debug.LogWarning("Heart count: " + ProfileDataSystem.Instance.GetHeartCount(true));

        if (ProfileDataSystem.Instance.GetMaxHeartSlot() == 5)
        {
            SetLifeCountMode(LifeCountMode.DEFAULT);
        }
        else
        {
            SetLifeCountMode(LifeCountMode.MAX_OF_8);
        }
    }

    #endregion

}
