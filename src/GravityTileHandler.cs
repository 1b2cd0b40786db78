/*
 * Tracks the level's tiles and the ordered chain of elements a drag selects, then adds to, trims,
 * bursts or resets that chain. An element joins the chain only if it matches the first element's
 * tile type and lies within the summed connect radius of the current end, with no blocker in
 * between. On release, a chain of three or more is burst, scored and destroyed; a shorter one is
 * reset. Refills take tiles held back during scrolling before creating new ones, and the
 * last-landing part of each refill gates the hint allow and disallow events. Start registers the
 * event handlers for shuffle, gacha cubes, scrolling, pause and level end, and Update runs the
 * per-frame gravity, slow-tile and chain-gap checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GravityEditor;
using GravityCore;
using LandaRen;
using Balancing;

public class GravityTileHandler : MonoBehaviour
{
    /// <summary>
    /// Used only as the number of seconds CheckConnectedTiles waits between two chain checks; it is
    /// the value checkDistanceTimer is reset to.
    /// </summary>
    private const float GENERATION_DISTANCE_Y = 0.20f;

    /// <summary>
    /// Smallest chain length that can burst (AllowTouchBurst) and that lets
    /// CheckTouchedBombToExplode report a bomb.
    /// </summary>
    const int MIN_ELEMENTS_TOUCHED = 3;
    /// <summary>
    /// Fraction of a refill that lands normally; in CreateDefaultTiles every tile from index
    /// (int)(tileAmount * 0.8) on is a slow tile, so for 10 tiles indices 8 and 9 are slow. The
    /// same fraction is passed to RedropTiles when shuffling.
    /// </summary>
    private const float SLOW_LANDING_PERCENT = 0.8f;

    private const float CHECK_DISTANCE = 2f;
    
    /// <summary>
    /// Template cloned by CreateTileAt; each clone takes this object's parent and local scale and
    /// is activated after cloning.
    /// </summary>
    [SerializeField]
    private GameObject referenceTile;

    /// <summary>
    /// Receives every tile the handler registers and is told when a tile is removed, so hints only
    /// consider tracked tiles.
    /// </summary>
    [SerializeField]
    private HintHandler hintHandler;

    /// <summary>
    /// When set, LevelEnded sends every tracked tile off with its end effects after a passed level.
    /// </summary>
    [SerializeField]
    private bool flyAtEnding = false;

    /// <summary>
    /// The drag chain in touch order. Index 0 fixes the tile type every later element must match,
    /// and the last entry is the end that new elements must be near.
    /// </summary>
    private List<GravityTouchElement> touchedElements;
    /// <summary>
    /// Every tile this handler tracks; AddTile keeps it free of duplicates, while ImportPresetTiles
    /// and LevelEnded change it directly.
    /// </summary>
    private List<GravityTile> allTiles;

    /// <summary>
    /// The neighbours last hinted by ShowTouchedHints; ResetHitElements resets their sprite
    /// colours, and any tile removal empties it.
    /// </summary>
    private List<GravityTouchElement> nearbyElementStorage;
    /// <summary>
    /// Appended to new tile names by CreateTileAt and incremented after each tile, giving tile_0,
    /// tile_1 and so on.
    /// </summary>
    private int tileCounter;
    /// <summary>
    /// Lower bound used by FillLevelTiles in scrolling levels to reduce the counted in-level tiles.
    /// </summary>
    private int minTiles;
    /// <summary>
    /// Target tile count for a refill; FillLevelTiles creates the difference between it and what
    /// the level already holds.
    /// </summary>
    private int maxTiles;

    /// <summary>
    /// Copy of the element handler's list taken by DetermineStartingElements; ShuffleByRedrop picks
    /// its candidates from it.
    /// </summary>
    private List<GravityElement> elementsAtStart;
    /// <summary>
    /// Filled by AssignSpawnArea, which has to run before tiles are spawned at random positions or
    /// drop-sorted by CreateDefaultTiles.
    /// </summary>
    private List<SpawnPoint> spawnAreas;

    /// <summary>
    /// Elements from recent refills that land last; CheckSlowTiles waits until all of them report
    /// isOriginal before allowing hints.
    /// </summary>
    private List<GravityElement> slowTiles;
    /// <summary>
    /// Elements produced by the latest CreateDefaultTiles call; each call replaces the list rather
    /// than appending to it.
    /// </summary>
    private List<GravityElement> newTiles;
    /// <summary>
    /// Returns the live list the handler mutates, not a copy.
    /// </summary>
    public List<GravityTile> AllTiles
    {
        get
        {
            return this.allTiles;
        }
    }

    /// <summary>
    /// Null until the first CreateDefaultTiles call, which replaces the list each time it runs.
    /// </summary>
    public List<GravityElement> NewTiles
    {
        get
        {
            return this.newTiles;
        }
    }
    /// <summary>
    /// Last value given to SetSlowTiles; only changes of it post the hint allow or disallow events.
    /// </summary>
    private bool slowTilesOriginal;
    /// <summary>
    /// Raised by CreateDefaultTiles once its loop reaches index tileAmount - 1, and lowered by
    /// CheckSlowTiles after all slow tiles are original.
    /// </summary>
    private bool allowTileSettingCheck;

    /// <summary>
    /// While above zero, AddHitElement skips the distance test for elements joining a chain shorter
    /// than unliConnectionTileLimit; each burst lowers it by one.
    /// </summary>
    private int unliConnection;
    private int unliConnectionTileLimit;

    /// <summary>
    /// Counts bursts that scored more than zero; while it is below 2, bursts post tutorial events.
    /// </summary>
    private int cubeComboCounter;

    public static bool cubeCollect = false;

    /// <summary>
    /// Counts down by frame time; CheckConnectedTiles does its work only when it reaches zero or
    /// less.
    /// </summary>
    private float checkDistanceTimer;

    /// <summary>
    /// Read from game constants in Awake; when false, UpdateInput returns at once and no slide
    /// snapping occurs.
    /// </summary>
    private bool cubeSnapEnabled;

    private bool cubeDroppingEnabled;
    private bool shuffleArrangementEnabled;
    private bool cubeTypeAdjust;
    /// <summary>
    /// Starting values only; Start replaces both with the CUBE_COMBO_SPEED and CUBE_COMBO_SCALEUP
    /// constants.
    /// </summary>
    private float comboScaleupSpeed = 0.2f;
    private float comboScale = 1.5f;
    private DC_CubesControl cubesControl;

    private List<GravityObjectivesData.RequireCubesData> requireCubes;
    /// <summary>
    /// Keyed by scroll area from 0 upward, holding the count of tiles whose start position lay in
    /// that area's band; built by DetermineStartingElements only in scrolling levels.
    /// </summary>
    private Dictionary<int, int> elementsAtArea;
    /// <summary>
    /// Same keys as elementsAtArea, holding CountValidBlockers for that area; FillLevelTiles reads
    /// the current area's entry.
    /// </summary>
    private Dictionary<int, int> blockersAtArea;

    /// <summary>
    /// Collections are created in Awake so they already exist when other components add tiles from
    /// their own Start, since Unity runs every Awake before Start.
    /// </summary>
    private void Awake()
    {
        //Type initialization
        //--------------------
        this.touchedElements = new List<GravityTouchElement>();
        this.allTiles = new List<GravityTile>();
        this.slowTiles = new List<GravityElement>();
        this.nearbyElementStorage = new List<GravityTouchElement>();
        // Created here as well because FillLevelTiles and CreateDefaultTiles read its Count even
        // when no scroll has happened.
        this.suspendedTiles = new List<GravityTile>();

        
        //--------------------
        this.tileCounter = 0;
        this.cubeComboCounter = 0;

        this.cubeSnapEnabled = GameConstants.Instance.Get<bool>("CUBE_SNAPPING");
    }

    // Use this for initialization
    void Start()
    {
        // Distance-free connecting starts off, and its chain limit is set to 3 elements.
        this.unliConnection = 0;
        this.unliConnectionTileLimit = 3;

        this.cubeDroppingEnabled = false;
        this.shuffleArrangementEnabled = false;
        this.cubeTypeAdjust = false;

        // Each registration ties one event name to a handler; OnDestroy removes the same nine
        // event names.
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_SHUFFLE, ShuffleByRedrop);

        EventBroadcaster.Instance.AddObserver(EventNames.TRIGGER_GACHA_COLLECTCUBES, CollectRandomCubes);
        // The column and row gacha events share one handler, which reads the direction from the
        // "horizontal" extra.
        EventBroadcaster.Instance.AddObserver(EventNames.TRIGGER_GACHA_COLUMNCUBES, ConvertGachaCubes);
        EventBroadcaster.Instance.AddObserver(EventNames.TRIGGER_GACHA_ROWCUBES, ConvertGachaCubes);

        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_LEVEL_ENDED, LevelEnded);

        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_TRIGGER_SCROLLING, ScrollTileRelease);
        EventBroadcaster.Instance.AddObserver(EventNames.INGAME_SCROLLING_END, ScrollTileEnd);

        // pausing and resuming the game
        EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSESTATE_START, MakeTileStaticOnPause);
        EventBroadcaster.Instance.AddObserver(EventNames.ON_PAUSESTATE_STOPPED, HideTouchedHints);

        // Replaces the field initialisers with the configured combo speed and scale.
        this.comboScaleupSpeed = GameConstants.Instance.Get<float>("CUBE_COMBO_SPEED");
        this.comboScale = GameConstants.Instance.Get<float>("CUBE_COMBO_SCALEUP");
    }

    /// <summary>
    /// Removes the nine event names registered in Start, identified by name only.
    /// </summary>
    private void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_TRIGGER_SHUFFLE);

        EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_GACHA_COLLECTCUBES);
        EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_GACHA_COLUMNCUBES);
        EventBroadcaster.Instance.RemoveObserver(EventNames.TRIGGER_GACHA_ROWCUBES);

        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_LEVEL_ENDED);

        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_TRIGGER_SCROLLING);
        EventBroadcaster.Instance.RemoveObserver(EventNames.INGAME_SCROLLING_END);

        EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PAUSESTATE_START);
        EventBroadcaster.Instance.RemoveObserver(EventNames.ON_PAUSESTATE_STOPPED);
    }

    /// <summary>
    /// Runs every frame: refreshes each tile's gravity scale, then checks whether the refill's slow
    /// tiles have settled, then runs the timed chain-gap check.
    /// </summary>
    private void Update()
    {
        int count = this.allTiles.Count;
        for (int i = 0; i < count; i++)
        {
            this.allTiles[i].UpdateGravityScale();
        }

        CheckSlowTiles();
        CheckConnectedTiles();
    }

    /// <summary>
    /// Pointer position from the previous UpdateInput call; each call overwrites it, so movement is
    /// measured per call.
    /// </summary>
    private Vector3 lastMpos = Vector3.zero;
    /// <summary>
    /// Slide snapping: when the pointer has moved since the last call, finds a cube lying between
    /// the chain end and the pointer and adds it through GamePlayManager.AddHitElement, so quick
    /// slides can pick up cubes that were skipped over.
    /// </summary>
    public void UpdateInput(Vector3 mPos)
    {
        if (!cubeSnapEnabled)
        {
            return;
        }

        // With an empty chain only the position is recorded, so the first move after a touch
        // starts is measured from a real point.
        if (this.touchedElements.Count == 0)
        {
            this.lastMpos = mPos;
            return;
        }

        // While a simulation is running, snapping adds nothing.
        if (GravityInGame.GamePlayVariables.SimulationActive)
        {
            // Don't allow free touches.
            //
            // if the level has an ongoing hitlist preview, do not allow
            // players to touch elements recklessly.

            return;
        }

        // The chain end is the anchor the search starts from.
        GravityTouchElement curTouchElem = this.touchedElements[this.touchedElements.Count - 1];
        if (curTouchElem == null)
        {
            return;
        }


        Vector3 positionT1 = curTouchElem.transform.position;
        GameObject goT1 = curTouchElem.gameObject;
        GravityTile tileT1 = goT1.GetComponent<GravityTile>();
        // A tile attached to an obstacle is searched from the attached object instead of from the
        // tile itself.
        if (tileT1 != null && tileT1.IsAttachedToObstacle())
        {
            goT1 = tileT1.GetAttachedObject();
        }
        // Copies the pointer's z so both distances are measured in the same plane.
        positionT1.z = mPos.z;

        float distanceT0 = Vector3.Distance(mPos, this.lastMpos);
        float distanceT1 = Vector3.Distance(positionT1, this.lastMpos);

        // Updated before the threshold test, so moves smaller than 0.01 per call never add up to a
        // snap.
        this.lastMpos = mPos;

        // distanceT0 < 0.01 means the pointer barely moved since the last call; distanceT1 < 0.1
        // means the previous pointer position was almost on the chain end. Either case skips the
        // search.
        if (distanceT0 < 0.01f || distanceT1 < 0.1f)
        {
            // if fingers haven't slided yet, skip the test.
            return;
        }

        // A found tile is added directly; a blocker counts only when it is an impurity, in which
        // case its attached object is added instead.
        GameObject cubeConnected = GravityUtils.GetCubeBetween(goT1, mPos);
        if (cubeConnected != null)
        {
            GravityTile t = cubeConnected.GetComponent<GravityTile>();
            if (t != null)
            {
                GamePlayManager.Instance.AddHitElement(t);
            }
            else
            {
                GravityBlocker block = cubeConnected.GetComponent<GravityBlocker>();
                if (block != null && block.IsImpurity)
                {
                    GamePlayManager.Instance.AddHitElement(block.GetAttachedObject());
                }
            }
        }
    }

    /// <summary>
    /// Acts only after a refill has finished (allowTileSettingCheck) and while hints are
    /// disallowed. When every slow tile is original (an empty list counts, since 0 equals 0), hints
    /// are allowed and both refill lists are cleared; otherwise SetSlowTiles(false) posts nothing
    /// because the flag is already false.
    /// </summary>
    public void CheckSlowTiles()
    {
        if (this.allowTileSettingCheck == true
            && slowTilesOriginal == false)
        {
            int originalCount = 0;

            for (int i = 0; i < this.slowTiles.Count; i++)
            {
                if (this.slowTiles[i].isOriginal == true)
                {
                    originalCount += 1;
                }
            }

            if (originalCount == this.slowTiles.Count)
            {
                // Posts INGAME_TRIGGER_ALLOWHINTS, because the flag goes from false to true here.
                this.SetSlowTiles(true);
                this.newTiles.Clear();
                this.slowTiles.Clear();
                // Stops the per-frame check until the next CreateDefaultTiles call raises the flag
                // again.
                this.allowTileSettingCheck = false;
            }
            else
            {
                this.SetSlowTiles(false);
            }
        }
    }

    /// <summary>
    /// Edge-triggered: posts DISALLOWHINTS only on a true-to-false change and ALLOWHINTS only on
    /// false-to-true; setting the same value twice posts nothing.
    /// </summary>
    public void SetSlowTiles(bool slowTiles)
    {
        if (slowTilesOriginal == true && slowTiles == false )
        {
            EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_DISALLOWHINTS);
        }
        else if (slowTilesOriginal == false && slowTiles == true)
        {
            EventBroadcaster.Instance.PostEvent(EventNames.INGAME_TRIGGER_ALLOWHINTS);
        }

        this.slowTilesOriginal = slowTiles;
    }

    public void SetMaxTiles(int maxTileCount)
    {
        this.maxTiles = maxTileCount;
    }

    /// <summary>
    /// Adds to the current target; a negative argument lowers it.
    /// </summary>
    public void AddToMaxTiles(int additionalTileCount)
    {
        this.maxTiles += additionalTileCount;
    }

    public void SetMinTiles(int minTileCount)
    {
        this.minTiles = minTileCount;
    }

    /// <summary>
    /// When true, a refill that asks for more tiles than are currently tracked is re-sorted with
    /// CubeDropSort from the first spawn area.
    /// </summary>
    public bool CubeDropEnabled
    {
        get { return cubeDroppingEnabled; }
        set { cubeDroppingEnabled = value; }
    }

    /// <summary>
    /// When true, ShuffleByRedrop forces a position-adjusting balance mode unless one is already
    /// set.
    /// </summary>
    public void SetShuffleEnabled(bool enable)
    {
        this.shuffleArrangementEnabled = enable;
    }

    public bool CubeTypeAdjust
    {
        get { return cubeTypeAdjust; }
        set { this.cubeTypeAdjust = value; }
    }

    public void SetRequiredCubes(List<GravityObjectivesData.RequireCubesData> cubes)
    {
        this.requireCubes = cubes;
    }

    /// <summary>
    /// Balancing mode passed to RedropTiles by ShuffleByRedrop.
    /// </summary>
    public DC_CubesControl CubesControl
    {
        get
        {
            return this.cubesControl;
        }
        set
        {
            this.cubesControl = value;
        }
    }

    /// <summary>
    /// Replaces spawnAreas with every SpawnPoint under the object named "SpawnContainer". If that
    /// object does not exist, it creates one default spawn point sized from the screen height, so
    /// the list is never left empty in that case.
    /// </summary>
    public void AssignSpawnArea()
    {
        GameObject goSpawnArea = GameObject.Find("SpawnContainer");
        if (goSpawnArea != null)
        {
            SpawnPoint[] points = goSpawnArea.GetComponentsInChildren<SpawnPoint>();

            this.spawnAreas = new List<SpawnPoint>(points);
        }
        else
        {
            this.spawnAreas = new List<SpawnPoint>();

            GameObject goSpawnAreaDefault = new GameObject("DefaultSpawnPoint");
            SpawnPoint defaultSpawnPoint = goSpawnAreaDefault.AddComponent<SpawnPoint>();
            defaultSpawnPoint.CreateDefault(CamUtils.ScreenHeight);

            this.spawnAreas.Add(defaultSpawnPoint);
        }
    }

    /// <summary>
    /// Loads the preset prefab named by tilegroup from Resources/Prefabs/PresetTiles, moves each of
    /// its tiles under this object, assigns TileData by each tile's data name, registers the tiles,
    /// and passes the preset's blockers to GamePlayManager as obstacles.
    /// </summary>
    public void ImportPresetTiles(string tilegroup)
    {
        Debug.Log("ImportPresetTiles");

        // An empty group name means the level has no preset and nothing is loaded.
        if (tilegroup == string.Empty)
        {
            return;
        }

        // The prefab instance also becomes a child of this object with unit scale, so tile
        // positions inside it are relative to this handler.
        GameObject goInstance = (GameObject)Instantiate(Resources.Load("Prefabs/PresetTiles/" + tilegroup));
        if (goInstance != null)
        {
            goInstance.transform.parent = this.transform;
            goInstance.transform.localScale = Vector3.one;
            GravityPresetTiles preset = goInstance.GetComponent<GravityPresetTiles>();

            int count = preset.CountTiles();
            for (int i = 0; i < count; i++)
            {
                GravityTile tile = preset.GetTile(i);
                string tileName = preset.GetDataName(i);
                TileData tileData = TileDataHandler.Instance.GetData(tileName);
                tile.Data = tileData;
                tile.transform.parent = this.transform;

                // Added directly, without AddTile's duplicate check.
                this.allTiles.Add(tile);
                this.hintHandler.AddToAllElementList(tile);
            }

            GamePlayManager.Instance.SetObstaclesFromTiles(preset.GetBlockers());
        }
    }
    
    /// <summary>
    /// Registers every child tile whose GameObject is itself active, and hands those flagged
    /// balanceControlled to AdjustPresetTiles by ref in one batch after all tiles are registered.
    /// </summary>
    public void ImportPresetTilesData()
    {
        List<GravityTile> balanceTiles = new List<GravityTile>();

        GravityTile[] tiles = GetComponentsInChildren<GravityTile>();
        foreach (GravityTile t in tiles)
        {
            if (!t.gameObject.activeSelf)
            {
                continue;
            }

            AddTile(t);

            if (t.balanceControlled)
            {
                balanceTiles.Add(t);
            }

            this.hintHandler.AddToAllElementList(t);
        }

        // Import balance-control tiles here
        GravityTileDifficultyControl.AdjustPresetTiles(ref balanceTiles);
        // The list is local, so clearing it only releases the references after the adjustment.
        balanceTiles.Clear();
    }

    /// <summary>
    /// Contains is a linear search, so each add costs one pass over allTiles.
    /// </summary>
    public void AddTile(GravityTile tile)
    {
        if (!this.allTiles.Contains(tile))
        {
            this.allTiles.Add(tile);
        }
    }

    #region GravityTileFilling

    /// <summary>
    /// Computes how many tiles to add and creates them. Without scroll areas, tileAmount = maxTiles
    /// - (tiles + validBlockers), for example 40 - (30 + 4) = 6. With scroll areas the count is
    /// adjusted for tiles still waiting in unexplored areas, impurities in the current area and
    /// suspended tiles; see the steps below.
    /// </summary>
    public int FillLevelTiles(int validBlockers = 0)
    {
        // currentScrollArea counts from 1, but elementsAtArea and blockersAtArea are keyed from 0,
        // so area n uses key n - 1.
        int currentArea = GravityInGame.GamePlayVariables.currentScrollArea - 1;
        int inLevelTiles = this.allTiles.Count + validBlockers;
        int tileAmount = this.maxTiles - inLevelTiles;

        if (GravityInGame.GamePlayVariables.HasScrollArea == true)
        {
            // Requires DetermineStartingElements to have built blockersAtArea. Example: maxTiles
            // 40, 2 blockers here and 10 unexplored tiles give currentUnexplored 28; with minTiles
            // 30 the subtractable amount is 2.
            int currentUnexplored = this.maxTiles - this.blockersAtArea[currentArea] - GetUnexploredTileCount();
            int subtractableAmount = this.minTiles - currentUnexplored;
            // The clamp keeps a surplus from adding tiles: when currentUnexplored already reaches
            // minTiles, nothing is subtracted.
            subtractableAmount = Mathf.Clamp(subtractableAmount, 0, int.MaxValue);

            // Continuing the example with 34 in-level tiles: 34 - 2 = 32, so tileAmount = 40 - 32
            // = 8, then + 1 impurity + 3 suspended = 12.
            inLevelTiles -= subtractableAmount;
            tileAmount = this.maxTiles - inLevelTiles;
            int impurityAmount = GamePlayManager.Instance.GetBlockerHandler().CountImpurities(currentArea);
            tileAmount += impurityAmount;

            // Suspended tiles are added on top, and CreateDefaultTiles reuses them first.
            if (this.suspendedTiles.Count > 0)
            {
                tileAmount += this.suspendedTiles.Count;
            }
        }

        CreateDefaultTiles(tileAmount);
        return tileAmount;
    }

    /// <summary>
    /// Free tiles of the area being scrolled away, captured by ScrollTileRelease and sorted from
    /// highest to lowest. Refills reuse them from the end of the list, and ScrollTileEnd
    /// deactivates any left over.
    /// </summary>
    private List<GravityTile> suspendedTiles;

    /// <summary>
    /// Sums elementsAtArea for the areas after the current one. With currentScrollArea 2 (key 1)
    /// and keys 0 to 3, key 0 is skipped while areaChecker is below 1, key 1 is skipped as the
    /// current area, and keys 2 and 3 are summed.
    /// </summary>
    public int GetUnexploredTileCount()
    {
        int tileCount = 0;

        int index = GravityInGame.GamePlayVariables.currentScrollArea - 1;
        int lastIndex = GravityInGame.GamePlayVariables.maxScrollArea;
        // When the 0-based current index is not below maxScrollArea, the count stays 0.
        if (index < lastIndex)
        {
            int areaChecker = 0;
            // The skip relies on the keys being enumerated in the order DetermineStartingElements
            // added them, from 0 upward.
            foreach (int areaId in this.elementsAtArea.Keys)
            {
                if (areaChecker < index || areaId == index)
                {
                    areaChecker += 1;
                    continue;
                }
                tileCount += this.elementsAtArea[areaId];
            }
        }

        return tileCount;
    }

    /// <summary>
    /// Runs when scrolling starts: freezes every tile, then replaces suspendedTiles with the free
    /// tiles that FilterAreaTiles keeps, ordered by height.
    /// </summary>
    public void ScrollTileRelease()
    {
        GravityTileUtils.FreezeAllTiles();

        // A new list replaces the previous one, so tiles still listed from an earlier scroll are
        // no longer tracked here.
        this.suspendedTiles = new List<GravityTile>();

        List<GravityTile> tiles = GravityTileUtils.GetAllFreeTiles();
        GravityTileUtils.FilterAreaTiles(ref tiles);

        if (tiles != null)
        {
            // condition if there are filtered tiles
            this.suspendedTiles.AddRange(tiles);

            // The minus applies to the CompareTo result, so the order is descending by y; heights
            // 3, 1, 2 become 3, 2, 1, and GetSuspendedTiles, which reads from the end, reuses the
            // lowest tile first.
            this.suspendedTiles.Sort((a, b) =>
            {
                Vector3 aPos = a.transform.position;
                return -aPos.y.CompareTo(b.transform.position.y);
            });
        }
    }

    /// <summary>
    /// Runs when scrolling ends. Each tracked tile that is not suspended resumes physics with a new
    /// gravity scale, and web impurities from areas already passed are destroyed to free their
    /// tiles. Tiles that have not landed restart their fall, then the level is refilled and any
    /// suspended tiles still listed are deactivated.
    /// </summary>
    public void ScrollTileEnd()
    {
        int currentArea = GravityInGame.GamePlayVariables.currentScrollArea;
        Debug.Log("currentAreaId " + currentArea);
        int count= this.allTiles.Count;
        for (int i = 0; i < count; i++)
        {
            GravityTile tile = this.allTiles[i];
            // Suspended tiles are left frozen here, because the refill decides which of them come
            // back.
            if (!this.suspendedTiles.Contains(tile))
            {
                if (tile.IsAttachedToObstacle())
                {
                    GravityBlocker explosive = tile.GetAttachedObject().GetComponent<GravityBlocker>();
                    // Only IMPURITY_WEB blockers from an area before the current one are removed;
                    // the tile's kinematic flags are cleared so it can fall.
                    if (explosive != null && explosive.AreaId < currentArea && explosive.Type == BlockerType.IMPURITY_WEB)
                    {
                        explosive.DestroyBlocker();
                        tile.Kinematic = false;
                        tile.Body.isKinematic =false;
                        tile.PreScrollKinematic = false;
                    }
                }
                tile.ResumePhysics();
                tile.AssignRandomGravityScale();

                if (tile.hasLanded == false)
                {
                    tile.SetOriginalPosition();
                    // hasLanded is set to false again after SetOriginalPosition, so the tile is
                    // treated as falling when PlayFalling starts.
                    tile.hasLanded = false;
                    tile.PlayFalling();
                }
            }
        }

        // The refill runs before the leftover deactivation, so suspended tiles it reuses are
        // removed from the list first and stay active.
        GamePlayManager.Instance.FillGravityLevel();

        long iCount = this.suspendedTiles.Count;
        for (int i = 0; i < iCount; i++)
        {
            // Leftover tiles are deactivated but remain in suspendedTiles until the next
            // ScrollTileRelease replaces the list.
            this.suspendedTiles[i].gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Copies the element handler's current elements into elementsAtStart for later shuffles. In
	/// scrolling levels it also counts the tiles and valid blockers in each background band. Tile
	/// positions are read from allTiles, so the tiles have to be imported first.
	/// </summary>
	public void DetermineStartingElements()
	{
        this.elementsAtStart = new List<GravityElement>();

        // Elements are added one by one into a new list, so later changes to the handler's list do
        // not change this snapshot.
        List<GravityElement> elements = GravityElementHandler.Instance.Elements;
        int count = elements.Count;

        for(int i=0; i<count; i++)
        {
            this.elementsAtStart.Add( elements[i]);
        }

        // fill in this.elementsAtArea
        if (GravityInGame.GamePlayVariables.HasScrollArea)
        {
            this.blockersAtArea = new Dictionary<int, int>();
            this.elementsAtArea = new Dictionary<int, int>();

            ScrollableBackground scrollableBg = GameObject.FindObjectOfType<ScrollableBackground>();
            if (scrollableBg != null)
            {
                // One band per scroll Y value. Band 0 holds tiles above scrollY[0], and band i
                // holds tiles strictly between scrollY[i] and scrollY[i-1]. With scroll Ys 10, 0
                // and -10, a tile at y 12 is in band 0 and one at y 5 is in band 1, while one
                // exactly at 0 is counted in no band.
                for (int i = 0; i < scrollableBg.GetBgScrollY().Count; i++)
                {
                    int tileCount = 0;
                    long tCount = this.allTiles.Count;
                    for (int t = 0; t < tCount; t++)
                    {
                        Vector3 pos = this.allTiles[t].transform.position;

                        if (i == 0)
                        {
                            if (pos.y > scrollableBg.GetBgScrollY()[i])
                            {
                                tileCount += 1;
                            }
                        }
                        else if (pos.y > scrollableBg.GetBgScrollY()[i] && pos.y < scrollableBg.GetBgScrollY()[i - 1])
                        {
                            tileCount += 1;
                        }
                    }
                    this.elementsAtArea.Add(i, tileCount);

                    // Passes i + 1, the same offset FillLevelTiles undoes with currentScrollArea -
                    // 1.
                    int blockerCount = GamePlayManager.Instance.GetBlockerHandler().CountValidBlockers(i + 1);
                    this.blockersAtArea.Add(i, blockerCount);
                }
            }
        }
    }
    
    /// <summary>
    /// Produces tileAmount tiles, from suspended tiles first and otherwise from difficulty control,
    /// and records them in newTiles. Tiles past the SLOW_LANDING_PERCENT point become slow tiles
    /// that fall from their start positions. The last index raises allowTileSettingCheck so
    /// CheckSlowTiles starts watching.
    /// </summary>
    public void CreateDefaultTiles(int tileAmount)
    {
        int count = this.slowTiles.Count;
        // Walks backwards so RemoveAt does not skip the element that moves into the removed slot.
        // It drops entries that are null, destroyed or already original.
        for (int i = count - 1; i >= 0; i--)
        {
            GravityElement e = this.slowTiles[i];
            if (e == null || e.Destroyed || e.isOriginal)
            {
                this.slowTiles.RemoveAt(i);
            }
        }

        // making sure there are no reference issues.
        this.newTiles = new List<GravityElement>();

        // Compares the request with the tiles tracked before this refill; only such larger refills
        // get the drop re-sort below.
        bool shiftToSlowTiles = tileAmount > this.allTiles.Count;

        // Create the new tiles here.
        List<GravityTile> createdTiles = new List<GravityTile>();

        if (this.suspendedTiles.Count > 0)
        {
            // When any tiles are suspended, GetSuspendedTiles supplies up to tileAmount of them
            // and creates the rest.
            createdTiles.AddRange(GetSuspendedTiles(tileAmount));
        }
        else
        {
            createdTiles.AddRange(GravityTileDifficultyControl.CreateNewTiles(tileAmount));
        }

        // Truncated toward zero: tileAmount 7 gives 5.6, so slowPosition is 5 and indices 5 and 6
        // land slow.
        int slowPosition = (int)(((float)tileAmount) * SLOW_LANDING_PERCENT);

        for (int i = 0; i < createdTiles.Count; i++)
        {
            GravityElement element = createdTiles[i].gameObject.GetComponent<GravityElement>();
            this.newTiles.Add(element);

            if (i >= slowPosition)
            {
                element.SetOriginalPosition();
                element.AssignRandomGravityScale();
                element.hasLanded = false;
                this.slowTiles.Add(element);
                createdTiles[i].PlayFalling();
            }

            // condition to check if all tiles are all slowed down already.
            if (i >= tileAmount - 1)
            {
                this.allowTileSettingCheck = true;
            }
        }

        if (shiftToSlowTiles && this.cubeDroppingEnabled)
        {
            // re-adjust spawning animation
            GravityTileUtils.CubeDropSort(this.spawnAreas[0], this.newTiles, true);
        }

        // fixing some issues
        int slowCount= this.slowTiles.Count;
        // Resets the original position of every live slow tile, including ones kept from earlier
        // refills that are not yet original.
        for (int i = 0; i < slowCount; i++)
        {
            GravityElement e = this.slowTiles[i];
            if (e != null && !e.Destroyed)
            {
                e.SetOriginalPosition();
            }
        }
    }

    /// <summary>
    /// Takes up to tileAmount tiles from the end of suspendedTiles, the lowest ones after the
    /// descending sort, and wakes each one so it falls again. The shortfall is filled with new
    /// tiles, so 3 suspended and 5 requested give 3 reused tiles and 2 created ones.
    /// </summary>
    public List<GravityTile> GetSuspendedTiles(int tileAmount)
    {
        int tileCount = 0;
        List<GravityTile> tiles = new List<GravityTile>();

        for (int i = this.suspendedTiles.Count - 1; i >= 0; i--)
        {
            GravityTile suspendedTile = this.suspendedTiles[i];
            // Destroyed Unity objects compare equal to null, so tiles destroyed while suspended
            // are pruned here without counting toward tileAmount.
            if (this.suspendedTiles[i] == null)
            {
                this.suspendedTiles.RemoveAt(i);
            }
            else if (tileCount < tileAmount)
            {
                GravityElement element = this.suspendedTiles[i].GetComponent<GravityElement>();
                if (element != null)
                {
                    element.gameObject.SetActive(true);
                    element.ResumePhysics();
                    // The collider is made solid again so the tile collides while it falls.
                    element.collider2D.isTrigger = false;

                    suspendedTile.SetOriginalPosition();
                    suspendedTile.AssignRandomGravityScale();

                    suspendedTile.hasLanded = false;
                    suspendedTile.PlayFalling();


                    // A tile flagged kinematic also has its rigidbody made non-kinematic so
                    // gravity can move it.
                    if (element.Kinematic == true)
                    {
                        element.Body.isKinematic = false;
                    }
                }

                tiles.Add(this.suspendedTiles[i]);
                // Removing at i while walking backwards leaves the unvisited lower indices
                // unchanged.
                this.suspendedTiles.RemoveAt(i);
                tileCount += 1;
            }
        }

        if (tileCount < tileAmount)
        {
            int planAmount = tileAmount - tileCount;
            tiles.AddRange(GravityTileDifficultyControl.CreateNewTiles(planAmount));
        }

        return tiles;
    }

    /// <summary>
    /// Each tile gets its own random spawn area and position.
    /// </summary>
    public void CreateMultipleTiles(int tileAmount)
    {
        for (int i = 0; i < tileAmount; i++)
        {
            this.CreateAtRandomPosition();
        }
    }

    /// <summary>
    /// The random area chosen here is used only for the null check; GetRandomSpawnPosition picks
    /// its own area, so the two can differ. The tile is placed at z 0, with y replaced by forceY
    /// when useForcedY is set.
    /// </summary>
    public GameObject CreateAtRandomPosition(bool useForcedY = false, float forceY = 0)
    {
        // Unity's integer Random.Range excludes the maximum, so the index stays within spawnAreas.
        int randomIndex = Random.Range(0, spawnAreas.Count);
        SpawnPoint spawnArea = this.spawnAreas[randomIndex];
        
        if (spawnArea != null)
        {
            Vector3 randomPosition = this.GetRandomSpawnPosition();

            float newYPosition = forceY;
            if (!useForcedY)
            {
                newYPosition = randomPosition.y;
            }

            return CreateTileAt(new Vector3(randomPosition.x, newYPosition, 0));
        }

        return null;
    }

    /// <summary>
    /// Returns a point chosen uniformly inside the min and max box of one random spawn area, or the
    /// zero vector if that entry is null.
    /// </summary>
    public Vector3 GetRandomSpawnPosition()
    {
        Vector3 randomPosition = Vector3.zero;

        int randomIndex = Random.Range(0, spawnAreas.Count);
        SpawnPoint spawnArea = this.spawnAreas[randomIndex];

        if (spawnArea != null)
        {
            Vector3 minPos = spawnArea.MinPosition;
            Vector3 maxPos = spawnArea.MaxPosition;

            randomPosition.x = Random.Range(minPos.x, maxPos.x);
            randomPosition.y = Random.Range(minPos.y, maxPos.y);
        }

        return randomPosition;
    }

    public List<SpawnPoint> GetSpawnPoints()
    {
        return this.spawnAreas;
    }

    /// <summary>
    /// Clones the reference tile, places it, names it, gives it the supplied TileData or a random
    /// one, and registers it with this handler and the hint handler. A tile spawned while the game
    /// is paused is paused at once.
    /// </summary>
    public GameObject CreateTileAt(Vector3 position, TileData tile = null)
    {
        if (tile == null)
        {
            tile = TileDataHandler.Instance.GetRandomData();
        }

        GameObject goTile = null;

        // Create Instance via reference tile
        goTile = Instantiate(this.referenceTile) as GameObject;

        //Redundant set of scale and parent.
        goTile.transform.parent = this.referenceTile.transform.parent;
        goTile.transform.localScale = this.referenceTile.transform.localScale;

        //Sets position and name of the tile.
        goTile.transform.position = position;
        // The clone is activated explicitly, so the reference tile itself can stay inactive as a
        // template.
        goTile.SetActive(true);
        goTile.name = "tile_" + this.tileCounter;

        GravityTile t = goTile.GetComponent<GravityTile>();
        // Initialisation runs before Data is assigned.
        t.InitializeGravityElement();
        t.Data = tile;

        if (GamePlayManager.Instance.StateMachine.InPausedState())
        {
            t.gameObject.GetComponent<GravityElement>().Pause();
        }

        AddTile(t);
        this.hintHandler.AddToAllElementList(t);

        this.tileCounter++;
        return goTile;
    }

    #endregion
    #region Get Functions

    /// <summary>
    /// Returns the same live list as AllTiles.
    /// </summary>
    public List<GravityTile> GetTileList()
    {
        return this.allTiles;
    }

    public int CountTouchedElements()
    {
        return this.touchedElements.Count;
    }

    public bool HasTouchedElement()
    {
        return this.touchedElements.Count > 0;
    }

    public List<GravityTouchElement> GetTouchedElements()
    {
        return this.touchedElements;
    }

    #endregion
    #region Touch Handling
    /// <summary>
    /// Starts a chain or extends it. The first element always joins unless it is already in the
    /// chain. Later elements must match the first element's tile type and lie within the sum of
    /// both connect radii of the current end, unless distance-free connecting or a simulation is
    /// active. A blocker between them rejects the element in every case. Returns whether the
    /// element was added.
    /// </summary>
    public bool AddHitElement(GravityTouchElement hitElement)
    {
        // Inactive objects are rejected before any sound or chain change.
        if (!hitElement.gameObject.activeSelf)
        {
            return false;
        }

        if (this.touchedElements.Count == 0)
        {
            // Any first element except a bomb stops the dragon_hint sound, and every chain start
            // plays CubeExcited.
            if (hitElement.TouchElementType != GravityElementType.BOMB)
            {
                SoundManager.Instance.StopSFX("dragon_hint");
            }
            SoundManager.Instance.PlaySFX("CubeExcited", 0, 1);

            return AddElementOnHitlist(hitElement);
        }
        else if (this.touchedElements[0].GravityTileType == hitElement.GravityTileType)
        {
          
            GravityTouchElement lastTouchedElement = this.touchedElements[this.touchedElements.Count - 1];

            // Example: radii 0.6 and 0.6 give 1.2, so an element 1.1 away connects and one 1.3
            // away does not, unless distance is waived. The sum is also published as the current
            // connection distance.
            float connectRadius = lastTouchedElement.ConnectRadius + hitElement.ConnectRadius;
            GravityInGame.GamePlayVariables.CubeConnectionDistance = connectRadius;
            float distance = Vector2.Distance(lastTouchedElement.transform.position, hitElement.transform.position);

            bool distanceChecker = distance <= connectRadius;
            // Strictly below the limit: with limit 3, the distance test is waived only when the
            // chain holds 1 or 2 elements.
            bool ignoresDistance = this.unliConnection > 0 && this.touchedElements.Count < this.unliConnectionTileLimit ;
            bool simulator = GravityInGame.GamePlayVariables.SimulationActive;
            if (distanceChecker || ignoresDistance || simulator)
            {
                Vector3 posLastChosen = lastTouchedElement.gameObject.transform.position;
                Vector3 posCurrentCube = hitElement.gameObject.transform.position;

                bool isBlocked = GravityHintUtils.IsBlockedByBlocker(posLastChosen, posCurrentCube);
                if (isBlocked)
                {
                    return false;
                }

                // The connect animation and sound run even when the element was already in the
                // chain and nothing was added.
                bool successful = AddElementOnHitlist(hitElement);
                if (lastTouchedElement is GravityTile)
                {
                    AnimationOnConnect(lastTouchedElement as GravityTile);
                }
                PlayConnectSound();
                return successful;
            }
        }

        return false;
    }

    /// <summary>
    /// Appends an element unless it is already in the chain, moves the hit mark to it and refreshes
    /// the held text, neighbour hints and blocker hints. Rejecting duplicates keeps a drag back
    /// over earlier elements from adding them twice.
    /// </summary>
    private bool AddElementOnHitlist(GravityTouchElement hitElement)
    {
        if (this.touchedElements.Contains(hitElement))
        {
            return false;
        }
        // The previous end loses its hit mark only when the chain already holds two or more
        // elements, so the first element stays marked together with the current end.
        if (this.touchedElements.Count > 1)
        {
            this.touchedElements[this.touchedElements.Count - 1].SetHit(false);
        }
        this.touchedElements.Add(hitElement);
        hitElement.SetHit(true);

        ShowHeldText();
        ShowTouchedHints(hitElement);
        GravityBlockerUtils.HintBlockerToBeHit(this.touchedElements);

        return true;
    }
    /// <summary>
    /// True only for the second-to-last element, meaning the drag has moved back onto the previous
    /// element; chains of one element never allow it.
    /// </summary>
    public bool AllowUnTouch(GravityTouchElement hitElement)
    {
        if (this.touchedElements.Count > 1)
        {
            GravityTouchElement lastTouchedElement = this.touchedElements[this.touchedElements.Count - 2];

            if (hitElement == lastTouchedElement)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Pops the chain end, clears its hit mark, refreshes hints for the shorter chain, and updates
    /// the blocker hints, connect sound and held text. An empty chain is left as it is.
    /// </summary>
    public void RemoveLastHitElement()
    {
        if (this.touchedElements.Count == 0)
        {
            return;
        }

        GravityTouchElement hitElement = this.touchedElements[this.touchedElements.Count - 1];
        this.touchedElements.RemoveAt(this.touchedElements.Count - 1);

        hitElement.SetHit(false);
        ShowTouchedHints(hitElement);
        // The removed element's blocker hint is cleared before the hints for the remaining chain
        // are rebuilt.
        GravityBlockerUtils.UnhintBlockerToBeHit(hitElement);
        GravityBlockerUtils.HintBlockerToBeHit(this.touchedElements); 
        PlayConnectSound();
        ShowHeldText();
    }


    public bool CheckForTouchedBomb()
    {
        bool found = false;

        int count = this.touchedElements.Count;
        for (int i = 0; i < count; i++)
        {
            if (this.touchedElements[i].IsBomb())
            {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Returns -1 when the chain is shorter than MIN_ELEMENTS_TOUCHED or holds no bomb; otherwise
    /// it returns the first bomb's GravityBombType as an int.
    /// </summary>
    public int CheckTouchedBombToExplode()
    {
        int out_i = -1;

        if (this.touchedElements.Count < MIN_ELEMENTS_TOUCHED)
        {
            return out_i;
        }

        int count = this.touchedElements.Count;
        for (int i = 0; i < count; i++)
        {
            if (this.touchedElements[i].IsBomb())
            {
                GravityBomb bomb = (this.touchedElements[i].gameObject).GetComponent<GravityBomb>();
                out_i = (int)bomb.GravityBombType;
                break;
            }
        }
        return out_i;
    }

    /// <summary>
    /// When the chain holds at least tileNumberTouched elements, returns the end element if it is a
    /// tile that is free or attached to a blocker with at most 1 hit point; otherwise returns null.
    /// For example, with tileNumberTouched 4 and a chain of 5, an end tile on a blocker with 2 hit
    /// points gives null.
    /// </summary>
    public GravityTouchElement GetElementTouched(int tileNumberTouched)
    {
        if (this.touchedElements.Count >= tileNumberTouched)
        {
            GravityTouchElement touchedElement = this.touchedElements[this.touchedElements.Count - 1];
            
            if (touchedElement.IsTile())
            {
                GravityTile tile = touchedElement.GetComponent<GravityTile>();
                if (tile != null)
                {
                    if (tile.IsAttachedToObstacle())
                    {
                        GravityBlocker blocker = tile.GetAttachedObject().GetComponent<GravityBlocker>();
                        if (blocker.HitPoints > 1)
                        {
                            touchedElement = null;
                        }
                    }
                }
                else
                {
                    touchedElement = null;
                }
                
            }
            else
            {
                touchedElement = null;
            }

            return touchedElement;
        }

        return null;
    }

    public bool AllowTouchBurst()
    {
        return (this.touchedElements.Count >= MIN_ELEMENTS_TOUCHED);
    }

    /// <summary>
    /// Bursts a chain of at least MIN_ELEMENTS_TOUCHED and returns true; any shorter chain is reset
    /// and the method returns false.
    /// </summary>
    public bool TouchReleased()
    {
        if (AllowTouchBurst())
        {
            BurstHitElements();
            return true;
        }
        else
        {
            ResetHitElements();
            return false;
        }
    }

    /// <summary>
    /// Clears every hit mark and empties the chain, restores the sprite colours of the stored
    /// neighbours and hides the held text. It always returns false. nearbyElementStorage keeps its
    /// entries.
    /// </summary>
    public bool ResetHitElements()
    {
        int count = this.touchedElements.Count;
        for (int i = 0; i < count; i++)
        {
            GravityTouchElement h = this.touchedElements[i];
            h.SetHit(false);
        }
        this.touchedElements.Clear();

        count = this.nearbyElementStorage.Count;
        for (int i = 0; i < count; i++)
        {
            GravityTile tile = this.nearbyElementStorage[i].GetComponent<GravityTile>();
            if (tile != null)
            {
                tile.ResetSpriteColors();
            }
        }


        GravityEffectsHandler.Instance.HideHeldText();

        return false;
    }

    /// <summary>
    /// Drops the last reduceCount elements. For example, 5 elements reduced by 2 give loopCount 3
    /// and remove indices 4 and 3. A reduceCount that reaches the chain length does a full reset;
    /// hints are not refreshed here, only the held text.
    /// </summary>
    public void ReduceHitElements(int reduceCount)
    {
        if (reduceCount >= this.touchedElements.Count)
        {
            ResetHitElements();
            return;
        }

        int tElementsCount = this.touchedElements.Count;
        int loopCount = tElementsCount - reduceCount;

        for (int i = tElementsCount - 1; i >= loopCount; i--)
        {
            GravityTouchElement h = this.touchedElements[i];
            this.touchedElements.RemoveAt(i);
            h.SetHit(false);
        }
        ShowHeldText();
    }

    /// <summary>
    /// True for the first two bursts that scored.
    /// </summary>
    private bool MovesWithinTutorial()
    {
        return this.cubeComboCounter < 2;
    }

    /// <summary>
    /// Posts tutorial event 1 with the chain size as amount, but only during those first bursts.
    /// </summary>
    private void UpdateTutorial(int touchedCount)
    {
        if (MovesWithinTutorial())
        {
            Parameters data = new Parameters();
            data.PutExtra("event", 1);
            data.PutExtra("amount", touchedCount);
            EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, data);
        }
    }

    /// <summary>
    /// Empties the chain from the end; each live, active tile in it is deactivated and then
    /// destroyed together with the others. Non-tiles and inactive or destroyed entries are dropped
    /// without being destroyed.
    /// </summary>
    public void ConvertElementToBomb()
    {
        int totalElementsCollected = this.touchedElements.Count;

        UpdateTutorial(totalElementsCollected);

        List<GravityTouchElement> destroyedCubes = new List<GravityTouchElement>();
        for (int i = totalElementsCollected - 1; i >= 0; i--)
        {
            GravityTouchElement h = this.touchedElements[i];
            this.touchedElements.RemoveAt(i);
            if (h.gameObject.activeSelf && !h.Destroyed && h.IsTile())
            {
                GravityTile tile = h.GetComponent<GravityTile>();
                tile.StopAnimations();
                h.gameObject.SetActive(false);
                destroyedCubes.Add(h);
            }
        }
        GravityUtils.DestroyTiles(destroyedCubes);
        SoundManager.Instance.PlaySFX("spawn_bomb", 0, 1);
    }

    /// <summary>
    /// Resolves a released chain. Chain tiles play their release animation, touched bombs trigger,
    /// and the tiles and bombs they reach are collected without duplicates. Everything hit is
    /// reported, scored and destroyed, and the chain ends empty. Because the end element is read
    /// first, the chain must not be empty. Returns whether the chain held a bomb.
    /// </summary>
    private bool BurstHitElements()
    {
        bool hasBomb = false;
        int touchedElementsCount = this.touchedElements.Count;

        UpdateTutorial(touchedElementsCount);

        // The end object and its position are captured before the loop empties the chain; they are
        // the release target and where the score appears.
        GameObject lastObject = this.touchedElements[touchedElements.Count - 1].gameObject;
        bool isBoosterBomb = GamePlayManager.Instance.GetBombHandler().AllowBomb(this.touchedElements.Count);
        float lastPositionX = lastObject.transform.position.x;
        float lastPositionY = lastObject.transform.position.y;

        List<GravityTouchElement> bombs = new List<GravityTouchElement>();
        List<GravityTouchElement> blasts = new List<GravityTouchElement>();
        List<GravityTouchElement> explodedBombs = new List<GravityTouchElement>();
        List<GravityTouchElement> explodedBlocks = new List<GravityTouchElement>();

        // The tile returned here, if any, is the one chain tile marked ForceDestroy, even when it
        // sits on an obstacle.
        GravityTouchElement tutTile = GetElementTouched(GravityInGame.GamePlayVariables.BombMinCubeRequirement);
        GravityTile minReqTile = (tutTile != null) ? tutTile.gameObject.GetComponent<GravityTile>() : null;

        // Spreads the release over about half a second, clamped between 0.05 and 0.1 per step. 3
        // elements give 0.167, clamped to 0.1; 8 give 0.0625; 20 give 0.025, clamped to 0.05.
        // Delay is cascadeDelay * i, so the first touched element starts at once.
        float cascadeDelay = Mathf.Clamp(0.5f / this.touchedElements.Count, 0.05f, 0.1f);
        float moveValue = 1.75f;

        if (this.touchedElements.Count > 0)
        {
            // The release drift is mirrored when the chain starts left of x = 0.
            if (this.touchedElements[0].transform.position.x < 0f)
            {
                moveValue = -1.75f;
            }
        }

        // Walking backwards empties the chain from its end as each element is handled.
        for (int i = touchedElementsCount - 1; i >= 0; i--)
        {
            GravityTouchElement blockedTile = this.touchedElements[i];

            blockedTile.SetHit(false);
            this.touchedElements.RemoveAt(i);

            if (!blockedTile.gameObject.activeSelf || blockedTile.Destroyed)
            {
                continue;
            }

            // Every live tile counts as blasted, but a tile attached to an obstacle plays no
            // release animation unless it is minReqTile.
            if (blockedTile.IsTile())
            {
                blasts.Add(blockedTile);
                GravityTile tile = blockedTile.GetComponent<GravityTile>();
                if (!tile.IsAttachedToObstacle() || tile == minReqTile)
                {
                    tile.ForceDestroy = (tile == minReqTile);
                    tile.ReleaseCubeAnimation(cascadeDelay * i, moveValue, isBoosterBomb, lastPositionX, lastPositionY);
                }
                else
                {
                    blockedTile.SetHit(false);
                }
            }
            else if (blockedTile.IsBomb())
            {
                bombs.Add(blockedTile);
                GravityEffectsHandler.Instance.ShowCubeFX(blockedTile, true);

                hasBomb = true;
            }
        }

        GamePlayManager.Instance.NotifyTouchedObjects(blasts);

        // trigger the bombs at this point.
        int bombCount = bombs.Count;
        // Each touched bomb returns the elements it reaches. Tiles not already blasted go into
        // explodedBombs, and bombs not already touched go into explodedBlocks, so nothing is
        // listed twice.
        for (int i = 0; i < bombCount; i++)
        {
            GravityBomb bomb = bombs[i].transform.GetComponent<GravityBomb>();
            List<GravityTouchElement> otherElements = bomb.TriggerBomb();

            int count = otherElements.Count;
            for (int j = 0; j < count; j++)
            {
                GravityTouchElement element = otherElements[j];
                if (element.IsTile())
                {
                    if (explodedBombs.Contains(element) == false && blasts.Contains(element) == false)
                    {
                        explodedBombs.Add(element);
                    }
                }
                else if (element.IsBomb())
                {
                    if (explodedBlocks.Contains(element) == false && bombs.Contains(element) == false)
                    {
                        explodedBlocks.Add(element);
                    }
                }
            }
        }
        // Both lists are passed by ref, and the two loops below filter them again against the
        // touched bombs and blasted tiles after the call.
        GravityUtils.TriggerBombs(ref explodedBlocks, ref explodedBombs);

        // removing the repeating elements from the exploded lists.
        int count1 = explodedBlocks.Count;
        for (int i = count1 - 1; i >= 0; i--)
        {
            if (bombs.Contains(explodedBlocks[i]))
            {
                explodedBlocks.RemoveAt(i);
            }
        }

        int count2 = explodedBombs.Count;
        for (int i = count2 - 1; i >= 0; i--)
        {
            if (blasts.Contains(explodedBombs[i]))
            {
                explodedBombs.RemoveAt(i);
            }
        }

        // removing cubes being affected by double bombs.
        int count3 = explodedBlocks.Count;
        // Bombs reporting double-triggered activity are dropped, so they are not checked, scored
        // or destroyed by this burst.
        for (int i = count3 - 1; i >= 0; i--)
        {
            GravityBomb bomb = explodedBlocks[i].GetComponent<GravityBomb>();
            if (bomb.IsDoubleTriggeredActive())
            {
                explodedBlocks.RemoveAt(i);
            }
        }

        GravityEffectsHandler.Instance.ShowCubeStarEffect(blasts, true, 0f, 0.05f);
        GravityEffectsHandler.Instance.ShowCubeStarEffect(explodedBombs, true, 0f, 0.05f);

        // The union of blasted tiles, bomb-hit tiles, touched bombs and chained bombs is what
        // objectives and blockers are checked against.
        List<GravityTouchElement> connectedChain = new List<GravityTouchElement>();
        connectedChain.AddRange(blasts);
        connectedChain.AddRange(explodedBombs);
        connectedChain.AddRange(bombs);
        connectedChain.AddRange(explodedBlocks);
        GamePlayManager.Instance.CheckHitObjects(connectedChain);
        connectedChain.Clear();

        // Blast effects.
        int nBlasts = blasts.Count;
        int nExplodedBombs = explodedBombs.Count;
        // Counts both the touched bombs and the bombs they set off.
        int nBombs = bombs.Count + explodedBlocks.Count;

        if (nBombs > 0)
        {
            GravityEffectsHandler.Instance.ShowBombTextFX(nBombs);
        }

        // Log and scoring.
        GamePlayMetrics.Instance.LogTilesCollected(blasts);
        GamePlayMetrics.Instance.LogTilesCollected(explodedBombs);

        int scorePigment = GravityScoreData.Instance.GetScore("cubeScore");
        int scoreBombed = GravityScoreData.Instance.GetScore("bombedCubeScore");
        int threeBomb = 3; // magic constant.

        // total = cubeScore * blasts + bombedCubeScore * (bomb-hit tiles + bombs), plus
        // threeBombBlast for exactly 3 bombs or (bombs - 3) * 4AndUpBombBlast for more. For
        // example, with scores 10 and 20 and 100 per extra bomb, 5 blasts, 4 hit tiles and 4 bombs
        // give 50 + 160 + 100 = 310.
        int scoreFactorPigments = scorePigment * nBlasts;
        int scoreFactorBlasts = scoreBombed * (nExplodedBombs + nBombs);
        int scoreFactorBombCombos = (nBombs == threeBomb) ? 
                                        GravityScoreData.Instance.GetScore("threeBombBlast") : 0;
        int comboLongCount = (nBombs > threeBomb) ? ((nBombs - threeBomb) * 
                                        GravityScoreData.Instance.GetScore("4AndUpBombBlast")) : 0;

        int totalScore = scoreFactorPigments + scoreFactorBlasts + scoreFactorBombCombos + comboLongCount;

        // Read before the destroy calls below, while the end object is still in place.
        Vector3 endPosition = lastObject.transform.position;
        GravityUtils.DestroyTiles(blasts);
        GravityUtils.DestroyTiles(explodedBombs);
        GravityUtils.DestroyBombs(bombs);
        GravityUtils.DestroyBombs(explodedBlocks);

        bombs.Clear();
        this.touchedElements.Clear();

        GravityEffectsHandler.Instance.HideHeldText();

        // One distance-free connecting charge is used up per burst.
        if (this.unliConnection > 0)
        {
            this.unliConnection -= 1;
        }

        // Only bursts that scored advance the tutorial counter.
        if (totalScore > 0)
        {
            this.cubeComboCounter += 1;
        }

        if (isBoosterBomb)
        {
            // Booster bomb bursts place the score half a unit further left.
            endPosition.x -= 0.5f;
        }

        GravityInGame.GamePlayVariables.UpdateLastPosition(endPosition);
        GamePlayMetrics.Instance.AddScore(totalScore, endPosition);

        return hasBomb;
    }

    /// <summary>
    /// Cancels the ongoing touch through GamePlayManager when the removed tile is in the chain, and
    /// then unregisters the tile.
    /// </summary>
    public void RemoveTile(GravityTile tile)
    {
	    if(this.touchedElements.Contains(tile))
	    {
            GamePlayManager.Instance.TouchCancelled();
	    }

        RemoveFromLists(tile);
    }

    /// <summary>
    /// Unregisters a tile from allTiles and from the hint handler, then forces the hints to reset.
    /// Emptying nearbyElementStorage keeps ResetHitElements from recolouring stale neighbours, the
    /// removed tile included.
    /// </summary>
    public void RemoveFromLists(GravityTile tile)
    {
        this.allTiles.Remove(tile);

        this.nearbyElementStorage.Clear();

        this.hintHandler.RemoveFromAllElementList(tile);
        this.hintHandler.RemoveFromHintList(tile);
        this.hintHandler.ForceResetHint();
    }

    #endregion
    #region Animation and Sounds
    /// <summary>
    /// The sound index is the chain length minus one, so adding a third element plays index 2. It
    /// plays only when the index differs from the last one played, and the same index twice in a
    /// row stays silent.
    /// </summary>
    private void PlayConnectSound()
    {
        this.curTouchedElementCount = this.touchedElements.Count - 1;
        if (this.oldTouchedElementCount != this.curTouchedElementCount)
        {
            ConnectSFX(this.curTouchedElementCount);
            this.oldTouchedElementCount = this.curTouchedElementCount;
        }
    }

    /// <summary>
    /// Stops the hint timer, restores the tile's sprite colours and plays animation slot 3 for the
    /// length of that clip before returning to "dragon_idle_wings". The element must carry a
    /// GravityTile, which AddHitElement ensures by calling this only for tiles.
    /// </summary>
    private void AnimationOnConnect(GravityElement element)
    {
        Animation bodyAnimation = null;
        AnimationState touchedHintClip = null;
        string[] animatedItems = null;

        GravityTileAnimation gTileAnim = element.GetComponentInChildren<GravityTileAnimation>();
        if (gTileAnim != null)
        {
            bodyAnimation = gTileAnim.GetAnimBody();
            animatedItems = gTileAnim.GetAnimationString();
            // Animation slot 3 is looked up by name to get the clip length used as the play time.
            touchedHintClip = bodyAnimation[animatedItems[3]];
        }

        GamePlayManager.Instance.GetHintHandler().ForceStopHintTimer();

        GravityTile tile = element.GetComponent<GravityTile>();
        tile.ResetSpriteColors();

        if (gTileAnim != null && touchedHintClip != null)
        {
            gTileAnim.PlayAnimationTimed(3, touchedHintClip.length, false, "dragon_idle_wings");
        }
    }

    private void ConnectSFX(int tileNumber)
    {
        string sound = GravityTileUtils.GetTileSound(tileNumber);

        SoundManager.Instance.PlaySFX(sound, 0, 1);
    }


    #endregion
    #region Booster Handling

    /// <summary>
    /// Linear search of the chain.
    /// </summary>
    public bool IsTouched(GravityTouchElement touchElement)
    {
        return this.touchedElements.Contains(touchElement);
    }

    /// <summary>
    /// Turns a tapped free tile into a bomb with the active booster. Bomb type is AREA_BOMB, or
    /// CROSS_BOMB for LIMESTONE and COLOR_BOMB for MAGIC_DUST. The booster is spent, the tile
    /// destroyed, and the bomb created at its local position with its tile type. In a booster
    /// tutorial only the focused tagged element is accepted, and the new bomb keeps that tutorial
    /// data.
    /// </summary>
    public void BoosterTriggered(GravityTouchElement element)
    {
        if (!GravityBoosterHandler.Instance.HasActiveCubeBooster())
        {
            return;
        }

        if (element == null)
        {
            return;
        }

        GravityTile tile = element.gameObject.GetComponent<GravityTile>();
        if (tile == null)
        {
            return;
        }

        // A tile on an obstacle or already destroyed plays the error sound and uses no booster.
        if (tile.IsAttachedToObstacle() || tile.Destroyed)
        {
            GravityBoosterHandler.PlayErrorSound();
            return;
        }

        if (!GravityBoosterHandler.Instance.CheckActiveBoosterAvailable())
        {
            return;
        }
        GravityBoosterTracker usedBooster = GravityBoosterHandler.Instance.GetActiveTracker();

        bool tutorialBooster =  TutorialHandler.Instance.IsTutorialBoosterActive();
        string boosterKeystring = usedBooster.BoosterKeyName;
        if (tutorialBooster)
        {
            // Elements whose tutorialTag differs from the focused booster tag are ignored without
            // any feedback.
            int boosterTag = TutorialHandler.Instance.tagFocusedBooster;
            if (element.tutorialTag != boosterTag)
            {
                return;
            }

            Parameters data = new Parameters();
            // Tutorial event numbers: 2 for WHIRLWIND, 3 for LIMESTONE and 4 for MAGIC_DUST; other
            // booster types post the event without an event number.
            if (usedBooster.BoosterType == BoosterConstants.MainGameBoosterType.WHIRLWIND)
            {
                data.PutExtra("event", 2);
            }
            else if (usedBooster.BoosterType == BoosterConstants.MainGameBoosterType.LIMESTONE)
            {
                data.PutExtra("event", 3);
            }
            else if (usedBooster.BoosterType == BoosterConstants.MainGameBoosterType.MAGIC_DUST)
            {
                data.PutExtra("event", 4);
            }

            data.PutExtra("amount", 1);
            EventBroadcaster.Instance.PostEvent(EventNames.TUTORIAL_EVENT, data);
        }
        // Tutorial data, position and tile type are read before ConvertElementToBomb deactivates
        // and destroys the element.
        bool tutorialObject = element.isTutorialObject;
        int tutorialTag = element.tutorialTag;
        Vector3 position = element.transform.localPosition;
        TileType tileType = element.GetComponent<GravityTile>().GravityTileType;
        BombType bType = BombType.AREA_BOMB;
        bool isCollectable = false;


        if (usedBooster.BoosterType == BoosterConstants.MainGameBoosterType.LIMESTONE)
        {
            bType = BombType.CROSS_BOMB;
        }
        else if (usedBooster.BoosterType == BoosterConstants.MainGameBoosterType.MAGIC_DUST)
        {
            bType = BombType.COLOR_BOMB;
        }
	    
        // The chain is replaced by just this element, so ConvertElementToBomb destroys only it.
        this.touchedElements.Clear();
        this.touchedElements.Add(element);

        // With no booster stock left outside a tutorial, a gold deduction of 10 is shown at the
        // tile.
        if(usedBooster.TotalAmount == 0 && !tutorialBooster)
        {
            GravityEffectsHandler.Instance.ShowGoldDeductFX(element.transform.position, 10);
        }

        if (AnalyticsManager.IsReleaseBuild)
        {
            // Free booster use is reported only in release builds and outside booster tutorials.
            if (PlayerInventory.GetFreeBooster(boosterKeystring) > 0 && !TutorialHandler.Instance.IsTutorialBoosterActive())
            {
                int level = LevelProgressionManager.Instance.GetCurrentLevel();
                AnalyticsManager.Instance.GetAnalytics().UsedFreeBooster(level, 1, PELRODORAnalytics.FreeBoosterUsedType.UserTriggered);
            }
        }

        GravityBoosterHandler.Instance.UseActiveBooster();

        ConvertElementToBomb();

        GamePlayManager.Instance.GetBombHandler().CreateBomb(position, tileType, bType, isCollectable);

        if (TutorialHandler.Instance.IsTutorialBoosterActive())
        {
            // The newest bomb is taken to be the last one in the bomb handler's list.
            List<GravityBomb> bombList = GamePlayManager.Instance.GetBombHandler().GetAllBombs();
            if (bombList.Count > 0)
            {
                GravityBomb bomb = bombList[bombList.Count - 1];
                bomb.isTutorialObject = tutorialObject;
                bomb.tutorialTag = tutorialTag;
            }
        }

        bool tutorialBoosterFlag = TutorialHandler.Instance.IsTutorialBoosterActive();

        // log booster used.
        GamePlayMetrics.Instance.LogBoosterUsed();
        GamePlayMetrics.Instance.LogIngameBoosterUsed(usedBooster.BoosterType, tutorialBoosterFlag);
        EventBroadcaster.Instance.PostEvent(EventNames.TRIGGER_BOOSTER_HUD_UPDATE);
    }

    #endregion

    #region Blocker Handling

    /// <summary>
    /// Only tiles attached to an obstacle react, by passing that blocker to the blocker handler;
    /// clicks on free tiles do nothing.
    /// </summary>
    public void TileClicked(GravityTile tile)
    {
        if (tile.IsAttachedToObstacle())
        {
            GravityBlocker blocker = tile.GetAttachedObject().GetComponent<GravityBlocker>();
            GamePlayManager.Instance.GetBlockerHandler().BlockerClicked(blocker);
            return;
        }
    }

    #endregion

    #region Scrolling Methods

    /// <summary>
    /// True while distance-free connecting has charges and the chain holds at most
    /// unliConnectionTileLimit elements.
    /// </summary>
    public bool IsUnliConnectActive()
    {
        bool allow = this.unliConnection > 0 && this.touchedElements.Count <= this.unliConnectionTileLimit;
        return allow;
    }

    /// <summary>
    /// Chain-length indexes used by PlayConnectSound; the old value persists between chains.
    /// </summary>
    private int oldTouchedElementCount;
    private int curTouchedElementCount;

    /// <summary>
    /// Shows the chain count at the chain end, or at the origin when the chain is empty, only while
    /// a tutorial is active.
    /// </summary>
    private void ShowHeldText()
    {
        if (!TutorialHandler.Instance.IsTutorialActive())
        {
            return;
        }

        Vector3 endPosition = Vector3.zero;
        int count = this.touchedElements.Count;
        if (count > 0)
        {
            endPosition = this.touchedElements[count-1].transform.position;
        }

        GravityEffectsHandler.Instance.ShowHeldText(count, endPosition);
    }

    /// <summary>
    /// Rebuilds the touch hints for the whole chain. Neighbours of the chain play the touch-hint
    /// animation in step and are lightened, and chain tiles are lightened too. Outside restricted
    /// tutorials every other live element is dimmed: non-hinted tiles stop their hint animation and
    /// darken, and bombs outside the chain lose their colour. hitelement itself is not read.
    /// </summary>
    public void ShowTouchedHints(GravityTouchElement hitelement)
    {
        List<GravityTouchElement> thisHintedElements = GravityHintUtils.GetNearbyElementsV2(this.touchedElements);

        // ResetTouchHints reads the chain end, so the chain must not be empty when this runs.
        ResetTouchHints(thisHintedElements);

        this.nearbyElementStorage.Clear();
        // The old list is emptied before the reference is replaced, so nearbyElementStorage and
        // thisHintedElements are the same list afterwards.
        this.nearbyElementStorage = thisHintedElements;

        Animation bodyAnimation = null;
        AnimationState touchedHintClip = null;

        if (this.nearbyElementStorage.Count > 0)
        {
            string[] animatedItems;

            GravityTouchElement currentTouch = this.nearbyElementStorage[this.nearbyElementStorage.Count - 1];

            if (((Component)currentTouch).GetComponentInChildren<GravityTileAnimation>() != null)
            {
                bodyAnimation = ((Component)currentTouch).GetComponentInChildren<GravityTileAnimation>().GetAnimBody();
                animatedItems = ((Component)currentTouch).GetComponentInChildren<GravityTileAnimation>().GetAnimationString();

                if (bodyAnimation != null)
                {
                    // The hint clip comes from the last neighbour only, and its current playback
                    // time is used to start every neighbour at the same point.
                    touchedHintClip = bodyAnimation[animatedItems[2]];
                }
            }


            for (int i = 0; i < thisHintedElements.Count; i++)
            {
                GravityTile tile = thisHintedElements[i] as GravityTile;

                GravityTileAnimation gTileAnim = ((Component)thisHintedElements[i]).GetComponentInChildren<GravityTileAnimation>();
                if (gTileAnim != null && touchedHintClip != null)
                {
                    gTileAnim.PlayTouchHintAnimations(touchedHintClip.time);
                    tile.LightenTile();
                }
                else
                {

                    // Neighbours without an animation component have their tile animation switched
                    // on, then the clip is looked up again on the element and played.
                    foreach (GravityTouchElement element in this.nearbyElementStorage)
                    {
                        if (element == thisHintedElements[i] && tile != null)
                        {
                            element.gameObject.GetComponent<GravityTile>().SetAnimationActive(true);
                            gTileAnim = ((Component)element).GetComponentInChildren<GravityTileAnimation>();

                            if (gTileAnim != null)
                            {
                                gTileAnim.enabled = true;
                                bodyAnimation = gTileAnim.GetAnimBody();
                                animatedItems = gTileAnim.GetAnimationString();

                                if (bodyAnimation != null)
                                {
                                    touchedHintClip = bodyAnimation[animatedItems[2]];
                                }

                                gTileAnim.PlayTouchHintAnimations(touchedHintClip.time);
                            }
                        }
                    }
                }
            }

            // Chain elements lacking an animation component are looked up among the neighbours and
            // have their tile animation switched on, and every chain tile is lightened.
            for (int i = 0; i < this.touchedElements.Count; i++)
            {
                GravityTileAnimation gTileAnim = ((Component)this.touchedElements[i]).GetComponentInChildren<GravityTileAnimation>();
                if (gTileAnim == null)
                {
                    foreach (GravityTouchElement element in this.nearbyElementStorage)
                    {
                        if (element == this.touchedElements[i] && element is GravityTile)
                        {
                            element.gameObject.GetComponent<GravityTile>().SetAnimationActive(true);
                            gTileAnim = ((Component)this.touchedElements[i]).GetComponentInChildren<GravityTileAnimation>();
                            if (gTileAnim != null)
                            {
                                gTileAnim.enabled = true;
                            }
                        }
                    }
                }

                GravityTile tile = this.touchedElements[i] as GravityTile;
                if (tile != null)
                {
                    tile.LightenTile();
                }
            }
        }

        /* The goal here is to not impose restrictions to players while they play the tutorial,
         * since we can just rely of the tutorial restrictions to teach strategies to players.
         * 
         * */
        if (TutorialHandler.Instance.IsTutorialActive() && 
            !TutorialHandler.Instance.ignoreTag)
        {
            // Don't remove this return statement. 
            // This lets tutorials control the touch effect in a special manner.
            return;
        }


        // Get hinted elements and unhinted elements here.
        List<GravityTouchElement> unhintedElements = GravityHintUtils.GetUnhintedElements(thisHintedElements);
        // Every bomb known to the element handler is added unless already listed, hinted or not,
        // so the loop below turns off every bomb outside the chain.
        List<GravityElement> boms = GravityElementHandler.Instance.Elements;

        foreach (GravityElement element in boms)
        {
            GravityTouchElement te = element.gameObject.GetComponent<GravityTouchElement>();
 
            if (!unhintedElements.Contains(te))
            {
                if (te != null && te.IsBomb())
                    unhintedElements.Add(te);
            }
        }

        foreach (GravityTouchElement element in unhintedElements)
        {
            // Destroyed elements are left untouched.
            if (element.Destroyed)
            {
                continue;
            }

            if (!this.touchedElements.Contains(element))
            {
                GravityTile tile = element as GravityTile;

                if (tile != null)
                {
                    tile.SetAnimationActive(true);
                    GravityTileAnimation gTileAnim = ((Component)tile).GetComponentInChildren<GravityTileAnimation>();
                    if (gTileAnim != null)
                    {
                        gTileAnim.enabled = true;
                        gTileAnim.ResetTouchHintAnimation();
                        gTileAnim.StopTouchHintAnimation();
                    }
                    tile.DarkenTile();
                }
                else
                {
                    GravityBomb bomb = element as GravityBomb;
                    if (bomb != null)
                    {
                        bomb.ToggleBombColor(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turn off touch effect animations for elements being hinted.
    /// </summary>
    /// <param name="hintedElements">List of elements being hinted.</param>
    public void ResetTouchHints(List<GravityTouchElement> hintedElements)
    {
        // Compares by name, so any hinted element named like the chain end is skipped. Every other
        // hinted element is cast to GravityTile without a check, which means the neighbours passed
        // in must all be tiles. Each one has its scale reset, its animation switched on and its
        // sprite hidden.
        GravityTouchElement lastTouched = this.touchedElements[this.touchedElements.Count - 1];

        foreach (GravityTouchElement element in hintedElements)
        {
            GravityTile tile = element as GravityTile;

            if (element.name != lastTouched.name)
            {

                tile.GetAnimation().ResetScale();
                tile.SetAnimationActive(true);
                tile.SetSpriteVisibility(false);

            }
        }
    }

    /// <summary>
    /// On pause start, darkens every live tile and turns every live bomb's colour off, skipping
    /// null and destroyed elements.
    /// </summary>
    public void MakeTileStaticOnPause()
    {
        List<GravityElement> boms = GravityElementHandler.Instance.Elements;
        int count = boms.Count;

        for (int i = 0; i < count; i++)
        {
            GravityElement element = boms[i];

            if (element == null)
            {
                continue;
            }
            if (element.Destroyed)
            {
                continue;
            }

            GravityTile tile = element as GravityTile;
            if (tile != null)
            {
                tile.DarkenTile();
            }
            else
            {
                GravityBomb bomb = element as GravityBomb;
                if (bomb != null)
                {
                    bomb.ToggleBombColor(false);
                }

            }
        }
    }

    /// <summary>
    /// Undoes the touch hints on all live elements: tiles get their shade, hint animation and scale
    /// reset, with the hint animation stopped shortly afterwards, bombs get their colour back, and
    /// blockers hide their touch hints. Called when pause ends and before shuffles.
    /// </summary>
    public void HideTouchedHints()
    {
        List<GravityElement> boms = GravityElementHandler.Instance.Elements;
        long count = boms.Count;

        for (int i = 0; i < count; i++)
        {
            GravityElement element = boms[i];

            if (element == null)
            {
                continue;
            }
            if (element.Destroyed)
            {
                continue;
            }

            GravityTile tile = element as GravityTile;
            if (tile != null)
            {
                tile.ResetTileShade();

                GravityTileAnimation clip = tile.gameObject.GetComponentInChildren<GravityTileAnimation>();
                if (clip != null)
                {
                    clip.ResetTouchHintAnimation();
                    clip.ResetScale();
                    StartCoroutine(StopClip(tile));
                }

            }
            else
            {
                GravityBomb bomb = element as GravityBomb;
                if (bomb != null)
                {
                    bomb.ToggleBombColor(true);
                }
            }

        }

        List<GravityBlocker> blockers = GamePlayManager.Instance.GetBlockerHandler().GetBlockers();
        if (blockers.Count > 0)
        {
            GravityBlockerUtils.HideTouchHint(blockers);
        }
    }

    /// <summary>
    /// Stops the tile's hint animation after 0.01 seconds; the tile is checked again because it can
    /// be destroyed during the wait.
    /// </summary>
    IEnumerator StopClip(GravityTile tile)
    {
        yield return new WaitForSeconds(0.01f);

        if (tile != null && !tile.Destroyed)
        {
            GravityTileAnimation clip = tile.gameObject.GetComponentInChildren<GravityTileAnimation>();
            if (clip != null)
            {
                clip.StopTouchHintAnimation();
            } 
        }
    }

    /// <summary>
    /// Clears the touch hints and plays the shuffle effect before GravityHintUtils rearranges the
    /// tracked tiles.
    /// </summary>
    public void ShuffleTiles()
    {
        HideTouchedHints();
        GravityEffectsHandler.Instance.ShowShuffleFX();

        GravityHintUtils.ShuffleTiles(this.allTiles);
    }

    /// <summary>
    /// Handles the shuffle event by re-dropping tiles. Hints are cleared first, even when the
    /// shuffle is then refused. During scrolling or while physics or touch are delayed, the hint is
    /// only re-armed quickly (2 or 1.5 seconds) and nothing is dropped.
    /// </summary>
    public void ShuffleByRedrop()
    {
        if (!GamePlayManager.Instance.AllowInput())
        {
            return;
        }

        HideTouchedHints();

        if (GravityInGame.GamePlayVariables.IsScrolling)
        {
            this.hintHandler.QuickResetHint(2f);
            return;
        }

        if (GravityElementHandler.Instance.CheckPhysicsDelayed() || GameInput.TouchDelayed)
        {
            this.hintHandler.QuickResetHint(1.5f);
            return;
        }
        GamePlayMetrics.Instance.LogShakeUsed();
        EventBroadcaster.Instance.PostEvent(EventNames.UI_ON_DISABLE_ADD_MOVES_ON_SHUFFLE);

        GravityEffectsHandler.Instance.ShowShuffleFX();

        // Non-scrolling levels use area 0 when choosing candidates from the starting elements.
        int areaId = GravityInGame.GamePlayVariables.HasScrollArea ?
            GravityInGame.GamePlayVariables.currentScrollArea : 0;

        List<GravityElement> candidates =
            GravityTileUtils.DetermineCandidatesForShuffle(this.elementsAtStart, areaId);

        DC_CubesControl balanceType = this.CubesControl;
        if (this.shuffleArrangementEnabled)
        {
            // With shuffle arrangement on, any mode other than ADJUST_POSITION or
            // ADJUST_POSITION_TYPE is upgraded to ADJUST_POSITION_TYPE.
            if (balanceType != DC_CubesControl.ADJUST_POSITION
                && balanceType != DC_CubesControl.ADJUST_POSITION_TYPE)
            {
                balanceType = DC_CubesControl.ADJUST_POSITION_TYPE;
            }
        }

        GravityTileDifficultyControl.RedropTiles(candidates, this.spawnAreas, SLOW_LANDING_PERCENT, balanceType);

        // Track # of shuffles
        int shuffleCount = GravityAnalytics.Instance.GetIntData(GravityAnalyticsKeys.SHUFFLE_COUNT);
        // The stored shuffle count goes up by one per accepted shuffle.
        ++shuffleCount;
        GravityAnalytics.Instance.SetData(GravityAnalyticsKeys.SHUFFLE_COUNT, shuffleCount);

        // Posts DISALLOWHINTS if hints were allowed, so hints stay off while the re-dropped tiles
        // land.
        SetSlowTiles(false);
    }

    /// <summary>
    /// Collect random x amount of cubes.
    /// </summary>
    /// <param name="cParams">Parameters for extra data</param>
    public void CollectRandomCubes(Parameters cParams)
    {
        int cubeAmount = cParams.GetIntExtra("cubeAmount", 0);
        // cubeAmount defaults to 0 when the extra is missing, which asks for no tiles.
        List<GravityTile> tiles = GravityTileUtils.GetRandomFreeTiles(cubeAmount);

        List<GravityTouchElement> elements = new List<GravityTouchElement>();

        for (int i = 0; i < tiles.Count; i++)
        {
            GravityTile tile = tiles[i];

            elements.Add(tile as GravityTouchElement);
            tile.StartTileHitEffects(false, 0, 0, 0);
        }

        // When any tile is returned, the last one is read to place the
        // score. cubeScore is multiplied by the requested cubeAmount, not by the number of tiles
        // actually found.
        if (elements.Count > 0)
        {
            GravityInGame.GamePlayVariables.UpdateLastPosition(elements[elements.Count - 1].gameObject);
        }
        // Objectives are checked and collection is logged before the tiles are destroyed.
        GamePlayManager.Instance.CheckHitObjects(elements);
        GamePlayMetrics.Instance.LogTilesCollected(elements);
        GravityUtils.DestroyTiles(elements);

        int cubeScore = GravityScoreData.Instance.GetScore("cubeScore");
        cubeScore = cubeScore * cubeAmount;
        GamePlayMetrics.Instance.AddScore(cubeScore);
        // The refill is delayed 0.3 seconds after the collected tiles are removed.
        GamePlayManager.Instance.FillGravityLevelDelayed(0.3f);
    }

    /// <summary>
    /// Convert aligned tiles to be converted into another cube type.
    /// </summary>
    /// <param name="cParams">Parameters for extra data</param>
    public void ConvertGachaCubes(Parameters cParams)
    {
        // Serves both the row and column gacha events. The line position comes as integers,
        // "horizontal" defaults to 1 (true) and width defaults to 1.
        int x = cParams.GetIntExtra("posX", 0);
        int y = cParams.GetIntExtra("posY", 0);
        bool isHorizontal = cParams.GetIntExtra("horizontal", 1) == 1;
        float width = cParams.GetFloatExtra("width", 1);

        TileType toCube = (TileType)cParams.GetIntExtra("cubetype", 0);

        List<GravityTile> tiles = GravityTileUtils.GetAlignedTiles(new Vector3(x, y, 0), width, isHorizontal);

        // Every aligned tile receives the same TileData for the requested type; "cubetype"
        // defaults to type 0.
        TileData data = TileDataHandler.Instance.GetData(toCube);

        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].Data = data;
        }
    }

    /// <summary>
    /// After a passed level with flyAtEnding set, starts every tracked tile's end effects, empties
    /// allTiles and plays the fly-away sound.
    /// </summary>
    public void LevelEnded()
    {
        if (flyAtEnding && GameEndHandler.Instance.HasPassedLevel())
        {
            /* Get all tiles and have them fly off */
            int count = this.allTiles.Count;
            // Walking backwards means each Remove takes the last entry and leaves the unvisited
            // entries in place.
            for (int i = count - 1; i >= 0; i--)
            {
                GravityTile tile = this.allTiles[i];
                tile.StartLevelEndEffects();
                this.allTiles.Remove(tile);
            }
            SoundManager.Instance.PlaySFX("cubes_flyaway", 0, 1);
        }
    }

	#endregion
	#region Auto Check Stuff
    
    /// <summary>
    /// Every GENERATION_DISTANCE_Y seconds, asks GravityTileUtils for the first chain index that is
    /// no longer connected. It then removes the marker and the chain element from the end down to
    /// that index. For example, a chain of 6 broken at index 3 loses indices 5, 4 and 3 and keeps 3
    /// elements.
    /// </summary>
    public void CheckConnectedTiles()
    {
        checkDistanceTimer -= Time.deltaTime;
        if (checkDistanceTimer > 0)
        {
            return;
        }
           
        // The timer is reset before the chain is tested, so an empty chain still waits a full
        // interval.
        checkDistanceTimer = GENERATION_DISTANCE_Y;

        if (this.touchedElements == null || this.touchedElements.Count <= 0)
        {
            return;
        }

        int missTouchedIndex = GravityTileUtils.CheckTilesConnected(this.touchedElements);
        // A negative index or one past the chain leaves the chain unchanged.
        if (missTouchedIndex >= 0 && missTouchedIndex < this.touchedElements.Count)
        {
            int total = this.touchedElements.Count;
            for (int i = total - 1; i >= missTouchedIndex; i--)
            {
                // Each marker is removed while its element is still in the chain, before
                // RemoveLastHitElement pops it.
                GamePlayManager.Instance.GetMarkerHandler().RemoveLastMarker(this.touchedElements);
                RemoveLastHitElement();
            }

            // Hints are rebuilt from the new end only if something remains.
            if (this.touchedElements.Count > 0)
            {
                ShowTouchedHints(this.touchedElements[this.touchedElements.Count - 1]);
            }
        }
    }

    #endregion
}
