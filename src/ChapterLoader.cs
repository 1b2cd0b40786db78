/*
 * Trigger volume for the forward chapter: any collider entering shows that chapter's cloud if the
 * chapter is not loaded yet, and a collider on "HidingLayer" also starts a slow load with node
 * creation.
 */
using UnityEngine;

public class ChapterLoader : MonoBehaviour
{
	[SerializeField] private int forwardChapterToLoad = 0;
	[SerializeField] private int unloadPrevChapter = 0;
	private bool isLoaded = false;

	void OnTriggerEnter (Collider other)
	{
		int layerHide = LayerMask.NameToLayer("HidingLayer");

		if(ChapterHandler.Instance.IsChapterAlreadyExist(forwardChapterToLoad) == false)
		{
			ChapterHandler.Instance.CloudHandler.SetActiveCloudOnChapter(forwardChapterToLoad, true);
		}

		if(other.gameObject.layer == layerHide)
		{
			// The callback fires from ChapterHolder's show sequence; the cloud only opens if the
			// chapter is still registered when it fires.
			ChapterHandler.Instance.LoadChapter(forwardChapterToLoad, false, (result) => {
				
				if(result == true)
				{
					if(ChapterHandler.Instance.IsChapterAlreadyExist(forwardChapterToLoad) == true)
					{
						ChapterHandler.Instance.CloudHandler.PlayChapterCloud(forwardChapterToLoad, true, false);
					}
				}
			});
		}
	}
}
