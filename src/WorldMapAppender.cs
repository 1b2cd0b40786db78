/*
 * Extends the world map upward on demand. Each ON_APPEND_CHAPTER event clones the template chapter
 * ten times, placing each clone 2000 units above the previous one, and then posts
 * ON_REFRESH_MEMORY.
 */
using UnityEngine;

public class WorldMapAppender : MonoBehaviour
{
	[SerializeField] private Transform parent;
	[SerializeField] private GameObject chapterCopy;
	private Vector3 lastPosition;
	private int CHAPTER_OFFSET_Y = 2000;
	private int chapterCurrentCount = 6;
	
	
	// Use this for initialization
	void Start ()
	{
		// Stacking starts from the template's own local position. With a template at y 0, the
		// first clone sits at 2000 and the tenth at 20000, and the next batch continues from
		// there.
		lastPosition = chapterCopy.transform.localPosition;
		EventBroadcaster.Instance.AddObserver(EventNames.ON_APPEND_CHAPTER, AppendChapter);
	}
	
	
	void OnDestroy()
	{
		EventBroadcaster.Instance.RemoveObserver(EventNames.ON_APPEND_CHAPTER);
	}
	
	
	private void AppendChapter()
	{
		int numberOfNewChapters = 10;
		for(int i = 0; i < numberOfNewChapters; i++)
		{
			CreateChapterInstance();
			++chapterCurrentCount;
		}
		
		EventBroadcaster.Instance.PostEvent(EventNames.ON_REFRESH_MEMORY);
	}
	
	
	private void CreateChapterInstance()
	{
		Vector3 chapterPos = lastPosition;
		chapterPos.y += CHAPTER_OFFSET_Y;
		lastPosition = chapterPos;
		
		// The clone is created at the world origin and then re-parented with its local scale and
		// position set, so its placement is relative to the parent.
		GameObject newChapter = Instantiate(chapterCopy, Vector3.zero, Quaternion.identity) as GameObject;
		newChapter.transform.parent = parent;
		newChapter.transform.localScale = Vector3.one;
		newChapter.transform.localPosition = chapterPos;
	}
}
