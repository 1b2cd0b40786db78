/*
 * Builds level buttons for each chapter from its position data: 20 levels per chapter numbered
 * continuously, so chapter c holds levels 20(c-1)+1 to 20c, plus an optional gate whose level id
 * is 10000+c. Quick creation builds a whole chapter in one call. Queued creation, driven by
 * Update, adds one button every nodeCreationInterval seconds, one chapter at a time, walking up or
 * down. createdChapters keeps a chapter from being built twice; each node is parented here and
 * registered with LevelNodesManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelNodeCreator : MonoBehaviour 
{
	private enum NodeCreationState
	{
		IDLE, CREATING
	}

	private const int LEVELS_PER_CHAPTER = 20;
	private const int CHAPTER_BASE_LEVEL = 10000;
	private const string BOSS_BUTTON_NAME = "Prefabs/WorldMap/LoadingSystem/bossbuttons/BossButton_";
	[SerializeField] private GameObject refLevelButton = null;
	[SerializeField] private GameObject refBossButton = null;
	[SerializeField] private GameObject refGateButton = null;
	[SerializeField] private LevelNodePositionData[] chapterNodePositions = null;
	private NodeCreationState state = NodeCreationState.IDLE;

	/// <summary>
	/// False when the chapter being built lies below every built chapter, so its buttons appear
	/// from the end nearest the existing ones.
	/// </summary>
	private bool incrementing = true;
	private List<int> createdChapters = null;
	private bool initialized = false;

	private float timer = 0.0f;
	[SerializeField] private float nodeCreationInterval = 0.15f;
	private int focusedChapter = 1;
	private int focusedLevelIndex = 0;
	private List<int> queuedForCreation = null;

	void Awake()
	{
		Initialize();
	}

	public void Initialize()
	{
		if (initialized)
		{
			return;
		}

		initialized = true;
		createdChapters = new List<int>();
		queuedForCreation = new List<int>();
	}

	void Update()
	{
		// When idle, the next queued chapter is started; while creating, a button is added each
		// time the countdown runs out.
		if (state == NodeCreationState.IDLE)
		{
			if (queuedForCreation.Count > 0)
			{
				StartQueuedCreation();
			}
		}
		else if (state == NodeCreationState.CREATING)
		{
			timer -= Time.deltaTime;
			if (timer <= 0.0f)
			{
				AddQeuedButton();
			}
		}
	}

	public void QuickCreateChapterNodes(int chapter)
	{
		Initialize();

		if (chapter < 1)
		{
			chapter = 1;
		}

		if (createdChapters.Contains(chapter))
		{
			return;
		}

		// While a queued build is running, the chapter is queued instead of built at once.
		if (state == NodeCreationState.CREATING)
		{
			CreateChapterNodes(chapter);
			return;
		}

		LevelNodePositionData positionData = GetPositionData(chapter);
		if (positionData == null)
		{
			return;
		}

		// Chapter 3 starts at level 41 and builds 41 to 60; 60 becomes a boss since 60 % 20 is 0.
		int levelCounter = (chapter - 1) * LEVELS_PER_CHAPTER + 1;

		for(int i = 0; i < LEVELS_PER_CHAPTER; i ++)
		{
			Vector3 pos = positionData.GetPosition(i);
			CreateButton(pos, chapter, levelCounter + i);
		}

		if (positionData.HasGate)
		{
			CreateButton(positionData.GatePosition, chapter, CHAPTER_BASE_LEVEL + chapter);
		}

		createdChapters.Add(chapter);
	}

	public Vector3 GetLevelPosition(int level)
	{
		int chapter = LevelProgressionManager.Instance.GetChapterAtLevel(level);
		LevelNodePositionData data = GetPositionData(chapter);
		if (data != null)
		{
			// Gate ids (10000 and up) use the gate position; other levels use their index within
			// the chapter.
			if (level < CHAPTER_BASE_LEVEL)
			{
				int index = LevelProgressionManager.Instance.GetNodeIndexWithinChapter(level);
				return data.GetPosition(index);
			}
			else
			{
				return data.GatePosition;
			}
		}
		return Vector3.zero;
	}

	public void CreateChapterNodes(int chapter)
	{
		Initialize();

		// A chapter being built by the queue is already in createdChapters, so it is skipped here
		// too.
		if (createdChapters.Contains(chapter))
		{
			return;
		}

		AddChapterToQueue(chapter);
	}

	private void StartQueuedCreation()
	{
		if (queuedForCreation.Count <= 0)
		{
			return;
		}

		state = NodeCreationState.CREATING;
		focusedChapter = queuedForCreation[0];
		queuedForCreation.RemoveAt(0);
		incrementing = true;

		// Example: with chapters 3 and 4 built, queuing chapter 2 finds 2 below 3 and builds
		// downward.
		int lowestChapter = 99;
		if (createdChapters.Count > 0)
		{
			for (int i = 0; i < createdChapters.Count; i++)
			{
				int chapter = createdChapters[i];
				if (chapter < lowestChapter)
				{
					lowestChapter = chapter;
				}
			}

			if (focusedChapter < lowestChapter)
			{
				incrementing = false;
			}
		}

		focusedLevelIndex = 0;

		if (!incrementing)
		{
			// Downward builds start at index 20: the first step creates the gate (if any) and
			// moves to 19, then levels 19 down to 0 follow; when the index passes below 0 the
			// state returns to IDLE.
			focusedLevelIndex = LEVELS_PER_CHAPTER;
		}

		// Marked before its buttons exist, so requests arriving during the build are ignored.
		createdChapters.Add(focusedChapter);
		// The first button is created right away instead of after one interval.
		AddQeuedButton();
	}

	private void AddQeuedButton()
	{
		if (state != NodeCreationState.CREATING)
		{
			return;
		}

		LevelNodePositionData posData = GetPositionData(focusedChapter);
		if (posData == null)
		{
			// A chapter without position data ends the build at once and stays marked as created.
			state = NodeCreationState.IDLE;
			return;
		}
		if (posData != null && focusedLevelIndex < LEVELS_PER_CHAPTER)
		{
			// Chapter 2, index 5 gives 20*1+5+1 = 26.
			int levelId = LEVELS_PER_CHAPTER*(focusedChapter - 1) + focusedLevelIndex + 1;
			Vector3 pos = posData.GetPosition(focusedLevelIndex);
			CreateButton(pos, focusedChapter, levelId);
			timer = nodeCreationInterval;
			IncrementLevelIndex();
		}

		// Upward builds reach here in the same call that creates index 19: the gate is added and
		// the index moves to 21, past 20, ending the build. The gate step does not reset the
		// timer.
		if (focusedLevelIndex >= LEVELS_PER_CHAPTER)
		{
			if (posData.HasGate)
			{
				CreateButton(posData.GatePosition, focusedChapter, CHAPTER_BASE_LEVEL + focusedChapter);
			}
			IncrementLevelIndex();
		}
	}

	private void IncrementLevelIndex()
	{
		if (incrementing)
		{
			focusedLevelIndex++;
			if (focusedLevelIndex > LEVELS_PER_CHAPTER)
			{
				state = NodeCreationState.IDLE;
			}
		}
		else
		{
			focusedLevelIndex--;
			if (focusedLevelIndex < 0)
			{
				state = NodeCreationState.IDLE;
			}
		}
	}

	private void AddChapterToQueue(int chapter)
	{
		if (queuedForCreation.Contains(chapter))
		{
			return;
		}

		queuedForCreation.Add(chapter);
	}

	private LevelNodePositionData GetPositionData(int chapter)
	{
		// Chapter c reads chapterNodePositions[c-1]; any chapter outside the array gives null.
		int index = chapter - 1;
		if (index >= 0 && index < chapterNodePositions.Length)
		{
			return chapterNodePositions[index];
		}
		return null;
	}

	private void CreateButton(Vector3 pos, int chapter, int level)
	{
		GameObject refObject = refLevelButton;
		LevelNode.LevelNodeType type = LevelNode.LevelNodeType.LEVEL;
		bool loadFromRef = false;
		// Level 10002 becomes a gate, 40 a boss, 41 a plain level.
		if (level >= CHAPTER_BASE_LEVEL)
		{
			refObject = refGateButton;
			type = LevelNode.LevelNodeType.CHAPTER_GATE;
		}
		else if (level % LEVELS_PER_CHAPTER == 0)
		{
			refObject = refBossButton;
			type = LevelNode.LevelNodeType.BOSS_LEVEL;
		}

		LevelNode node = null;
		if (type == LevelNode.LevelNodeType.BOSS_LEVEL)
		{
			// Boss buttons come from a per-level prefab, e.g. level 40 loads "BossButton_40", so
			// refBossButton only supplies the scale below.
			GameObject loadObj = Instantiate(Resources.Load(BOSS_BUTTON_NAME + level.ToString())) as GameObject;
			node = loadObj.GetComponent<LevelNode>();
			node.SetDetails(chapter, level, type);
			loadObj.layer = LayerMask.NameToLayer("CloudLevel");
		}
		else
		{
			node = LevelNode.Create(refObject, chapter, level, type);
		}

		if (node != null)
		{
			GameObject obj = node.gameObject;
			obj.transform.parent = this.transform;
			obj.transform.localScale = refObject.transform.localScale;
			obj.transform.localPosition = pos;
			obj.gameObject.SetActive(true);

			if (type == LevelNode.LevelNodeType.LEVEL)
			{
				// Plain level buttons also get their chapter and level on the LevelButton
				// component.
				LevelButton lvl_btn = obj.GetComponent<LevelButton>();
				lvl_btn.SetDetails(chapter, level);
			}

			LevelNodesManager.Instance.AddNode(node);
		}
	}
}
