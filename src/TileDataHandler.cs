/*
 * Keeps one inactive template object per tile type as children of this object and picks templates
 * at random by weight. SetupTileData loads each named prefab from Resources, numbers its TileType
 * by position, and widens its connect radius when the longer-range permanent booster is owned. It
 * also builds two dictionaries: raw weights, and cumulative upper bounds between 0 and 1.
 * GetRandomData samples against the bounds, ReduceData drops types no longer on the board and
 * renormalises, and ForceAddData appends a zero-weight template. TileData.OnDestroy calls
 * DestroyedTileData, so destroyed templates leave the list and both dictionaries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
// This class can help to set up the data for each level
public class TileDataHandler : MonoBehaviour
{
    // The directory to find the data
    private const string TILE_DATA_DIRECTORY = "Prefabs/TileDataPrefabs/";
    private const string TILE_REFERENCES_DIRECTORY = "Prefabs/TileReferences/";

    [SerializeField]
    private string themeName;
    /// <summary>
    /// Id of the last level set up; a repeat call with the same id is skipped unless forced.
    /// </summary>
    private string levelId = string.Empty;

	private Transform selfTransform;

    // default swirl order
    private List<TileData> dataList;
    // weight and real weight for adding and reducing dynamically
    private Dictionary<TileType, float> tileWeights;
    /// <summary>
    /// tileWeights holds running totals used as sampling bounds, and tileRealWeights holds raw
    /// weights. ReduceData reads both for the same keys, so they must hold the same types. For
    /// example, weights 2, 1, 1 give raw values 2, 1, 1 and bounds 0.5, 0.75, 1.0.
    /// </summary>
    private Dictionary<TileType, float> tileRealWeights;

    private bool initialized;

    #region Singleton
    private static TileDataHandler instance;
    public static TileDataHandler Instance
    {
        get
        {
            if (instance == null)
            {
                // Falls back to a scene object named exactly TileDataHandler and returns null when
                // there is none.
                GameObject go = GameObject.Find("TileDataHandler");
                if (go == null)
                    return null;
                
                instance = go.GetComponent<TileDataHandler>();
				instance.selfTransform = instance.transform;
            }

            return instance;
        }
    }
    #endregion

    public bool IsInitalized()
    {
        return initialized;
    }

    #region Unity Callbacks
    void Awake()
    {
        // Clears any children present at wake-up, so templates come only from SetupTileData or
        // ForceAddData.
        GravityUtils.DestroyChildren(gameObject);
        initialized = false;
        instance = this;
        selfTransform = transform;
    }

    void OnDestroy()
    {
        GravityUtils.DestroyChildren(gameObject);
        if (dataList != null)
            dataList.Clear();
        dataList = null;
        instance = null;
    }
    #endregion

    // Permanent booster can affect the max amount of cube connect range
    public float GetConnectRangeMultiplier()
    {
        // Stays 1 unless the longer-range permanent booster is owned, in which case the
        // BOOSTER_LONGER_RANGE constant is used.
        float multiplier = 1f;
        if (PlayerInventory.HasPermanentBooster(PlayerInventory.LONGER_CONNECT_RANGE_KEY))
        {
            multiplier = GameConstants.Instance.Get<float>("BOOSTER_LONGER_RANGE");
        }
        return multiplier;
    }
    // the cubesList and weightList must be same amount
    // if failed, use all cubes instead
    public void SetupTileData(string[] cubesList, int[] weightList, string levelId, bool forceLoad = false)
    {
        // The same level without force keeps the existing templates and weights.
        if(this.levelId == levelId && !forceLoad)
        {
            Debug.Log("Skipping tile data loading for "+levelId);
            return;
        }

        // A length mismatch is only logged; setup continues with both lists as given.
        if (cubesList.Length != weightList.Length)
        {
            Debug.LogWarning("Cubes list and Weight list are different! Please check the data.");
        }

        initialized = true;

        this.levelId = levelId;
        dataList = new List<TileData>();
        tileWeights = new Dictionary<TileType, float>();
        tileRealWeights = new Dictionary<TileType, float>();

        int count = cubesList.Length;

        for (int i = 0; i < count; ++i)
        {
            // Seeds both dictionaries with keys 0 to count-1; the weight loops below overwrite
            // these values.
            tileWeights.Add((TileType)i, 1.0f);
            tileRealWeights.Add((TileType)i, 1.0f);
        }

        // Destroying the old templates can run their TileData.OnDestroy, which removes matching
        // keys from the dictionaries just seeded. The weight loops below assign through the
        // indexer and add those keys back, so the final contents do not depend on what was
        // removed.
        GravityUtils.DestroyChildren(gameObject);

        float rangeMultiplier = GetConnectRangeMultiplier();

        for (var i = 0; i < cubesList.Length; ++i)
        {
            // A failed load skips that entry, but the type is still the loop index, so TileType
            // values line up with weightList positions even when dataList is shorter.
            GameObject tileGameObj = LoadTilePrefab(cubesList[i]);
            if (tileGameObj != null)
            {
                Vector3 localPos = tileGameObj.transform.localPosition;
                tileGameObj.transform.parent = transform;
                tileGameObj.transform.localPosition = localPos;
                TileData tileData = tileGameObj.GetComponent<TileData>();
                tileGameObj.name = tileGameObj.name.Replace("(Clone)", string.Empty);
                tileData.Type = (TileType)i;
                // Each template is a fresh instance, so the multiplier scales the prefab's radius
                // once per setup and does not compound across setups.
                tileData.ConnectRadius *= rangeMultiplier;
                dataList.Add(tileData);
                tileGameObj.SetActive(false);
            }
        }

        float totalWeight = 0.0f;
        for (var i = 0; i < weightList.Length; ++i)
        {
            // Every weight is summed, including any past the end of cubesList; those extra indices
            // also get raw-weight keys through the indexer.
            totalWeight += weightList[i];
            tileRealWeights[(TileType)i] = weightList[i];
        }

        float f = 0f;
        for (int i = 0; i < count; ++i)
        {
            // Types past the end of weightList add 0 to the running total, so they share the
            // previous bound, and their raw weight stays 1.0 from the seeding.
            float weight = i < weightList.Length ? weightList[i] / totalWeight : 0f;

            tileWeights[(TileType)i] = f + weight;
            f += weight;
        }
    }

    // reduce data by total after placement
    public void ReduceData(int amountReduced)
    {
        Debug.Log("ReduceData  " + amountReduced);
        if (dataList == null || dataList.Count <= 0)
            return;
        int maxData = dataList.Count;
        // Returns before changing anything when the reduction would leave no types, for example 3
        // types with amountReduced 3.
        if (maxData - amountReduced <= 0)
            return;
        // Scans from the last type down and removes only types that have no tile found by
        // GravityTileUtils, so fewer than amountReduced may be removed. Destroy is deferred by
        // Unity, and the later OnDestroy callback finds the data already removed.
        for (int i = maxData - 1; i >= 0; --i)
        {
            var data = dataList[i];
            GravityTile tile = GravityTileUtils.GetRandomTileOfType(data.Type);
            // check if it is an active tile
            if (tile != null)
            {
                continue;
            }
            dataList.RemoveAt(i);
            tileWeights.Remove(data.Type);
            tileRealWeights.Remove(data.Type);

            Debug.Log("removed "+data.Type+", "+data.name);
            Destroy(data.gameObject);

            amountReduced--;

            if (amountReduced <= 0)
                break;
        }

		//recalculate weight
		float total = 0f;
		foreach (TileType type in tileRealWeights.Keys)
			total += tileRealWeights[type];

		float defWt = 0f;
		// Keys are copied to a list because the dictionary is written during iteration. Bounds are
		// rebuilt from raw weights in the dictionary's key order; remaining raw weights 2 and 1
		// give bounds 0.667 and 1.0.
		foreach (TileType type2 in new List<TileType>(tileWeights.Keys))
		{
			float wt = tileRealWeights[type2] / total;
			tileWeights[type2] = defWt + wt;
			defWt += wt;
		}
    }

    // dynamically add dataname, overwrite if the data exist
    public void ForceAddData(string dataname)
    {
        if (dataList == null)
            dataList = new List<TileData>();
        if (tileWeights == null)
            tileWeights = new Dictionary<TileType, float>();
        if (tileRealWeights == null)
            tileRealWeights = new Dictionary<TileType, float>();

        // Existence is checked case-insensitively against object names; an existing child with the
        // exact name is reused before the prefab is loaded.
        string lowerDataname = dataname.ToLower();
        bool exist = false;
        for (int i = 0; i < dataList.Count; ++i)
        {
            if (dataList[i].gameObject.name.ToLower() == lowerDataname)
            {
                exist = true;
                break;
            }
        }
        if (exist)
            return;

        Transform dataTransform = transform.FindChild(dataname);
        GameObject data = null;
        if (dataTransform != null)
        {
            data = dataTransform.gameObject;
        }
        else
        {
            data = LoadTilePrefab(dataname);
        }

        if (data != null)
        {
            Vector3 localPosition = data.transform.localPosition;
            data.transform.parent = transform;
            data.transform.localPosition = localPosition;
            TileData tileData = data.GetComponent<TileData>();
            data.name = data.name.Replace("(Clone)", string.Empty);
            // The new type is the current list count. Its weights start at 0, so GetRandomData
            // never picks it, and existing dictionary entries for that type are left unchanged.
            // The booster range multiplier is not applied here.
            tileData.Type = (TileType)dataList.Count;
            dataList.Add(tileData);
            data.SetActive(false);

            if (!tileWeights.ContainsKey(tileData.Type))
                tileWeights.Add(tileData.Type, 0f);
            if (!tileRealWeights.ContainsKey(tileData.Type))
                tileRealWeights.Add(tileData.Type, 0f);
        }
    }

    public string GetLoadedLevelId()
    {
        return levelId;
    }

    #region Get-Methods
    public static GameObject LoadTilePrefab(string tileId)
    {
        // A missing prefab logs a warning and returns null; a found one is instantiated, giving a
        // name ending in (Clone) that callers strip.
        GameObject prefab = (GameObject)Resources.Load(TILE_DATA_DIRECTORY + tileId);
        if (prefab == null)
        {
            Debug.LogWarning(string.Format("Warning, the cube prefab '{0}' does not exits", tileId));
            return prefab;
        }
        GameObject cube = (GameObject)Instantiate(prefab);
        return cube;
    }

    /// <summary>
    /// Gets the preset data, this function will add the data into the list if the data is not there yet
    /// </summary>
    public TileData GetPresetData(string presetDataName)
    {
        // Adds the template on a miss and then searches again by exact transform name, so it can
        // still return null if loading failed.
        TileData tileData = GetData(presetDataName);
        if (tileData == null)
            ForceAddData(presetDataName);
        return GetData(presetDataName);
    }

    public TileData GetData(string dataname)
    {
        if (dataList == null) return null;
        for (int i = 0; i < dataList.Count; ++i)
        {
            TileData data = dataList[i];
            // A null entry ends the search with null instead of moving on to later entries.
            if (data == null)
            {
                Debug.Log("Null tile data " + i);
                return null;
            }
            if (data.transform.name == dataname)
            {
                return data;
            }
        }
        return null;
    }

    public float GetDataWeight(TileType type)
    {
        // Raw weight, not the cumulative bound; unknown types give 0.
        if (tileRealWeights.ContainsKey(type))
            return tileRealWeights[type];

        return 0f;
    }

    public TileData GetData(TileType type)
    {
        if (dataList == null) return null;
        for (int i = 0; i < dataList.Count; ++i)
        {
            TileData data = dataList[i];
            if (data.Type == type)
            {
                return data;
            }
        }
        return null;
    }

    public List<TileData> GetDataList()
    {
        return dataList;
    }

    public int GetMaxData()
    {
        return dataList.Count;
    }

    public string[] GetNameList()
    {
        if (dataList != null)
            return dataList.ConvertAll<string>(tileNameConverter).ToArray();

        return new string[0];
    }

    /// <summary>
    /// Reports GameObject names, with a placeholder for null entries.
    /// </summary>
    private static Converter<TileData, string> tileNameConverter = delegate(TileData input)
    {
        if (input != null)
            return input.name;
        return "null tile data";
    };

    public TileData GetRandomData()
    {
        if (tileWeights == null)
            return null;

        // f falls in [0,1]. Entries are walked in list order against their running bounds, and the
        // first whose bound is at least f and whose raw weight is positive wins. With bounds 0.5,
        // 0.75 and 1.0, f = 0.6 selects the second entry. If none qualifies, the first entry is
        // returned.
        float f = UnityEngine.Random.Range(0f, 100f) / 100f;

        int mytype = 0;
        int max = GetMaxData();

        for (int i = 0; i < max; ++i)
        {
            // Every listed type must have a key in tileWeights, or this lookup throws.
            TileType type = dataList[i].Type;
            if (f <= tileWeights[type])
            {
                // if the extreme case, get nothing
                if(tileRealWeights[type] <= 0)
                    continue;
                mytype = i;
                break;
            }
        }

        // The chosen value is the list index of the entry whose type matched.
        return dataList[mytype];
    }
    #endregion

    #region Ack To Events
    public void DestroyedTileData(TileData tData)
    {
        if (tData == null)
            return;

        // Removes the object and its type's entries from both dictionaries; the remaining bounds
        // are not renormalised here.
        if (dataList != null && dataList.Contains(tData))
        {
            dataList.Remove(tData);
        }
        if (tileWeights != null && tileWeights.ContainsKey(tData.Type))
        {
            tileWeights.Remove(tData.Type);
        }
        if (tileRealWeights != null && tileRealWeights.ContainsKey(tData.Type))
        {
            tileRealWeights.Remove(tData.Type);
        }
    }
    #endregion
}
