using UnityEngine;

/// <summary>
/// Holds the per-kind settings for a tile prefab; TileDataHandler copies these and sets Type to the
/// tile's index for the level.
/// </summary>
public class TileData : MonoBehaviour
{
    // [Warning - Please refer to TileType]
    [SerializeField]
    private TileType type;
    [SerializeField]
    private string tilename;
    [SerializeField]
    private bool isBox;
    [SerializeField]
    private string particleName;

    // special 'animation', usually for moving boxes
    [SerializeField]
    public GravityTileAnimation tileAnimation;

    // this just contain animations
    [SerializeField]
    public GameObject mainAnimationObject = null;

    // the cube, fade out when touch, usually for bomb type
    [SerializeField]
    public GameObject bombObject = null;

    // sprite to make when this tile is touched
    [SerializeField]
    public Sprite bombSprite = null;

    // this radius determines how far can get connect with nearby tiles. DEFAULT = 40
    [SerializeField]
    private float colliderRadius = 40;
    // for box collider type - How far can get connect with nearby tiles. DEFAULT = 70
    [SerializeField]
    private float boxColliderX = 70;
    [SerializeField]
    private float boxColliderY = 85;
    [SerializeField]
    private float connectRadius = 60f;

    public string ParticleName
    {
        get
        {
            return particleName;
        }
    }
    public TileType Type
    {
        get { return type; }
        set { type = value; }
    }
    public string Name
    {
        get { return tilename; }
        set
        {
            tilename = value;
            // The GameObject name is kept in step, because GetData(string) looks tiles up by
            // transform name.
            transform.name = value;
        }
    }

    public bool IsBox
    {
        get { return isBox; }
        set { isBox = value; }
    }
    public SpriteRenderer TileSpriteRenderer
    {
        // Each access runs a new GetComponent lookup.
        get { return gameObject.GetComponent<SpriteRenderer>(); }
    }

    /// <summary>
    /// [For Circle Collider]
    /// 
    /// Gets or sets the cube radius distance check. Rule of thumb:
    /// 
    ///             Distance      
    /// | <----->   ========= 
    /// |  cube 1   distance? || cube 2
    ///            
    /// </summary>
    public float ColliderRadius
    {
        get { return colliderRadius; }
        set { colliderRadius = value; }
    }

    public float BoxColliderX
    {
        get { return boxColliderX; }
        set { boxColliderX = value; }
    }

    public float BoxColliderY
    {
        get { return boxColliderY; }
        set { boxColliderY = value; }
    }

    /// <summary>
    /// [For raycast, defining the drawing between cubes]
    /// 
    /// Gets or sets the length of connect radius for each tile
    /// </summary>
    public float ConnectRadius
    {
        get { return connectRadius; }
        set { connectRadius = value; }
    }

    #region Event Callbacks
    void OnDestroy()
    {
        // Deregisters from the handler so that its list and weight tables drop this tile's type.
        TileDataHandler handler = TileDataHandler.Instance;
        if (handler != null)
            handler.DestroyedTileData(this);
    }
    #endregion
}
