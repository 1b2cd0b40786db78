/*
 * Represents a damageable obstacle that tracks hit points, swaps its sprites as damage lands, and
 * on destruction reports to its parent and releases any tile it holds. An attached tile is made
 * kinematic and moved by Update each frame to follow either the blocker itself or, for impurity
 * types, the hidden cube sprite minus the tile's animation offset. HitByBomb, HitByCombo and
 * HitByTile set hit flags under type and area rules. OnBlockerHit raises static flags on
 * GravityBlockerHandler by comparing the current sprite with the first entry of spriteList.
 * GetObstacleData and SetObstacleData copy state to and from a serializable record.
 */
using System;
using UnityEngine;
using GravityInGame;
using LandaRen;

public class GravityBlocker : GravityElement
{
    // our messages
    protected const string REMOVE_BLOCKER = "RemoveBlocker";
    /// <summary>
    /// Sent to this object's own components only when a boss is destroyed; the parent receives
    /// REMOVE_BLOCKER for every destroyed blocker.
    /// </summary>
    protected const string DESTROYED_BLOCKER = "BlockerDestroyed";

    // Blocker-specific
    [SerializeField]
    private BlockerType type;
    [SerializeField]
    private int hitPoints;
    [SerializeField]
    private int maxHitPoints;
    [SerializeField]
    private bool areaKeyBlocker;

    [SerializeField]
    private ParticleNames.ObsParticles damageParticleId;
    [SerializeField]
    private string gravityParticle;


    [TileDataName]
    public string tileName;

	[SerializeField]
	private string hudIcon;
	[SerializeField]
	private Sprite hudSprite;


    [SerializeField]
    private GravityTouchElement attachedObject;
    /// <summary>
    /// Subtracted from the follow target's position in Update; it is set from the tile's
    /// animationOffset only in the impurity branch of SetAttachedObject and otherwise stays zero.
    /// </summary>
    private Vector3 attachedObjectOffset;
    [SerializeField]
    private Sprite[] spriteList;
    [SerializeField]
    private Sprite[] spriteList2;
    /// <summary>
    /// Follow target for the attached tile: the cubesprite child for impurities, and the blocker's
    /// own transform otherwise.
    /// </summary>
    private Transform cubeXform;
    /// <summary>
    /// Returns a shallow array copy, so callers can't reorder the serialized list, but the Sprite
    /// objects themselves are shared.
    /// </summary>
    public Sprite[] GetSpriteList()
    {
        return (Sprite[])spriteList.Clone();
    }
    [SerializeField]
    private int areaId = 1;

    [SerializeField]
    private bool isBoss = false;
    [SerializeField]
    public GameObject darkenedObject;

    /// <summary>
    /// Stays -1 until SetObstacleData assigns a value; GetObstacleData writes Unity's GetInstanceID
    /// instead of this field.
    /// </summary>
    private int instanceId = -1;
    private int hitByBombCounter = 0;
    /// <summary>
    /// When false, DamageBlocker leaves hit points untouched and returns false, and SyncImage
    /// changes nothing.
    /// </summary>
    public bool destroyable=true;

    public int InstanceId
    {
        get { return instanceId; }
        set { instanceId = value; }
    }

    public BlockerType Type
    {
        get { return type; }
        set { type = value; }
    }

    public int HitPoints
    {
        get { return hitPoints; }
    }

    public bool IsBoss
    {
        get { return isBoss; }
    }

    public bool IsKinematic
    {
        // True if either the element's own flag or the rigidbody is kinematic.
        get { return Kinematic || Body.isKinematic; }
    }

    public bool IsImpurity
    {
        get
        {
            return type == BlockerType.IMPURITY || type == BlockerType.IMPURITY_HELMET || type == BlockerType.IMPURITY_WEB || type == BlockerType.IMPURITY_SICKNESS || type == BlockerType.IMPURITY_CONTAGIOUS || type == BlockerType.IMPURITY_CAGE;
        }
    }

