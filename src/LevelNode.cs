/*
 * Holds one map button's chapter, level, type and lock state. Create and SetDetails set the data
 * and name the object; SyncNodeData reads the unlock state from LevelProgressionManager once, and
 * SetUnlockState passes it to the button component for the node's type. SetVisible acts only when
 * the chapter matches, so it can be sent to every node.
 */
using UnityEngine;

public class LevelNode : MonoBehaviour 
{
	public enum LevelNodeType
	{
		LEVEL,
		BOSS_LEVEL,
		CHAPTER_GATE
	}

	private int level = 0;
	private int chapter = 0;
	private LevelNodeType type = LevelNodeType.LEVEL;
	private bool dataSynced = false;
	private bool unlocked = false;

	public int Level
	{
		get { return level; }
	}

	public int Chapter
	{
		get { return chapter; }
	}

	public LevelNodeType Type
	{
		get { return type; }
	}

	/// <summary>
	/// Returns the stored flag.
	/// </summary>
	public bool UnLocked
	{
		get { return unlocked; }
	}

	public static LevelNode Create(GameObject refObject, int newChapter, int newLevel, LevelNodeType newType = LevelNodeType.LEVEL)
	{
		// A missing template gives a null node rather than an exception; the template must carry a
		// LevelNode component.
		if (refObject == null)
		{
			return null;
		}

		GameObject obj = Instantiate(refObject) as GameObject;
		LevelNode node = obj.GetComponent<LevelNode>();
		node.SetDetails(newChapter, newLevel, newType);
		return node;
	}

	public void SetDetails(int chapter, int level, LevelNodeType type = LevelNodeType.LEVEL)
	{
		// Chapter 2, level 25 is named "2_25"; a gate of chapter 2 is "2_10002".
		this.name = chapter + "_" + level;
		this.chapter = chapter;
		this.level = level;
		this.type = type;
	}

	public void SyncNodeData()
	{
		// After the first sync, later calls only log; SetUnlockState can still change the state
		// directly.
		if (dataSynced == true)
		{
			Debug.Log("Already setup locks status for level node : " + this.name);
			return;
		}

		dataSynced = true;
		SetUnlockState(LevelProgressionManager.Instance.IsLevelUnlocked(this.Level));
	}

	public void SetUnlockState(bool lockstate)
	{
		unlocked = lockstate;
		// Without a matching button component the flag is stored but nothing visible changes.
		ILevelButton button = GetLevelButton();
		if (button != null)
		{
			if (unlocked)
			{
				button.Unlock();
			}
			else
			{
				button.Lock();
			}
		}
	}

	public ILevelButton GetLevelButton()
	{
		ILevelButton button = null;
		// Gates use ChapterGateButton, boss levels BossButton, and every other type LevelButton.
		if (type == LevelNodeType.CHAPTER_GATE)
		{
			button = GetComponent<ChapterGateButton>();
		}
		else if (type == LevelNodeType.BOSS_LEVEL)
		{
			button = GetComponent<BossButton>();
		}
		else
		{
			button = GetComponent<LevelButton>();
		}

		return button;
	}

	public void SetVisible(int chapter, bool visibility)
	{
		if (this.chapter == chapter)
		{
			this.gameObject.SetActive(visibility);
		}
	}
}
