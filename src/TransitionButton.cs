/*
 * Meets the ILevelButton contract with lock, show and animation members that do nothing and always
 * report no animation in progress; a click outside a tutorial logs the node id and opens the
 * coming-soon panel.
 */
using UnityEngine;

public class TransitionButton : MonoBehaviour, ILevelButton
{
	[SerializeField]
	private int chapter;
	[SerializeField]
	private int levelToPlay;
	
	public void Lock()
	{
		// NOP
	}
	
	public void Unlock()
	{
		// NOP
	}
	
	public void Show()
	{
		// NOP
	}
	
	public void Hide()
	{
		// NOP
	}
	
	public void OnLevelButtonClicked()
	{
		if(TutorialPrelevel.Instance.HasTutorial())
		{
			return;
		}
		
		Debug.Log("COMING SOON : " + LevelDataManager.ComingSoonNodeId);
		ViewHandler.Instance.Show("ComingSoonPanel");
	}
	
	/// <summary>
	/// Only stores chapter and level; nothing in this class reads them except the two getters.
	/// </summary>
	public void SetLevelToPlay(int chapter, int level)
	{
		this.chapter = chapter;
		this.levelToPlay = level;
	}
	
	public int GetLevelToPlay()
	{
		return this.levelToPlay;
	}
	
	public int GetChapter()
	{
		return this.chapter;
	}
	
	public void PlayUnlockAnimation()
	{
		//NOP
	}
	
	public bool IsUnlockAnimationPlaying()
	{
		return false;
	}

	public void Reveal()
	{
		// NOP
	}
	
	public bool IsRevealing()
	{
		return false;
	}
}
