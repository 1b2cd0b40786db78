/*
 * Loads and plays level-specific mascot displays for the pre-level tutorials. The shared instance
 * is created on first access from a Resources prefab, and the object sets itself as instance in
 * Awake. LoadMascot instantiates a display only for levels listed in tutorialLevels and starts it.
 * Callbacks set beforehand run when the display reports that entry or exit has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TutorialPrelevelMascot : MonoBehaviour  {

	private const string TUTORIAL_DIRECTORY = "Prefabs/Tutorials/";
	private const string TUTORIAL_MASCOT_PREFAB = "TutorialPrelevelMascot";

	/// <summary>
	/// Levels that own a display prefab; LoadMascot does nothing for any other level.
	/// </summary>
	[SerializeField] int[] tutorialLevels;
	[SerializeField] GameObject cameraObject;
	private Action mascotEntryAction;
	private Action mascotExitAction;

	static TutorialPrelevelMascot instance = null;
	PrelevelDisplay display;

	#region Instance Methods

	public static TutorialPrelevelMascot Instance
	{
		get
		{
			if ( instance == null )
			{ 				
				CreatePrelevelMascot();
			}
			
			return instance;
		}
	}

	/// <summary>
	/// Awake runs during Instantiate, so instance is set by the time the Instance getter returns.
	/// </summary>
	public static void CreatePrelevelMascot()
	{
		if (instance != null)
		{
			return;
		}
		UnityEngine.Object obj = Resources.Load(TUTORIAL_DIRECTORY + TUTORIAL_MASCOT_PREFAB);
		GameObject go = Instantiate(obj) as GameObject;
		go.name = TUTORIAL_MASCOT_PREFAB;
	}
	#endregion

	void Awake()
	{
		instance = this;
	}
	// Use this for initialization
	void Start () {
	}

	void OnDestroy()
	{
		instance = null;
	}
	// Update is called once per frame
	void Update () {
	
	}

	public void LoadMascot(int level = -1)
	{
		// Zero or negative means the current level is used.
		if (level <= 0)
		{
			level = LevelProgressionManager.Instance.GetCurrentLevel();
		}
		Debug.Log("LoadMascot : " + level);
		if ( LevelHasTutorial(level) )
		{
			// Level 16, for example, loads "Prefabs/Tutorials/displayprelevel16".
			UnityEngine.Object obj =  Resources.Load("Prefabs/Tutorials/displayprelevel" + level);
			GameObject go = Instantiate(obj) as GameObject;
			if (go != null)
			{
				cameraObject.gameObject.SetActive(true);
				go.transform.parent = this.transform;
				display = go.GetComponent<PrelevelDisplay>();
				display.SetLevel(level);
				display.StartMascot();
			}
		}
	}

	/// <summary>
	/// Null is ignored, so a stored action cannot be cleared through these setters.
	/// </summary>
	public void SetMascotEntryAction(Action entryAction)
	{
		if (entryAction != null)
		{
			mascotEntryAction = entryAction;
		}
	}

	public void SetMascotExitAction(Action exitAction)
	{
		if (exitAction != null)
		{
			mascotExitAction = exitAction;
		}
	}
	#region Level Checker
	public bool LevelHasTutorial(int level)
	{
		bool with_tutorial = false;
		for (int i = 0; i < tutorialLevels.Length; i++)
		{
			if (level == tutorialLevels[i])
			{
				with_tutorial = true;
				break;
			}
		}
		return with_tutorial;
	}
	#endregion

	/// <summary>
	/// The exit action runs once and is then cleared; with no display nothing happens, including
	/// the action.
	/// </summary>
	public void ExitMascot()
	{
		if (display != null)
		{
			display.ExitMascot();
			
			if (mascotExitAction != null)
			{
				mascotExitAction.Invoke();
				mascotExitAction = null;
			}
		}
	}

	public void ExitMascot(float delay)
	{
		StartCoroutine(ExitMascotDelay(delay));
	}
	
	IEnumerator ExitMascotDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		ExitMascot();
	}
	
	/// <summary>
	/// Hides the camera and destroys the display, so ExitMascot and NextAction do nothing until
	/// another LoadMascot.
	/// </summary>
	public void ExitFinished()
	{
		if (display != null)
		{
			display.gameObject.SetActive(false);
			cameraObject.gameObject.SetActive(false);
			Destroy(display.gameObject);
			display = null;
		}
	}

	/// <summary>
	/// The entry action is kept after running, so it fires again on the next entry.
	/// </summary>
	public void EntryFinished()
	{
		if (display != null)
		{			
			if (mascotEntryAction != null)
			{
				mascotEntryAction.Invoke();
			}
		}
	}

	public void NextAction()
	{
		if (display != null)
		{
			display.NextAction();
		}
	}
}
