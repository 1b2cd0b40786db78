/*
 * Follows a target object every frame, sitting half a unit above it at depth -1.
 */
using UnityEngine;

public class HandFollower : MonoBehaviour {

    GameObject target;

    public void SetTarget(GameObject newTarget)
    {
        target = newTarget;
    }

    void Update()
    {
        if (target != null)
        {
            if (target.activeSelf)
            {
                SetPosition(target.transform.position);
            }
            else
            {
                // A deactivated target is dropped, so following stops until SetTarget is called
                // again.
                target = null;
            }
        }
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = new Vector3(position.x, position.y + 0.5f, -1f);
    }
}
