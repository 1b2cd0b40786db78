/*
 * Shows this object's direct children only while it overlaps an object on the HidingLayer layer,
 * and hides them from Awake onward. Each matching enter or exit toggles the children, posts
 * ON_REFRESH_MEMORY and notifies any WorldMapObject on this object.
 */
using UnityEngine;

public class HidingHandler : MonoBehaviour 
{
    private bool hasCalledOnStay = false;
    void Awake()
    {
        //We default set everything in the layer to not show in HiddenLayer
        ToggleChildren(false);
    }

    void OnTriggerEnter(Collider other)
	{
        // The layer is looked up by name on every trigger event. NameToLayer returns -1 if the
        // layer is undefined, so then no collider matches.
        int hiddenLayer = LayerMask.NameToLayer("HidingLayer");
        if (other.gameObject.layer == hiddenLayer)
        {
            ToggleChildren(true);
            EventBroadcaster.Instance.PostEvent(EventNames.ON_REFRESH_MEMORY);
            WorldMapObject wmo = this.GetComponent<WorldMapObject>();
			if (wmo != null)
			{
				wmo.OnObjectShown();
			}
        }
    }
	void OnTriggerExit(Collider other)
	{
		int hiddenLayer = LayerMask.NameToLayer("HidingLayer");
		if (other.gameObject.layer == hiddenLayer)
		{
			ToggleChildren (false);
			hasCalledOnStay = false;
            EventBroadcaster.Instance.PostEvent(EventNames.ON_REFRESH_MEMORY);
			WorldMapObject wmo = this.GetComponent<WorldMapObject>();
			if (wmo != null)
			{
				wmo.OnObjectHidden();
			}
		}
	}

	void ToggleChildren(bool flag)
	{
		int childCount = this.gameObject.transform.childCount;
		for (int i = 0; i < childCount; i++) 
		{
			GameObject go = this.gameObject.transform.GetChild(i).gameObject;
			go.SetActive(flag);
			WorldMapObject wmo = go.GetComponent<WorldMapObject>();
			// Children get OnObjectShown only when they are shown; hiding sends no per-child
			// callback.
			if (wmo != null && flag == true)
			{
				wmo.OnObjectShown();
			}
		}
	}
}
