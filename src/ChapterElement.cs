/*
 * Sorts the direct children of levelNodes into three dictionaries. Each child is keyed by the
 * number after the first underscore in its name. Its kind is chosen by a case-insensitive name
 * match, checked in the order level button, boss button, chapter gate. The tables are filled once
 * in Awake, while Setup and OnDestroy have empty bodies.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ChapterElement : MonoBehaviour, IWorldMapElement
{
    [SerializeField]
    private int chapterNum = 0;
    [SerializeField]
    private Transform levelNodes = null;

    private Dictionary<int, LevelButton> levelButtonTable = new Dictionary<int, LevelButton>();
    private Dictionary<int, BossButton> bossButtonTable = new Dictionary<int, BossButton>();
    private Dictionary<int, ChapterGateButton> chapterGateTable = new Dictionary<int, ChapterGateButton>();
    
    private const string LEVEL_BUTTON_OBJECT_STRING = "LEVELBUTTON_";
    private const string CHAPTER_GATE_OBJECT_STRING = "CHAPTERGATE_";
    private const string BOSS_BUTTON_OBJECT_STRING = "BOSSBUTTON_";
    private const string TRANSITION_BUTTON_OBJECT_STRING = "TRANSITIONBUTTON_";

    private void Awake()
    {
        Debug.Log("ChapterElement - AWAKE " + chapterNum);
        PopulateTables();
    }

    private void OnDestroy()
    {
    }

    private void PopulateTables()
    {
        if (levelNodes == null) { return; }
        for (int i = 0; i < levelNodes.childCount; i++) 
        {
            GameObject child = levelNodes.GetChild (i).gameObject;
            string objectName = child.name.ToUpper ();
            // The number is parsed before the kind is checked, so every child needs a parsable
            // number after its first underscore, even one that matches no prefix; otherwise this
            // throws.
            int level = ParseLevelByObjectName (child);
            if (objectName.Contains (LEVEL_BUTTON_OBJECT_STRING)) 
            {
                // Dictionary.Add throws if two children of the same kind share a number. The
                // stored component is null if the child lacks it.
                levelButtonTable.Add (level, child.GetComponent<LevelButton> ());
            }
            else if (objectName.Contains (BOSS_BUTTON_OBJECT_STRING)) 
            {
                bossButtonTable.Add (level, child.GetComponent<BossButton> ());
            }
            else if (objectName.Contains (CHAPTER_GATE_OBJECT_STRING)) 
            {
                chapterGateTable.Add (level, child.GetComponent<ChapterGateButton> ());
            }
        }
    }

    public void Setup()
    {
    }


    private int ParseLevelByObjectName(GameObject buttonObject)
    {
        string buttonName = buttonObject.name.ToUpper();
        string[] split = buttonName.Split('_');
        // For example, "LevelButton_12" becomes "LEVELBUTTON_12", the split gives ["LEVELBUTTON",
        // "12"], and 12 is returned.
        string levelString = split[1];
        int level = int.Parse(levelString);
        return level;
    }
}
