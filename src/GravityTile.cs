/*
 * A cube tile that builds its look from a TileData template, swapping the static sprite for a
 * cloned animation child, and manages its own removal. Initialize reschedules itself until
 * TileDataHandler is ready, then uses Type1 data if none was assigned. Removal tells the parent
 * object through SendMessage, marks the tile Destroyed, hides the sprite and destroys the
 * GameObject after a short coroutine delay or at once. An attached object postpones non-forced
 * removal, and detaching adds one more skipped call. Hit and level-end effects hand the animation
 * object to GravityEffectsHandler and then drop the reference, so later animation calls do
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GravityTile : GravityTouchElement
{
    /// <summary>
    /// Message name the parent object receives, with this tile as argument, when DestroyTile
    /// removes it.
    /// </summary>
    const string REMOVE_TILE = "RemoveTile";

    [SerializeField]
    private string dataName = "tiledata_fire";

    private TileData data;

    /// <summary>
    /// Per-tile clone of the template's animation; set to null once released to the effects
    /// handler, after which the animation methods on this tile do nothing.
    /// </summary>
    private GravityTileAnimation cubeAnimation;

    public Vector3 animationOffset = Vector3.zero;
    float actualConnectingRadius;

    /// <summary>
    /// While set, a non-forced DestroyTile returns without destroying, and DestroyTileObject
    /// destroys this object together with the tile.
    /// </summary>
    private GameObject objectAttachedTo;
    /// <summary>
    /// Set to 1 when an attached object is removed without forceDestroy; the next non-forced
    /// DestroyTile spends it and returns, and the hit effect methods skip while it is above zero.
    /// </summary>
    private int delayDestroy;

    private string foregroundLayer = "Foreground";
    private string defaultLayer = "Default";

    /// <summary>
    /// GetAllSpriteRenderer removes from and returns its argument, so after the Data setter both
    /// fields refer to one list without the renderers named outline or sprite.
    /// </summary>
    private List<SpriteRenderer> allSpriteRenderer;
    private List<SpriteRenderer> initialSpriteRenderer;

    private TileFaceSick facesick;

    /// <summary>
    /// Both are written by TileBelongsToObjectives; objectiveCounterFinished keeps the goal effect
    /// from starting once the objective's count for this type is used up.
    /// </summary>
    bool belongsToObjective;
    bool objectiveCounterFinished;

    /// <summary>
    /// Skips the attachment and delay checks in DestroyTile, destroys without the 0.25 second
    /// delay, and makes ReleaseCubeAnimation return early.
    /// </summary>
    bool forceDestroy;

    public string DataName
    {
        get { return dataName; }
        set { dataName = value; }
    }

    public bool ForceDestroy
    {
        set { forceDestroy = value; }
    }

    public TileData Data
    {
        get { return data; }
        set
        {
            TileData d = value;

            // A null template only clears the field; the sprite, outline and animation stay as
            // they were.
            if (d == null)
            {
                data = null;
                return;
            }

            data = d;
            if (data != null)
            {
                GravityTileType = data.Type;
                ConnectRadius = data.ConnectRadius;
                dataName = data.gameObject.name;

                if (spriteRenderer != null)
                {
                    spriteRenderer.sprite = data.TileSpriteRenderer.sprite;
                    spriteRenderer.transform.localPosition = data.transform.localPosition;
                }

                Transform outlineTrans = transform.FindChild("outline");

                if (SpriteOutline == null && outlineTrans != null)
                {
                    SpriteOutline = outlineTrans.gameObject.GetComponent<SpriteRenderer>();
                }

                Transform dataOutlineTrans = data.transform.FindChild("outline");

                if (outlineTrans != null && dataOutlineTrans != null && SpriteOutline != null)
                {
                    SpriteRenderer dataOutlineRenderer = dataOutlineTrans.gameObject.GetComponent<SpriteRenderer>();
                    SpriteOutline.sprite = dataOutlineRenderer.sprite;

                    // The outline offset is added to the sprite offset, e.g. sprite at (0, 0.1)
                    // and template outline at (0, 0.05) put the outline at (0, 0.15).
                    SpriteOutline.transform.localPosition =
                        dataOutlineRenderer.transform.localPosition +
                        spriteRenderer.transform.localPosition;

                    SetOriginalScale(dataOutlineRenderer.transform.localScale);
                }

                HideOutline();

                if (data.tileAnimation != null)
                {
                    // Removing the previous clone first keeps a reassignment of Data from leaving
                    // two animation children.
                    if (cubeAnimation != null)
                    {
                        Destroy(cubeAnimation.gameObject);
                        cubeAnimation = null;
                    }

                    GameObject anim = Instantiate(data.tileAnimation.gameObject) as GameObject;
                    anim.transform.parent = transform;

                    // The offset, with z forced to -1, is written back to the template's own main
                    // animation object, not to the clone.
                    animationOffset = data.mainAnimationObject.gameObject.transform.localPosition;
                    animationOffset.z = -1;
                    data.mainAnimationObject.gameObject.transform.localPosition = animationOffset;

                    anim.transform.localPosition = data.gameObject.transform.localPosition;

                    cubeAnimation = anim.GetComponent<GravityTileAnimation>();
                    anim.name = "cubeAnimation";
                    anim.SetActive(true);

                    if (spriteRenderer != null)
                    {
                        // The static sprite stays hidden while the animation clone shows the tile;
                        // ProcessOnDragOut and DarkenTile switch between the two.
                        spriteRenderer.gameObject.SetActive(false);
                    }

                    // The clone must contain an animation/main/body01 path; if a level is missing,
                    // the next FindChild call is made on null and throws.
                    Transform animTrans = anim.transform.FindChild("animation");

                    Transform mainTrans = animTrans.FindChild("main");
                    Transform body01Trans = mainTrans.FindChild("body01");
                    facesick = body01Trans.gameObject.GetComponentInChildren<TileFaceSick>();
                    if (facesick != null)
                    {
                        facesick.HideFaceSick();
                    }

                }

                // Collected after the clone is parented, so the list includes the animation's
                // renderers.
                allSpriteRenderer = new List<SpriteRenderer>(gameObject.GetComponentsInChildren<SpriteRenderer>().ToArray());
                initialSpriteRenderer = GetAllSpriteRenderer(allSpriteRenderer);
            }
        }
    }
    
    void Initialize()
    {

        // Invoke with zero delay runs Initialize again on a later frame, repeating until the
        // handler is ready.
        if (!TileDataHandler.Instance.IsInitalized())
        {
            Invoke("Initialize", 0);
            return;
        }

        InitializeGravityElement();

        ElementType = GravityElementType.CUBE;
        // The fallback is written to the field, bypassing the setter, so no sprite, outline or
        // animation is built from it.
        if (data == null)
        {
            data = TileDataHandler.Instance.GetData(TileType.Type1);
        }
    }

    void Start()
    {
        Invoke("Initialize", 0);
    }

    void OnEnable()
    {

    }

    void Update()
    {
    }

    /// <summary>
    /// Tile is destroyed from bomb
    /// </summary>
    public void HitByBomb()
    {
        // Only the score identifier changes; destruction itself still goes through DestroyTile.
        scoreID = "bombedCubeScore";
    }

    public void DestroyTile()
    {
        // Example: after a non-forced detach sets delayDestroy to 1, the first call lowers it to 0
        // and returns, and the second call destroys the tile.
        if (forceDestroy)
        {
            if (objectAttachedTo != null)
            {
                SetAttachedTo(null);
            }
        }
        else
        {
            if (objectAttachedTo != null)
                return;
            else if (delayDestroy > 0)
            {
                delayDestroy--;
                return;
            }
        }

        if (Destroyed)
            return;

        AllowTouch = false;

        // The parent is told before Destroyed is set; with Unity's default SendMessage options, a
        // parent without a RemoveTile receiver reports an error.
        gameObject.transform.parent.gameObject.SendMessage(REMOVE_TILE, this);
        Destroyed = true;
        spriteRenderer.gameObject.SetActive(false);
        if (facesick != null)
            facesick.HideFaceSick();

        GamePlayMetrics.Instance.LogTileDestroyed();

        // Coroutines cannot start on an inactive object, so inactive or forced tiles are destroyed
        // at once.
        if (gameObject.activeSelf && !forceDestroy)
        {
            StartCoroutine(DelayedDestroyTileObject(0.25f));
        }
        else
        {
            DestroyTileObject();
        }
    }

    public void DestroyedByBoss()
    {
        if (Destroyed)
            return;

        // Unlike DestroyTile, this skips the attachment checks and metrics logging and uses a
        // shorter 0.1 second delay.
        gameObject.transform.parent.gameObject.SendMessage("RemoveFromLists", this);
        Destroyed = true;
        spriteRenderer.gameObject.SetActive(false);

        StartCoroutine(DelayedDestroyTileObject(0.1f));
    }

    public void InfectedByBoss()
    {
        if (Destroyed)
            return;

        GamePlayManager.Instance.GetBlockerHandler().AddBossInfectionOnTile(this);

    }
    IEnumerator DelayedDestroyTileObject(float delay)
    {
        yield return new WaitForSeconds(delay);
        DestroyTileObject();
    }

    void DestroyTileObject()
    {
        gameObject.SetActive(false);
        data = null;
        spriteRenderer = null;

        if (objectAttachedTo != null)
        {
            if (facesick != null)
                facesick.HideFaceSick();

            DestroyImmediate(objectAttachedTo);
        }

        DestroyImmediate(gameObject);
    }


    /// <summary>
    /// isOver is not used; the parent always receives TileClicked with this tile.
    /// </summary>
    public void  OnElementClick(bool isOver)
    {
        transform.parent.gameObject.SendMessage("TileClicked", this);
    }

    public void SetAttachedTo(GameObject obj)
    {
        // Only a change from attached to detached sets the delay and shows the animation again;
        // attaching or replacing an object does not.
        if (objectAttachedTo != null && obj == null)
        {
            if (!forceDestroy)
                delayDestroy = 1;

            if (cubeAnimation != null)
                cubeAnimation.gameObject.SetActive(true);
        }

        objectAttachedTo = obj;

        if (facesick != null)
        {
            // Called with null too, so the face also reflects a removed attachment.
            facesick.SetFaceForBlocker(objectAttachedTo);
        }
    }

    public bool IsAttachedToObstacle()
    {
        // Only a GravityBlocker counts; any other attached object returns false here, though it
        // still holds off DestroyTile.
        if (objectAttachedTo != null)
        {
            GravityBlocker gravityBlocker = objectAttachedTo.GetComponent<GravityBlocker>();
            return (gravityBlocker != null);
        }

        return false;
    }

    public bool HasNoDelayDestroy()
    {
        return delayDestroy == 0;
    }

    public GameObject GetAttachedObject()
    {
        return objectAttachedTo;
    }

    public void ProcessOnDragOut()
    {
        if (Destroyed)
            return;

        // Only the tile the tile handler reports as touched swaps from sprite back to animation.
        if (!GamePlayManager.Instance.GetTileHandler().IsTouched(this))
            return;

        SetSpriteVisibility(false);
        SetAnimationActive(true);
    }

    public void PlayFalling()
    {
        if (cubeAnimation != null)
        {
            cubeAnimation.PlayFallingAnimations();
        }
    }

    public void PlayHinting()
    {
        if (cubeAnimation != null)
        {
            cubeAnimation.PlayHintAnimations();
        }
    }

    public override void StoppedMoving()
    {
        if (cubeAnimation != null)
        {
            if (cubeAnimation.allowLogging)
                Debug.Log("StoppedMoving");

            cubeAnimation.playingFallingAnimation = false;
            cubeAnimation.StopToIdle();

        }
    }

    public GravityTileAnimation GetAnimation()
    {
        return cubeAnimation;
    }

    public void StopAnimations()
    {
        if (cubeAnimation != null)
        {
            cubeAnimation.Stop();
        }
    }

    public void SetAnimationActive(bool active)
    {
        if (cubeAnimation != null)
        {
            cubeAnimation.gameObject.SetActive(active);
        }
    }

    public override void SetZLayer(float layer)
    {
        base.SetZLayer(layer);

        if (cubeAnimation != null)
        {
            Vector3 pos = cubeAnimation.transform.localPosition;
            pos.z = layer;
            cubeAnimation.transform.localPosition = pos;
        }
    }

    public void SetSortingLayer(string layer)
    {
        if (spriteRenderer.gameObject == null)
            return;

        spriteRenderer.sortingLayerName = layer;
    }

    public void LiftTileLayer()
    {
        // Uses the filtered list from the Data setter, so renderers named outline or sprite keep
        // their sorting layer.
        List<SpriteRenderer> rendererList = allSpriteRenderer;
        foreach (SpriteRenderer renderer in rendererList)
        {
            if (renderer != null)
            {
                renderer.sortingLayerName = foregroundLayer;
            }
        }
    }
    public void UnLiftTileLayer()
    {
        List<SpriteRenderer> rendererList = GetAllSpriteRenderer(allSpriteRenderer);
        foreach (SpriteRenderer renderer in rendererList)
        {
            if (renderer != null)
            {
                renderer.sortingLayerName = defaultLayer;
            }
        }
    }
    public void ResetSpriteColors()
    {
        List<SpriteRenderer> rendererList = GetAllSpriteRenderer(allSpriteRenderer);
        foreach (SpriteRenderer renderer in rendererList)
        {
            if (renderer != null)
            {
                renderer.color = Color.white;
            }
        }
    }
    private List<SpriteRenderer> GetAllSpriteRenderer(List<SpriteRenderer> rendererList)
    {
        // Walking backward lets RemoveAt drop entries without skipping the one after each removal.
        for (int i = rendererList.Count - 1; i >= 0; i--)
        {
            SpriteRenderer renderer = rendererList[i];
            if (renderer != null)
            {
                if (renderer.gameObject.name == "outline" || renderer.gameObject.name == "sprite")
                {
                    rendererList.RemoveAt(i);
                }
            }
        }
        return rendererList;
    }

    #region PUBLIC_EFFECT_METHODS

    public void StartTileHitEffects(bool withBomb = false, float bombX = 0, float bombY = 0, float delay = 0)
    {
        if (!forceDestroy)
        {
            if (IsAttachedToObstacle())
                return;

            if (delayDestroy > 0)
                return;
        }

        // A forced tile reaches this call but gets no effect, since ReleaseCubeAnimation returns
        // when forceDestroy is set.
        ReleaseCubeAnimation(delay, 0, withBomb, bombX, bombY);
    }

    public void ReleaseCubeAnimation(float delay = 0, float xOffset = 0, bool withBomb = false, float bombX = 0, float bombY = 0)
    {
        if (IsAttachedToObstacle())
            return;

        if (delayDestroy > 0)
            return;

        if (forceDestroy)
            return;

        if (cubeAnimation != null)
        {
            Vector3 targetPos = new Vector3(bombX, bombY, 0);
            bool animStarted = false;

            bool cubeRelease = true; // should cube be released to the effect layer

            // TileBelongsToObjectives runs first and refreshes objectiveCounterFinished, which the
            // same condition then reads; GoalCubeFX runs last, only when the earlier checks pass.
            if (TileBelongsToObjectives() &&
                !GamePlayManager.Instance.StateMachine.InStopGameState() &&
                objectiveCounterFinished == false && // added this to force only once per tile when relseasing the effect
                GravityEffectsHandler.Instance.GoalCubeFX(cubeAnimation.gameObject, withBomb, targetPos, delay, xOffset))
            {
                GravityTileHandler.cubeCollect = true;
               
                cubeAnimation.gameObject.SetActive(true);
                cubeAnimation.PlayFlyingAnimations();
                animStarted = true;
                // Clearing this keeps the bomb-targeted effect below from also taking the
                // animation.
                cubeRelease = false;

            }

            // do not animate cube if already targeted
            if (cubeRelease && withBomb &&
                GravityEffectsHandler.Instance.CubeTargetedFX(cubeAnimation.gameObject, delay, withBomb, bombX, bombY))
            {
                cubeAnimation.gameObject.SetActive(true);
                cubeAnimation.PlayFlyingAnimations();
                animStarted = true;
            }


            // When no effect accepted the animation, it is hidden instead.
            if (!animStarted)
            {
                cubeAnimation.Hide();
            }

            GravityBlinker blinker = cubeAnimation.gameObject.GetComponentInChildren<GravityBlinker>();
            if (blinker != null)
            {
                blinker.DisableBlink();
            }

            // From here the animation belongs to the effects handler or stays hidden; this tile no
            // longer drives it.
            cubeAnimation = null;

            QuickScale scale = GetComponent<QuickScale>();
            if (scale != null)
            {
                scale.scaleDuration = 0.15f;
                scale.targetScale = 1.3f;
                scale.StartScaling();
            }
        }
    }

    public bool TileBelongsToObjectives()
    {
        GravityObjective objective = GameRules.Instance.GetObjectives().GetObjective(ObjectiveType.COLLECT_CUBES);
        if (objective != null)
        {
            Dictionary<TileType, TileCounter> counters = objective.GetTileCounters();
            TileType tileType = this.Data.Type;
            if (counters.ContainsKey(tileType))
            {
                belongsToObjective = true;
                // For example, 0 cubes of this type left makes the flag true, so the goal effect
                // is not started again for this tile.
                objectiveCounterFinished = GameRules.Instance.GetObjectives().GetObjectiveCollectCubeTypeCountLeft(this.data.Type) <= 0;

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ends the tile at once, without DestroyTile's checks or the parent's RemoveTile message,
    /// after offering the animation to the targeted effect.
    /// </summary>
    public void StartLevelEndEffects()
    {
        if (Destroyed)
            return;

        if (cubeAnimation == null)
            return;

        GravityBlinker blinker = cubeAnimation.gameObject.GetComponentInChildren<GravityBlinker>();
        if (blinker != null)
        {
            blinker.DisableBlink();
        }

        if (GravityEffectsHandler.Instance.CubeTargetedFX(cubeAnimation.gameObject, 0, false, 0, 0))
        {
            cubeAnimation.gameObject.SetActive(true);
            cubeAnimation.PlayFlyingAnimations();
        }

        cubeAnimation = null;

        AllowTouch = false;
        Destroyed = true;
        spriteRenderer.gameObject.SetActive(false);

        DestroyTileObject();
    }

    public void DarkenTile()
    {
        StopAnimations();
        SetSortingLayer("Background");
        SetAnimationActive(false);
        SetSpriteVisibility(true);
        MudifySprite();
    }
    public void LightenTile()
    {
        if (IsAttachedToObstacle())
        {
            SpriteRenderer spriteRenderer = objectAttachedTo.GetComponentInChildren<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                // A high sorting order keeps the attached blocker's renderer drawn above others in
                // its layer.
                spriteRenderer.sortingOrder = 1000;
            }
        }

        LiftTileLayer();
        SetSortingLayer("Foreground");
    }

    public void ResetTileShade()
    {
        UnLiftTileLayer();
        SetAnimationActive(true);
        UnMudifySprite();
        Sprite.gameObject.SetActive(false);
        SetSortingLayer("Default");
    }

    public void ShowFaceSick(float showTime)
    {
        if (facesick != null)
        {
            facesick.ShowFace(showTime);
        }
    }

    public bool IsTileConfined()
    {
        return false;
    }
    #endregion
}
