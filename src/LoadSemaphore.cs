/*
 * Holds a static open/closed flag that decides whether a scene's listed objects are shown or
 * hidden, and lends its MonoBehaviour host so static code can run coroutines. Acquire closes the
 * flag and Release opens it, but neither touches any object. Wakeup then applies the flag to the
 * instance that last ran Awake.
 */
using UnityEngine;
using System.Collections;

public class LoadSemaphore : MonoBehaviour
{
	/// <summary>
	/// Holds only 1 (open) or 0 (closed). Acquire sets 0 outright rather than counting down, so one
	/// Release reopens the flag after any number of acquires.
	/// </summary>
	private static int numFlags = 1;
	private static LoadSemaphore sharedInstance;
	
	[SerializeField] private GameObject[] objectsToDisable;
	
	void Awake()
	{
		sharedInstance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public static void Acquire()
	{
		Debug.LogWarning("Flags before acquire: " + numFlags);
		numFlags = 0;
	}
	
	public static void Release()
	{
		numFlags = 1;
	}
	
	public static void Wakeup()
	{
		if(numFlags == 1 && sharedInstance != null)
		{
			sharedInstance.ActivateAllObjects();
		}
		else if(sharedInstance != null)
		{
			sharedInstance.DisableAllObjects();
		}
	}
	
	
	private void DisableAllObjects()
	{
		if(objectsToDisable != null)
		{
			foreach(GameObject go in objectsToDisable)
			{
				go.SetActive(false);
			}
		}
	}
	
	private void ActivateAllObjects()
	{
		if(objectsToDisable != null)
		{
			foreach(GameObject go in objectsToDisable)
			{
				go.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Coroutines started here belong to the LoadSemaphore object and stop if that object is
	/// disabled or destroyed.
	/// </summary>
	public static Coroutine StartCoroutineFunction(IEnumerator function)
	{
		return sharedInstance.StartCoroutine(function);
	}
	
}
