/*
 * Deactivates hidingLayer at Start and reactivates it after the next physics step, waiting with
 * WaitForFixedUpdate.
 */
using UnityEngine;
using System.Collections;

public class HidingLayerStarter : MonoBehaviour 
{
    [SerializeField]
    private GameObject hidingLayer = null;
    void Start()
    {
        hidingLayer.SetActive(false);
        StartCoroutine(DelayedActivateHidingLayer());
    }

    IEnumerator DelayedActivateHidingLayer()
    {
        yield return new WaitForFixedUpdate();
        hidingLayer.SetActive(true);
    }
}
