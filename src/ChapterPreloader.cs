/*
 * Singleton pool of GameObjects keyed by int. AddToPool keeps the first object for a key and logs
 * duplicates, RemoveFromPool drops only the reference, and TransferPoolObjectParent reparents an
 * object and then removes it. Each Awake overwrites the instance, so the last one created wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterPreloader : MonoBehaviour 
{
	private static ChapterPreloader instance = null;
	public static ChapterPreloader Instance
	{
		get { return instance;}
	}

	private Dictionary<int, GameObject> objectPool = new Dictionary<int, GameObject>();
	[SerializeField] private Transform poolContainer = null;
	
	private void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this);
	}
	
	void Start () 
	{
	}
	
	
	public void AddToPool(int key, GameObject targetObject)
	{
		if(!objectPool.ContainsKey(key))
		{
			objectPool.Add(key, targetObject);
		}
		else
		{
			Debug.Log("Pool object " + key + " already exist!");
		}
	}
	
	public void RemoveFromPool(int key)
	{
		if(objectPool.ContainsKey(key))
		{
			objectPool.Remove(key);
		}
		else
		{
			Debug.Log("Pool object " + key + " not found!");
		}
	}
	
	public void TransferPoolObjectParent(int key, Transform targetParent)
	{
		if(objectPool.ContainsKey(key))
		{
			// Only the parent changes; position, scale and active state are left as they are.
			objectPool[key].transform.parent = targetParent;
			RemoveFromPool(key);
		}
		else
		{
			Debug.Log("Pool object " + key + " not found!");
		}
	}
}
