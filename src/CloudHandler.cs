/*
 * Maps each CloudHolder in the inspector array to a chapter key and hides them all on Start. It
 * then shows or animates the holder for a chapter on request; chapters without a holder are
 * ignored because the lookup returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudHandler : MonoBehaviour 
{
	public CloudHolder[] cloudHolder;
	private Dictionary<int, CloudHolder> cloudList = new Dictionary<int, CloudHolder>();
	private bool[] trigger = new bool[5];
	
	
	private static CloudHandler instance = null;
	public static CloudHandler Instance
	{
		get { return instance; }
	}
	
	
	private void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Start runs after the first frame of creation, not inside Instantiate, so calls made in the
	/// same frame the panel is created find an empty cloudList and do nothing.
	/// </summary>
	void Start () 
	{
		Initialise();
	}
	
	void Update() 
	{  
	}
	
	/// <summary>
	/// Keys are 1-based. cloudHolder[0] covers chapter 1. The trigger array grows to fit
	/// all holders.
	/// </summary>
	public void Initialise()
	{
		// Must run only once: a second call would Add keys already present and throw.
		if(trigger.Length < cloudHolder.Length)
		{
			trigger = new bool[cloudHolder.Length];
		}
		for(int i = 0; i < cloudHolder.Length; i++)
		{
			int key = i+1;
			cloudList.Add(key, cloudHolder[i]);
			cloudHolder[i].gameObject.SetActive(false);
			
			trigger[i] = true;
		}
	}
	
	public void SetActiveCloudOnChapter(int chapterID, bool setActive)
	{
		CloudHolder cHolder = GetCloudHolderByKey(chapterID);
		if(cHolder != null)
		{
			cHolder.gameObject.SetActive(setActive);
		}
	}
	
	public void PlayChapterCloud(int chapterID, bool isOpen, bool isReversePlay)
	{
		CloudHolder cHolder = GetCloudHolderByKey(chapterID);
		if(cHolder != null)
		{
			cHolder.PlayCloudAnimation(isOpen, isReversePlay);
		}
	}
	
	public CloudHolder GetCloudHolderByKey(int chapterID)
	{
		if(cloudList.ContainsKey(chapterID))
		{
			return cloudList[chapterID];
		}
		
		return null;
	}
}