    public string HudIcon
    {
        get
        {
            // An empty name falls back to the default icon.
            if (hudIcon.Length > 0)
                return hudIcon;
            
            return "barrel";
        }
    }

	public Sprite HudSprite
	{
		get
		{
			return hudSprite;
		}
	}


    public string GravityParticleName
    {
        get
        {
            return gravityParticle;
        }
    }
    public int AreaId
    {
        get { return areaId; }
        set { areaId = value; }
    }

    public bool AreaKeyBlocker
    {
        get { return areaKeyBlocker; }
        set { areaKeyBlocker = value; }
    }

    /// <summary>
    /// Maps hit points to a sprite. With 3 sprites, 2 hit points picks index 1 and 5 hit points
    /// clamps to index 2; at 0 or below, the renderer's object is hidden instead. Child
    /// BlockerSprite components and the spriteback child are updated as well.
    /// </summary>
    public void SyncImage()
    {
        // prevent destroyed sprite
        if (destroyable == false)
            return;

        // DestroyBlocker clears spriteRenderer, so later calls stop here.
        if (spriteRenderer == null)
            return;

        if (IsBoss)
            return;

        // Boss manages its own state

        if (HitPoints < 1)
        {
            // The renderer's object is deactivated rather than given a new sprite, so a later sync
            // with positive hit points leaves it hidden.
            spriteRenderer.gameObject.SetActive(false);
        }
        else
        {   
			int index = HitPoints - 1;
            index = Mathf.Clamp(index, 0, spriteList.Length - 1);

            spriteRenderer.sprite = spriteList[index];
            if (spriteList2 != null && spriteList2.Length > index){
                Transform back = transform.FindChild("spriteback");
                if (back != null){
                    SpriteRenderer spriteRenBack = back.GetComponent<SpriteRenderer>();
                    if (spriteRenBack != null){
                        spriteRenBack.sprite = spriteList2[index];
                    }
                }
            }

            // Children receive the raw hit point count and apply their own range check.
            BlockerSprite[] blockerSprites = gameObject.GetComponentsInChildren<BlockerSprite>() as BlockerSprite[];
            if (blockerSprites != null && blockerSprites.Length > 0)
            {
                for (int i = 0; i < blockerSprites.Length; i++)
                {
                    blockerSprites[i].SetLifeSprite(HitPoints);
                }
            }
        }
    }

    

    /// <summary>
    /// Subtracts the damage, resyncs the sprites and returns true once hit points reach zero or
    /// below. For example, 2 hit points hit for 3 gives -1 and returns true. Destroying the blocker
    /// is left to the caller, and negative damage raises hit points.
    /// </summary>
    public bool DamageBlocker(int damageStrength)
    {
        if (destroyable == false)
            return false;

        hitPoints -= damageStrength;
        SyncImage();

        if (IsBoss || type == BlockerType.BANDIT)
        {
            // Zero or negative damage sends no BossDamaged message.
            if (damageStrength > 0)
            {
                // Reaches GravityBandit.BossDamaged on the same object; Unity's default
                // SendMessage options log an error if no component receives it.
                gameObject.SendMessage("BossDamaged");
            }
        }

        return (HitPoints < 1);
    }

    /// <summary>
    /// Recomputes isBoss from the presence of GravityBoss, overriding the serialized value.
    /// ElementType is fixed from type here, so changing Type later through the setter or
    /// SetObstacleData does not update it.
    /// </summary>
    void Awake()
    {
        InitializeGravityElement();

        GravityBoss boss = GetComponent<GravityBoss>() as GravityBoss;
        isBoss = boss != null;

        this.ElementType = GravityElementType.BLOCKER;
        if (IsImpurity)
        {
            this.ElementType = GravityElementType.IMPURITY;
        }
        else
        {
            this.ElementType = GravityElementType.BLOCKER;
        }

    }

