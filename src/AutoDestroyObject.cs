/*
 * Destroys its own GameObject destroyDelay seconds (2 by default) after Start runs.
 */
using UnityEngine;

public class AutoDestroyObject : MonoBehaviour {

    [SerializeField]
    private float destroyDelay = 2;

    // Use this for initialization
    void Start () {
        Destroy(gameObject, destroyDelay);
    }

}
