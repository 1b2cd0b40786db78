/*
 * Loads and saves the impurity objects kept under the "ImpuritiesHandler" container. The private
 * constructor and the lazily filled static field allow at most one instance, created on the first
 * read of Instance. Saving records each GravityImpurity's prefab name, hit points and transform
 * into GravityImpurityData. Loading instantiates the named prefab from Resources and restores
 * those values.
 */
namespace GravityCore
{
    public class ImpurityGameObjectLoader : AbstractGameObjectLoader<GravityImpurityData>
    {
        private ImpurityGameObjectLoader() : base("ImpuritiesHandler") { }

        private static ImpurityGameObjectLoader instance;

        private static ImpurityGameObjectLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ImpurityGameObjectLoader();
                }
                return instance;
            }
        }

        protected override void GetContainerDataFromTransformObjects(GravityImpurityData dataToUpdate)
        {
            // GetComponentsInChildren without includeInactive returns only active impurities, so
            // inactive ones are not saved.
            GravityImpurity[] impurities = ParentTransform.GetComponentsInChildren<GravityImpurity>();
            dataToUpdate.impurityData = new GravityImpurityData.ImpurityData[impurities.Length];
            // This local points at the same new array, so the writes below land in dataToUpdate.
            GravityImpurityData.ImpurityData[] impurityData = dataToUpdate.impurityData;

            for (int i = 0, length = impurities.Length; i < length; ++i)
            {
                GravityImpurity impurity = impurities[i];
                // The prefab name comes from the object's name. That name must match a prefab
                // under the load path for InstantiateGameObjects to find it again.
                GravityImpurityData.ImpurityData initData = new GravityImpurityData.ImpurityData()
                {
                    prefabName = impurity.gameObject.name,
                    startHitPoints = impurity.CurrentHP,
                    maxHitPoints = impurity.MaxHP,
                    worldPosition = GravityDataUtils.Vector3ToFloat3(impurity.transform.position),
                    worldRotation = GravityDataUtils.QuaternionToFloat4(impurity.transform.rotation),
                    localScale = GravityDataUtils.Vector3ToFloat3(impurity.transform.localScale)
                };

                impurityData[i] = initData;
            }
        }

        protected override void InstantiateGameObjects(GravityImpurityData data)
        {
            GravityImpurityData.ImpurityData[] impurityData = data.impurityData;
            for (int i = 0, length = impurityData.Length; i < length; i++)
            {
                //Impurity
                UnityEngine.GameObject impurityGameObject =
                    (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Prefabs/GravityElementsWorld/" + impurityData[i].prefabName));
                impurityGameObject.transform.parent = ParentTransform;
                // Instantiate names the copy with a "(Clone)" suffix. Resetting it to the prefab
                // name keeps the next save's prefabName loadable.
                impurityGameObject.name = impurityData[i].prefabName;
                impurityGameObject.transform.position = GravityDataUtils.Float3ToVector3(impurityData[i].worldPosition);
                impurityGameObject.transform.rotation = GravityDataUtils.Float4ToQuaternion(impurityData[i].worldRotation);
                // Position and scale arrays need three values and the rotation array needs four,
                // or indexing throws.
                impurityGameObject.transform.localScale = GravityDataUtils.Float3ToVector3(impurityData[i].localScale);
                GravityImpurity gravityImpurity = impurityGameObject.GetComponent<GravityImpurity>();
                gravityImpurity.MaxHP = impurityData[i].maxHitPoints;
                gravityImpurity.CurrentHP = impurityData[i].startHitPoints;
            }
        }
    }
}