    void Start()
    {
        SyncImage();


        // Registers this type's particle name with ParticleHandler so that OnBlockerHit can play
        // it later.
        ParticleHandler.Instance.AddBlockerParticle(type, GravityParticleName);
    }

    /// <summary>
    /// Does nothing when a tile is already attached, so repeated calls don't stack tiles. Otherwise
    /// it builds a tile from tileName's data at the blocker's position, attaches it, and links the
    /// tile back to this blocker with the same tutorial tag and hand index.
    /// </summary>
    public void SetupAttachedTile()
    {
        if (attachedObject != null)
            return;

        TileData tileData = TileDataHandler.Instance.GetData(tileName);
        GameObject tileObj = GamePlayManager.Instance.GetTileHandler().CreateTileAt(transform.position, tileData);

        SetAttachedObject(tileObj.GetComponent<GravityTouchElement>());

        GravityTile tile = tileObj.GetComponent<GravityTile>() as GravityTile;
        if (tile != null)
        {
            tile.SetAttachedTo(gameObject);

            tile.tutorialTag = tutorialTag;
            tile.tutorialHandIndex = tutorialHandIndex;
        }
    }

    /// <summary>
    /// Makes the attached element kinematic through both flags, so only Update moves it. Impurities
    /// keep the tile touchable as a trigger and follow the hidden cubesprite child; other blockers
    /// make the tile untouchable and follow the blocker itself. Passing null only clears the
    /// reference.
    /// </summary>
    public void SetAttachedObject(GravityTouchElement touchElement)
    {
        attachedObject = touchElement;
        if (attachedObject != null)
        {
            attachedObject.Kinematic = true;
            attachedObject.Body.isKinematic = true;

            // Pass our tutorial status to our attached object
            if (!attachedObject.isTutorialObject)
                attachedObject.isTutorialObject = this.isTutorialObject;

            if (IsImpurity)
            {
                // The impurity branch requires a SpriteGroup and a GravityTile on the tile and a
                // cubesprite child on the blocker.
                SpriteGroup group = touchElement.GetComponent<SpriteGroup>() as SpriteGroup;
                group.enabled = false;   // impurities is handled by blocker

                attachedObject.AllowTouch = true;
                attachedObject.collider2D.enabled = true;
                attachedObject.collider2D.isTrigger = true;

                GravityTile tile = attachedObject.GetComponent<GravityTile>();

                attachedObjectOffset = tile.animationOffset;

                cubeXform = transform.FindChild("cubesprite");
                // The cube sprite is hidden, but its transform still drives the tile's position in
                // Update.
                cubeXform.gameObject.SetActive(false);    
                
            }
            else
            {
                attachedObject.AllowTouch = false;
                attachedObject.collider2D.enabled = false;

                cubeXform = transform;
            }
        }
    }

    public GravityTouchElement GetAttachedObject()
    {
        return attachedObject;
    }



    //if set as parent, won't work with 2d physics links. manually make it follow attachedObject
    void Update()
    {
        // This follows cubeXform, which is the cube sprite for impurities and the blocker itself
        // otherwise.
        if (attachedObject != null && !Destroyed)
        {
            Vector2 xPos = cubeXform.position;

            Vector3 pos = attachedObject.transform.position;
            // Only x and y are taken from the target, so the tile keeps its own z. For example, a
            // cube at (2, 3) with offset (0.5, -1) places the tile at (1.5, 4).
            pos.x = xPos.x - attachedObjectOffset.x;
            pos.y = xPos.y - attachedObjectOffset.y;
            // Rotation is copied directly, so the tile turns with the cube or blocker.
            attachedObject.transform.rotation = cubeXform.rotation;
            attachedObject.transform.position = pos;
        }
    }


