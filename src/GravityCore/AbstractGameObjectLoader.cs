/*
 * Rebuilds or reads back the child objects of one named scene container, with the data held in a
 * type T. The constructor stores the container name and looks the object up with GameObject.Find.
 * If the lookup fails, an error is logged and the ParentTransform getter repeats the lookup on
 * each later read. PopulateTransformObject clears the container and then hands T to the subclass's
 * InstantiateGameObjects. GetContainerDataFromTransformObjects is the reverse contract: it fills T
 * from the container's children.
 */
using UnityEngine;

namespace GravityCore
{
    public abstract class AbstractGameObjectLoader<T> where T : class
    {
        public AbstractGameObjectLoader(string objectName)
        {
            this.objectName = objectName;

            CheckForRequirements();
        }

        private Transform parentTransform;
        private string objectName = string.Empty;

        protected Transform ParentTransform
        {
            get
            {
                if (parentTransform == null)
                {
                    CheckForRequirements();
                }
                return parentTransform;
            }
            set { parentTransform = value; }
        }

        protected abstract void InstantiateGameObjects(T data);
        protected abstract void GetContainerDataFromTransformObjects(T data);

        public void PopulateTransformObject(T data)
        {
            // DestroyImmediate detaches the child at once, so childCount drops on each pass and
            // index 0 is the next child left. If the container was never found, ParentTransform is
            // null and this line throws.
            while (ParentTransform.childCount > 0)
            {
                UnityEngine.Object.DestroyImmediate(ParentTransform.GetChild(0).gameObject, false);
            }

            // Since they're being instantiated their scale will get messed up we have to revert
            Vector3 savedScale = ParentTransform.transform.localScale;
            Vector3 scaleScaling = Vector3.one;

            // With scaleScaling at (1,1,1), this gives (1,1,1), so children are created under a
            // unit-scale parent. The saved scale is put back afterward.
            Vector3 inverseScale = new Vector3(1/scaleScaling.x, 1/scaleScaling.y, 1);
            ParentTransform.transform.localScale = inverseScale; // Scale the parent transform so child dont get messed up 

            InstantiateGameObjects(data);
            ParentTransform.transform.localScale = savedScale;
        }

        private bool CheckForRequirements()
        {
            GameObject impuritiesGameObject = GameObject.Find(objectName);
            if (impuritiesGameObject == null)
            {
                Debug.LogError (string.Format ("Cannot find {0}", objectName));
                return false ;
            }

            ParentTransform = impuritiesGameObject.transform;
            return true;
        }
    }
}
