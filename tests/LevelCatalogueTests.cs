using System.IO;
using System.Linq;
using GravityCore;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Every level of the five chapters ships its data: each level of the catalogue loads through the game's own loader
// and gives back its catalogue row (objective, target, star scores, limit) as the game derives a row from its data.
public class LevelCatalogueTests
{
	[Fact]
	public void EveryCataloguedLevelLoadsAndMatchesItsRow()
	{
		EngineHost.Reset();
		var summary = GravityLevelSummaryData.LoadData();
		var pack = JArray.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "LevelData/LevelDataPack.json")));
		Assert.Equal(100, summary.levelData.Length);
		for (int level = 1; level <= 100; level++)
		{
			var row = summary.GetLevelData(level);
			var data = GravityLevelData.GetLevelData(level.ToString());
			var derived = new GravitySimpleLevelData();
			derived.SetupWithLevelData(data);
			Assert.Equal(row.dataString, derived.dataString);
			Assert.Equal(row.objectiveCollectType, derived.objectiveCollectType);
			Assert.Equal(row.objectiveCollectAmounts, derived.objectiveCollectAmounts);
			Assert.Equal(new[] { row.GetTargetScore(), data.gameplayData.scoreReq.twoStar, data.gameplayData.scoreReq.threeStar },
				pack.Single(l => (int)l["id"] == level)["scoreTarget"].Select(t => (int)t));
			// A chapter's last level is its boss level, as the map counts it.
			Assert.Equal(level % 20 == 0, row.GetObjectiveType() == (int)ObjectiveType.DEFEAT_BOSS);
		}
	}
}