    /// <summary>
    /// Blockers in areas not yet scrolled to ignore bombs; for example, areaId 3 while
    /// currentScrollArea is 2 returns early. Each accepted hit increments the counter.
    /// </summary>
    public void HitByBomb()
    {
        if (Destroyed)
            return;

        if (AreaId > GamePlayVariables.currentScrollArea)
            return;

        hitByBomb = true;
        hitByBombCounter++;
    }

    public int HitByBombCounter
    {
        get { return hitByBombCounter; }
        set { hitByBombCounter = value;}
    }


    /// <summary>
    /// Combos affect only non-impurities, while HitByTile below affects only impurities.
    /// </summary>
    public void HitByCombo()
    {
        if (Destroyed)
            return;

        if (IsImpurity)
            return;

        hitByCombo = true;
    }

    public void HitByTile()
    {
        if (Destroyed)
            return;

		if (IsImpurity)
        {
            hitByTile = true;
        }
    }

    /// <summary>
    /// Guarded by Destroyed, so a second call does nothing, and it requires a parent transform. The
    /// parent is told first, with this blocker as the argument. Destroyed is then set,
    /// spriteRenderer is cleared so SyncImage stops early, and the attached tile is released and
    /// unlinked. Bosses stay alive after this.
    /// </summary>
    public virtual void DestroyBlocker()
    {
		if (!Destroyed)
		{
			transform.parent.SendMessage(REMOVE_BLOCKER, this);

			if (IsBoss)
			{
				transform.SendMessage(DESTROYED_BLOCKER);
			}

			Destroyed = true;
            spriteRenderer = null;

			if (attachedObject != null)
			{
				SpriteGroup group = attachedObject.GetComponent<SpriteGroup>() as SpriteGroup;
				group.enabled = false;   // impurities is handled by blocker


				attachedObject.ReleasedByBlocker();

				GravityTile tile = attachedObject.GetComponent<GravityTile>();
				if (tile != null)
				{
					tile.SetAttachedTo(null);
				}
			}

			attachedObject = null;

			if (!isBoss)
			{
				// Deactivating first stops the object at once, since Unity's Destroy only takes
				// effect at the end of the frame.
				this.gameObject.SetActive(false);

				Destroy(this.gameObject);
			}
		}
    }

    /// <summary>
    /// Records the current hit points as startHitPoints, so a blocker saved after damage reloads
    /// with the reduced value. The kinematic flag is true if either the element or the body is
    /// kinematic.
    /// </summary>
    public GravityCore.ObstacleData GetObstacleData()
    {
        GravityCore.ObstacleData output = new GravityCore.ObstacleData() { instanceId = GetInstanceID(), type = (int)this.Type, prefabName = gameObject.name, startHitPoints = this.HitPoints, worldPosition = GravityDataUtils.Vector3ToFloat3(transform.position), worldRotation = GravityDataUtils.QuaternionToFloat4(transform.rotation), localScale = GravityDataUtils.Vector3ToFloat3(transform.localScale), kinematic = (Body.isKinematic || Kinematic), tileName = tileName, isTutorialObject = isTutorialObject, icon = HudIcon, areaId = areaId, areaKeyBlocker = areaKeyBlocker, tutorialTag = tutorialTag };
        return output;
    }

    /// <summary>
    /// Writing name renames the game object to the record's prefabName; hit points come from
    /// startHitPoints.
    /// </summary>
    public void SetObstacleData(GravityCore.ObstacleData obstacleData)
    {
        transform.position = GravityDataUtils.Float3ToVector3(obstacleData.worldPosition);
        transform.rotation = GravityDataUtils.Float4ToQuaternion(obstacleData.worldRotation);
        transform.localScale = GravityDataUtils.Float3ToVector3(obstacleData.localScale);
        this.InstanceId = obstacleData.instanceId;
        this.Type = (BlockerType)obstacleData.type;
        this.Kinematic = obstacleData.kinematic;
        Body.isKinematic = obstacleData.kinematic;
        this.tileName = obstacleData.tileName;
        this.name = obstacleData.prefabName;
        this.hitPoints = obstacleData.startHitPoints;
        this.isTutorialObject = obstacleData.isTutorialObject;
        this.areaId = obstacleData.areaId;
        this.areaKeyBlocker = obstacleData.areaKeyBlocker;
        this.tutorialTag = obstacleData.tutorialTag;
    }

