/*
 * Plays a reward popup. One of the Setup overloads records a reward type and count and sets the
 * title. Update then waits for the enter animation to finish and spawns the matching particle
 * prefab once per showing. The particle's ParticleAttractor receives the count and OnEndedFunction
 * as its finish callback, and that callback grants non-gold rewards, posts update events and hides
 * the view. Gold is credited inside Setup itself, so the gold path only announces the change.
 * OnHideEvent then runs any exit action the caller set.
 */
using UnityEngine;
using System;

public class GiveRewardScreen : View
{
    #region inspector variables

    [SerializeField]
    Animation animation;

    [SerializeField]
    LocalizedLabel rewardLabel;

    [SerializeField]
    GameObject goldParticlePrefab;

    [SerializeField]
    GameObject heartParticlePrefab;

    [SerializeField]
    GameObject torchParticlePrefab;

    [SerializeField]
    GameObject inGameAxeParticlePrefab;

    [SerializeField]
    GameObject inGameWhirlwindParticlePrefab;

    [SerializeField]
    GameObject inGameLimestoneParticlePrefab;

    [SerializeField]
    GameObject inGameMagicdustParticlePrefab;

    [SerializeField]
    GameObject preWhirlwindParticlePrefab;

    [SerializeField]
    GameObject preLimestoneParticlePrefab;

    [SerializeField]
    GameObject preMagicdustParticlePrefab;

    [SerializeField]
    Transform targetSpawnPoint;
    #endregion

    /// <summary>
    /// Minus one matches no case in GetParticlePrefab or OnEndedFunction, and GetRewardTitle falls
    /// through to its default title for it.
    /// </summary>
    int rewardType = -1; // classified as non available type
    int particleCount;
    System.Action exitAction;

    bool isDoneSetup;
    bool isParticleCreated;
    /// <summary>
    /// Written only by the Setup(int, int) overload; the gold setups leave it untouched because
    /// gold needs no grant at the end.
    /// </summary>
    int rewardValue;

    GameObject particleToUsed;

    /// <summary>
    /// Clip name passed to LegacyAnimationUtil.IsAnimationEnd; Update watches this clip for every
    /// reward type, not just gold.
    /// </summary>
    string enterAnimString = "GiveGoldEnter";

    /// <summary>
    /// The action is kept after it runs, so it fires on every later hide until it is replaced.
    /// </summary>
    public void SetExitAction(System.Action action)
    {
        this.exitAction = action;
    }

    void Start()
    {
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();
        // Reset on each showing so that Update spawns the particle again for this showing.
        isParticleCreated = false;
        // Moves this view and all of its children onto the UI layer each time it is shown.
        WorldMapSetupHandler.SetLayerRecursively(gameObject, LayerMask.NameToLayer("UI"));

    }
    public override void OnHideEvent()
    {
        base.OnHideEvent();

        if(exitAction != null) {
            exitAction();
        }
    }

    void Update()
    {
        // Animator generate event only available from unity pro.
        // Use this alternative on basic version.
        if (!isParticleCreated)
        {
            // Polled every frame; once it reports the end, the flag below stops further checks
            // until the next OnShowEvent.
            if (LegacyAnimationUtil.IsAnimationEnd(animation, enterAnimString, 2.14f))
            {
                CreateParticle();
                // Set even when CreateParticle returns early for a missing Setup, so a late Setup
                // spawns no particle in this showing.
                isParticleCreated = true;
            }
        }
    }

    public void Setup(string rewardId)
    {
        // RedeemReward's return value becomes the particle count, and the reward is always
        // displayed as gold.
        particleCount = ProfileDataSystem.Instance.RedeemReward(rewardId);
        rewardType = (int)GiveRewardType.GOLD;

        rewardLabel.FormatText(GetRewardTitle());
        isDoneSetup = true;
    }

    public void Setup(int goldAmount, GoldReason reason)
    {
        // AddGold credits the gold here, before any animation plays, and its return value drives
        // the particle count.
        particleCount = ProfileDataSystem.Instance.AddGold(goldAmount, reason);
        rewardType = (int)GiveRewardType.GOLD;

        rewardLabel.FormatText(GetRewardTitle());
        isDoneSetup = true;
    }

    /// <summary>
    /// Generic path: the count sets both the number of particles and the amount granted later in
    /// OnEndedFunction. For example, (3, HEART) spawns the heart prefab with a count of 3 and adds
    /// three hearts when it finishes.
    /// </summary>
    public void Setup(int rewardCount, int rewardType)
    {
        this.particleCount = rewardCount;
        this.rewardType = rewardType;
        this.rewardValue = rewardCount;

        rewardLabel.FormatText(GetRewardTitle());
        isDoneSetup = true;
    }

