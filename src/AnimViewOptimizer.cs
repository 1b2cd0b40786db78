/*
 * Once at Start, adds a HidingHandler to each direct child that has a BoxCollider and does not
 * already have one.
 */
using UnityEngine;

public class AnimViewOptimizer : MonoBehaviour 
{
	void Start () 
	{
		AddHidingHandlers();
	}

	private void AddHidingHandlers()
	{
		for (int i = 0; i < this.transform.childCount; i++) 
		{
			GameObject child = this.transform.GetChild (i).gameObject;
			if (child.GetComponent<BoxCollider>() != null && child.GetComponent<HidingHandler>() == null) 
			{
				child.AddComponent<HidingHandler>();
			}
		}
	}
}