    /// <summary>
    /// Multiplies the per-hit score for scoreID by maxHitPoints; for example, 50 per hit with 3
    /// maximum hit points gives 150.
    /// </summary>
    public override int GetScore()
    {
        int score = GravityScoreData.Instance.GetScore(this.scoreID);
        int totalScore = score * maxHitPoints; // should pertetual match score called when item was destroyed

        return totalScore;
    

    }

	private void OnPress(bool isPressed)
	{

	}

    /// <summary>
    /// Forwards the click to the parent's BlockerClicked receivers, passing this blocker.
    /// </summary>
    public void OnElementClick(bool isOver)
    {
		transform.parent.gameObject.SendMessage("BlockerClicked", this);
    }

    public void TutorialOnElementClick(bool isOver)
    {
        transform.parent.gameObject.SendMessage("TutorialBlockerClicked", this);
    }

    /// <summary>
    /// Plays the type's particle and sets GravityBlockerHandler flags by type. For staged types, a
    /// current sprite whose name contains the name of spriteList[0] counts as destroyed and any
    /// other sprite as damaged. This requires a non-empty spriteList and a set Sprite.sprite.
    /// </summary>
    public void OnBlockerHit()
    {
        Vector3 aPos = transform.position;
        aPos.z = 0;

        ParticleHandler.Instance.PlayBlockerParticle(type, transform);

        if (Type == BlockerType.NONE || Type == BlockerType.WOOD_BARREL || Type == BlockerType.WOOD_LINE)
        {
            // SyncImage shows spriteList[0] at one hit point, so a hit on that sprite reads as a
            // destroy.
            if ( Sprite.sprite.name.Contains(spriteList[0].name) ) {
                GravityBlockerHandler.woodDestroy = true;
            }
            else {
                GravityBlockerHandler.woodDamage = true;
            }
        }

        if (Type == BlockerType.STONE_LINE || Type == BlockerType.STONE_BOX)
        {
            if (Sprite.sprite.name.Contains(spriteList[0].name) ) {
                GravityBlockerHandler.stoneDestroy = true;
            }
            else {
                GravityBlockerHandler.stoneDamage = true;
            }
        }

        if (Type == BlockerType.IMPURITY_WEB)
        {
            GravityBlockerHandler.webCollect = true;
        }

        if (Type == BlockerType.DIAMOND_WOOD)
        {
            // Diamond blockers report a collect on their last stage and otherwise the damage flag
            // of their material.
            if (Sprite.sprite.name.Contains(spriteList[0].name)) {
                GravityBlockerHandler.diamondCollect = true;
            }
            else {
                GravityBlockerHandler.woodDamage = true;
            }
        }

        if (Type == BlockerType.DIAMOND_STONE)
        {
            if (Sprite.sprite.name.Contains(spriteList[0].name)) {
                GravityBlockerHandler.diamondCollect = true;
            }
            else {
                GravityBlockerHandler.stoneDamage = true;
            }
        }

        // These two types always report a goo collect, whatever their stage.
        if (Type == BlockerType.IMPURITY_SICKNESS || Type == BlockerType.IMPURITY_CONTAGIOUS)
        {
            GravityBlockerHandler.gooCollect = true;
        }

        if (Type == BlockerType.IMPURITY_HELMET || Type == BlockerType.IMPURITY_CAGE)
        {
            if (Sprite.sprite.name.Contains(spriteList[0].name)) {
                GravityBlockerHandler.impurityDestroy = true;
            }
            else{
                GravityBlockerHandler.impurityDamage = true;
            }
        }
    }

}
