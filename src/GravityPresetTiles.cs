/*
 * Holds inspector-assigned tiles, their matching data names and blockers, and hands them out by
 * index. Both index lookups are bounded by the tile array's length, so an index at or past that
 * count returns null; RemoveBlockers drops the blocker array reference.
 */
using UnityEngine;

public class GravityPresetTiles : MonoBehaviour
{
    [SerializeField]
    private string[] dataNames;

    [SerializeField]
    private GravityTile[] tiles;

    [SerializeField]
    private GravityBlocker[] blockers;

    public int CountTiles()
    {
        return tiles.Length;
    }

    public string GetDataName(int index)
    {
        if (index < CountTiles())
        {
            return dataNames[index];
        }
        return null;
    }

    public GravityTile GetTile(int index)
    {
        if (index < CountTiles())
        {
            return tiles[index];
        }
        return null;
    }

    public GravityBlocker[] GetBlockers()
    {
        return blockers;
    }

    public void RemoveBlockers()
    {
        blockers = null;
    }

    #region MONOBEHAVIOUR_METHODS

    void Start()
    {

    }

    void Update()
    {

    }
    #endregion
}
