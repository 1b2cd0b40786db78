/*
 * Controls a shop or booster button. SetupView shows the purchased or the unpurchased button by a
 * bought flag and writes the price. SetupIngameBooster and SetupPrelevelBooster force the
 * unpurchased button on and fill the labels and lock state for in-game and pre-level boosters. The
 * enable and disable methods switch the unpurchased button's collider and the InfoButton child
 * together.
 */
using UnityEngine;

public class ShopViewContainer : MonoBehaviour {

    #region public variables
    #endregion

    #region private variables
    [SerializeField]
    private GameObject unpurchasedButton;
    [SerializeField]
    private GameObject purchasedButton;

    [SerializeField]
    private UISprite goldIcon;
    [SerializeField]
    private UISprite lockIcon;
    [SerializeField]
    private UILabel priceLabel;
    [SerializeField]
    private UILabel priceDescLabel;
    #endregion

    #region public methods
    /// <summary>
    /// The price is written only when the item is not bought. Otherwise priceLabel keeps whatever
    /// text it had.
    /// </summary>
    public void SetupView(int price, bool isPermaBoosterBought)
    {
        SwitchView(isPermaBoosterBought);
        if (!isPermaBoosterBought)
        {
            priceLabel.text = price.ToString();
        }
    }

    /// <summary>
    /// The collider is touched only when the unpurchased button is assigned and active itself, and
    /// that button is expected to carry a Collider.
    /// </summary>
    public void DisableButtonsForTutorial()
    {
        if (unpurchasedButton != null && unpurchasedButton.activeSelf)
        {
            Collider boxCollider = unpurchasedButton.GetComponent<Collider>();
            boxCollider.enabled = false;
        }

        SetInfoButtonEnabled(false);
    }
    public void EnableButtons()
    {
        if (unpurchasedButton != null && unpurchasedButton.activeSelf)
        {
            Collider boxCollider = unpurchasedButton.GetComponent<Collider>();
            boxCollider.enabled = true;
        }
        SetInfoButtonEnabled(true);
    }

    public void SetInfoButtonEnabled(bool enabled)
    {
        // Looks up a child named "InfoButton". If the child or its UIButton is missing, the call
        // does nothing.
        Transform infoButtonTransform = this.transform.FindChild("InfoButton");
        if(infoButtonTransform != null)
        {
            UIButton infoButton = infoButtonTransform.gameObject.GetComponent<UIButton>();
            if(infoButton != null)
            {
                infoButton.isEnabled = enabled;
            }
        }
    }

    #endregion

    #region private methods
    /// <summary>
    /// The null checks here let either button be left unassigned. EnableButtons then turns back on
    /// whatever a tutorial disabled.
    /// </summary>
    private void SwitchView(bool isPermaBoosterBought)
    {
        if(unpurchasedButton != null)
            unpurchasedButton.SetActive(!isPermaBoosterBought);
        if(purchasedButton != null)
            purchasedButton.SetActive(isPermaBoosterBought);

        EnableButtons();
    }

    public void SetupIngameBooster(int price, string boosterKey, int levelUnlock)
    {
        unpurchasedButton.SetActive(true);
        purchasedButton.SetActive(false);
        // Buttons a booster tutorial disabled on an earlier show are enabled again.
        EnableButtons();

        // A booster counts as unlocked when levelUnlock is at or below the last unlocked level.
        // For example, with last unlocked 12 and levelUnlock 15, it is locked: the gold icon
        // hides, the lock icon shows, and the button's TweenScale stops. When unlocked, the icons
        // keep their current state.
        int lastUnlockedLevel = LevelProgressionManager.Instance.GetLastUnlockedLevel();
        bool levelUnlocked = (levelUnlock <= lastUnlockedLevel);

        int boosterAmount = PlayerInventory.GetCurrentBoosterAmount(boosterKey);

        priceLabel.text = price.ToString();

        if(!levelUnlocked)
        {
            if(goldIcon != null) goldIcon.gameObject.SetActive(false);
            if (lockIcon != null) lockIcon.gameObject.SetActive(true);
            unpurchasedButton.GetComponent<TweenScale>().enabled = false;
        }
    }

    /// <summary>
    /// Both buttons are set directly, so both must be assigned here, unlike in SwitchView.
    /// </summary>
    public void SetupPrelevelBooster(int price, bool accessible, bool hasBooster)
    {
        unpurchasedButton.SetActive(true);
        purchasedButton.SetActive(false);

        Collider buttonCollider = unpurchasedButton.GetComponent<Collider>();
        if(buttonCollider != null)
        {
            // The collider is on only when accessible and not already owned. For example,
            // accessible with hasBooster true turns it off and shows BOOSTER_ACTIVATED.
            buttonCollider.enabled = accessible && !hasBooster;
        }

        // For pre-level boosters, the price goes in priceDescLabel instead: a price of 300 reads
        // "300 gold".
        priceLabel.text = string.Empty;

        if (accessible)
        {
            if (hasBooster)
            {
                priceDescLabel.text = Localization.Get("BOOSTER_ACTIVATED");
            }
            else
            {
                priceDescLabel.text = price.ToString() + " gold";
            }
        }
        else
        {
            priceDescLabel.text = Localization.Get("BOOSTER_LOCKED");
        }
    }
    #endregion

    #region other methods

    public GameObject GetButton()
    {
        return unpurchasedButton.gameObject;
    }
    # endregion

}
