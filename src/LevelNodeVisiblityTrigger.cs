/*
 * Shows this chapter's level nodes through LevelNodesManager while the object is enabled and hides
 * them once it is disabled.
 */
using UnityEngine;

public class LevelNodeVisiblityTrigger : MonoBehaviour 
{
	[SerializeField] int chapter = 1;

	void OnEnable () 
	{
		LevelNodesManager.SetChapterVisible(this.chapter, true);
	}
	
	void OnDisable () 
	{
		LevelNodesManager.SetChapterVisible(this.chapter, false);
	}
}
