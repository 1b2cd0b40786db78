// GameScene's balancing and simulation objects: the rating (its settings, the calculators in priority order with
// their weighted metric settings, found by MetricType or by object name), the six difficulty controls, and the
// autoplay bot (PlayerSimulation: off until the S key, its settings, counters and toucher).
using Balancing;
using GravityPlayerSimulation;
using UnityEngine;
using static Build;

static class BalancingPart
{
	[ScenePart("GameScene")]
	static void Game(SceneContext ctx)
	{
		var manager = GameObject.Find("BalanceManager").GetComponent<BalanceManager>();
		var rating = (BalanceRating)Get(manager, "balanceRating");
		foreach (var c in rating.GetComponentsInChildren<RatingCalculator>(true)) Object.DestroyImmediate(c.gameObject);
		// Each setting: metric, clamp min/max, weight. Win tops at 3 (0.5*3 + 0.25*3 + 0.25*3), loss bottoms at -3.
		var s = Go("MetricRatings", rating.transform);
		var streak = Setting(s, "StreakMetricRating", MetricType.STREAKS, -3, 3, 0.5f);
		var winRate = Setting(s, "WinPercentageRating", MetricType.STARS, -3, 3, 0.5f);
		var stars = Setting(s, "StarsMetricRating", MetricType.STARS, 0, 3, 0.25f);
		var moves = Setting(s, "MovesMetricRating", MetricType.MOVES, 0, 3, 0.25f);
		var completion = Setting(s, "CompletionMetricRating", MetricType.LEVEL_COMPLETION, -3, 0, 0.5f);
		var inactive = Setting(s, "InactiveMetricRating", MetricType.TIME_INACTIVE, -3, 0, 0.5f);
		Set(rating, "calculators", new RatingCalculator[]
		{
			Go<InactiveRatingCalculator>("InactiveRatingCalculator", rating.transform, "type", RatingCalculatorType.INACTIVE, "ratingSettings", new[] { inactive, streak }),
			Go<WinRatingCalculator>("WinRatingCalculator", rating.transform, "type", RatingCalculatorType.WIN, "ratingSettings", new[] { streak, winRate, stars, moves }),
			Go<LossRatingCalculator>("LossRatingCalculator", rating.transform, "type", RatingCalculatorType.LOSS, "ratingSettings", new[] { streak, winRate, completion }),
		});

		// Controls, with the rating range each is active in (the dragon type's range comes from the objective,
		// preset cubes ignore theirs): hints get stingier from 1 up, shuffling helps only at -3.
		var handler = manager.GetDifficultyHandler();
		Set(handler, "controlArray", new DifficultyControl[]
		{
			Go<DiffControlAddDragonType>("AddDragonType", handler.transform),
			Go<DiffControlHintPriority>("HintPriority", handler.transform, "minBalanceRating", 1, "maxBalanceRating", 3),
			Go<DiffControlLimitAdjustment>("LimitAdjustment", handler.transform, "minBalanceRating", -3, "maxBalanceRating", 3),
			Go<DiffControlNewCubes>("NewCubes", handler.transform, "minBalanceRating", -3, "maxBalanceRating", 3),
			Go<DiffControlPresetCubes>("PresetCubes", handler.transform),
			Go<DiffControlShuffle>("Shuffle", handler.transform, "minBalanceRating", -3, "maxBalanceRating", -3),
		});

		var sim = Go("PlayerSimulation");
		Add<PlayerSimulation>(sim, "settings", Add<SimulationSettings>(sim, "simulationType", SimulationAbilityType.GOAL_ORIENTED, "showInfo", true, "waitingTime", 1f),
			"metrics", Add<SimulationMetrics>(sim), "touchSimulator", Add<TouchTilesSimulation>(sim, "touchDelay", 0.1f));
	}

	static MetricRatingSetting Setting(GameObject parent, string name, MetricType type, int min, int max, float weight) =>
		Go<MetricRatingSetting>(name, parent.transform, "type", type, "minRating", min, "maxRating", max, "ratingWeight", weight);
}
