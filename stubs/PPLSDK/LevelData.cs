// Stands in for the publisher SDK's level catalogue. LevelDataManager.Init takes the game's loader of
// the level data pack: its entries are the map's nodes in map order; an id above 10000 is a chapter gate
// (the levels since the previous gate form its chapter) and a gate's targetNumber[0] is the number of
// passports (map pieces) it asks for.
using System;
using System.Collections.Generic;

public class LevelData
{
	public int id;
	public string name;
	public List<int> scoreTarget = new List<int>();
	public List<int> targetNumber = new List<int>();
	public string boardName;
	public string backgroundName;
	public string bgm;
}

public class ChapterData
{
	public int ChapterId;
	public int FirstLevelId;
	public int LastLevelId;
	public bool HasBoss;
	public int GateId;
	public int NumberOfPassportRequired;
}

public class AdventureData : List<ChapterData> { }

public static class LevelDataManager
{
	internal const int GATE_ID_BASE = 10000;

	public static List<LevelData> levelDataPack = new List<LevelData>();
	public static AdventureData adventureData = new AdventureData();
	public static int ComingSoonNodeId;

	public static void Init(Func<List<LevelData>> loader)
	{
		levelDataPack = loader() ?? new List<LevelData>();
		adventureData = new AdventureData();
		ChapterData chapter = null;
		foreach (LevelData level in levelDataPack)
		{
			if (chapter == null)
				chapter = new ChapterData { ChapterId = adventureData.Count + 1, FirstLevelId = level.id };
			if (level.id > GATE_ID_BASE)
			{
				chapter.GateId = ComingSoonNodeId = level.id;
				chapter.NumberOfPassportRequired = level.targetNumber != null && level.targetNumber.Count > 0 ? level.targetNumber[0] : 0;
				adventureData.Add(chapter);
				chapter = null;
			}
			else
				chapter.LastLevelId = level.id;
		}
		if (chapter != null)
			adventureData.Add(chapter);
	}
}
