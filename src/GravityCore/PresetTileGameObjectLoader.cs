/*
 * Loads and saves the preset tiles kept under the "TileHandler" container. Loading creates each
 * tile through GravityPresetTileData.InsertNewTile and then applies the stored position, rotation
 * and scale. Saving reads every GravityTile back into the data's tileData array.
 */
using UnityEngine;

namespace GravityCore
{
    public class PresetTileGameObjectLoader : AbstractGameObjectLoader<GravityPresetTileData>
    {
        private PresetTileGameObjectLoader() : base("TileHandler") { }

        protected override void InstantiateGameObjects(GravityPresetTileData data)
        {
            for (int i = 0; i < data.tileData.Length; ++i)
            {
                // The loop index becomes the name suffix, which gives unique names of the form
                // "tile_<name>_<i>". Here tutorialHandIndex is always passed as 0 and
                // balanceControlled as false, whatever the data holds.
                GameObject tileGameObject = GravityPresetTileData.InsertNewTile(ParentTransform, 
                                                                                data.tileData[i].tileDataName, 
                                                                                i.ToString(),
                                                                                data.tileData[i].isTutorialObject,
                                                                                data.tileData[i].kinematic,
                                                                                data.tileData[i].randomize,data.tileData[i].tutorialTag, 0, false);
                // Applied after InsertNewTile so the stored transform replaces the prefab's own
                // placement.
                tileGameObject.transform.position = GravityDataUtils.Float3ToVector3(data.tileData[i].worldPosition);
                tileGameObject.transform.rotation = GravityDataUtils.Float4ToQuaternion(data.tileData[i].worldRotation);
                tileGameObject.transform.localScale = GravityDataUtils.Float3ToVector3(data.tileData[i].localScale);

            }
        }

        protected override void GetContainerDataFromTransformObjects(GravityPresetTileData data)
        {
            GravityTile[] tiles = ParentTransform.GetComponentsInChildren<GravityTile>();
            // The array is sized to every tile found, so a skipped tile leaves a null slot at its
            // index.
            data.tileData = new GravityPresetTileData.PresetTileData[tiles.Length];

            for (int i = 0; i < tiles.Length; i++)
            {
                GravityTile tile = tiles[i];

                //Safe file check to insert default data
                if (!tile.gameObject.activeSelf)
                {
                    continue;
                }

                // Only the name, transform and kinematic flag are recorded. The tutorial,
                // randomize and balance fields keep their defaults. tile.Data must be set, or
                // reading its name throws.
                GravityPresetTileData.PresetTileData presetTile = new GravityPresetTileData.PresetTileData
                {
                    tileDataName = tile.Data.gameObject.name,
                    worldPosition = GravityDataUtils.Vector3ToFloat3(tile.transform.position),
                    worldRotation = GravityDataUtils.QuaternionToFloat4(tile.transform.rotation),
                    localScale = GravityDataUtils.Vector3ToFloat3(tile.transform.localScale),
                    kinematic = tile.Body.isKinematic || tile.Kinematic,
                };

                data.tileData[i] = presetTile;
            }
        }
    }
}