    private void CreateParticle()
    {
        if (!isDoneSetup)
        {
            Debug.LogError("Can't create particle. Setup method should be called first!");
            return;
        }

        // Spawns at targetSpawnPoint but keeps the prefab's own rotation.
        GameObject currentParticle = Instantiate(GetParticlePrefab(),
            targetSpawnPoint.position,
            GetParticlePrefab().transform.rotation) as GameObject;

        ParticleAttractor attractor = currentParticle.GetComponent<ParticleAttractor>();

        // Without a ParticleAttractor on the prefab, OnEndedFunction is never called, so nothing
        // is granted and the view does not hide itself.
        if (attractor != null)
        {
            attractor.Setup(particleCount, OnEndedFunction);
        }
    }

    private GameObject GetParticlePrefab()
    {
        GameObject particle = null;

        // There is no default case, so an unknown type returns null.
        switch (rewardType)
        {
            case (int)GiveRewardType.HEART:
                particle = heartParticlePrefab;
                break;
            case (int)GiveRewardType.TORCH:
                particle = torchParticlePrefab;
                break;
            case (int)GiveRewardType.IN_GAME_AXE:
                particle = inGameAxeParticlePrefab;
                break;
            case (int)GiveRewardType.IN_GAME_WHIRLWIND:
                particle = inGameWhirlwindParticlePrefab;
                break;
            case (int)GiveRewardType.IN_GAME_LIMESTONE:
                particle = inGameLimestoneParticlePrefab;
                break;
            case (int)GiveRewardType.IN_GAME_MAGICDUST:
                particle = inGameMagicdustParticlePrefab;
                break;
            case (int)GiveRewardType.PRE_WHIRLWIND:
                particle = preWhirlwindParticlePrefab;
                break;
            case (int)GiveRewardType.PRE_LIMESTONE:
                particle = preLimestoneParticlePrefab;
                break;
            case (int)GiveRewardType.PRE_MAGICDUST:
                particle = preMagicdustParticlePrefab;
                break;
            case (int)GiveRewardType.GOLD:
                particle = goldParticlePrefab;
                break;
        }

        return particle;
    }

    private string GetRewardTitle()
    {
        string title = string.Empty;

        // Hearts, torches and gold get their own titles; every other type, including -1, shows the
        // booster title.
        switch (rewardType)
        {
            case (int)GiveRewardType.HEART:
                title = "Heart Reward";
                break;
            case (int)GiveRewardType.TORCH:
                title = "Torch Reward";
                break;
            case (int)GiveRewardType.GOLD:
                title = "Gold Reward";
                break;
            default:
                title = "Booster Reward";
                break;
        }

        return title;
    }

    private void OnEndedFunction()
    {
        // Runs when the attractor finishes, so the grant happens only after the animation.
        switch (rewardType)
        {
            case (int)GiveRewardType.HEART:
                RewardHeart(rewardValue);
                break;
            case (int)GiveRewardType.TORCH:
                RewardTorch(rewardValue);
                break;
            case (int)GiveRewardType.IN_GAME_AXE:
                RewardInGameBooster("InGameBoosterDestroyObstacle", rewardValue);
                break;
            case (int)GiveRewardType.IN_GAME_WHIRLWIND:
                RewardInGameBooster("InGameBoosterWhirlwind", rewardValue);
                break;
            case (int)GiveRewardType.IN_GAME_LIMESTONE:
                RewardInGameBooster("InGameBoosterLimestone", rewardValue);
                break;
            case (int)GiveRewardType.IN_GAME_MAGICDUST:
                RewardInGameBooster("InGameBoosterMagicdust", rewardValue);
                break;
            case (int)GiveRewardType.PRE_WHIRLWIND:
                RewardInGameBooster("PreLevelBoosterWhirlwind", rewardValue);
                break;
            case (int)GiveRewardType.PRE_LIMESTONE:
                RewardInGameBooster("PreLevelBoosterLimestone", rewardValue);
                break;
            case (int)GiveRewardType.PRE_MAGICDUST:
                RewardInGameBooster("PreLevelBoosterMagicDust", rewardValue);
                break;
            // Gold was already added in Setup, so this only tells listeners that the balance
            // changed.
            case (int)GiveRewardType.GOLD:
                EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_GOLD_UPDATED);
                break;
        }

        Debug.Log("DNCCheck: Reward Redeemed!");
        // Hiding triggers OnHideEvent, which runs the exit action.
        Hide();
    }

    private void RewardHeart(int value)
    {
        // Adds one heart per call, value times; a value of zero or less adds nothing.
        for (int i = 0; i < value; i ++)
        {
            ProfileDataSystem.Instance.AddHeart(1);
        }
    }

    private void RewardTorch(int value)
    {
        ItemStorage.Instance.AddIntValue(ItemStorage.ItemInventoryType.Torch, value);
        EventBroadcaster.Instance.PostEvent(EventNames.ON_PLAYER_TORCH_UPDATED);
    }

    private void RewardInGameBooster(string boosterName, int value)
    {
        // Makes one PurchasedBooster call per unit, so a value of 3 registers the booster three
        // times.
        for (int i = 0; i < value; i ++)
        {
            PlayerInventory.PurchasedBooster(boosterName);
        }
    }
}
