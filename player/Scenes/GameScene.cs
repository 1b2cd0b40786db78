// GameScene: the level. The main camera, the GamePlayManager with its handlers and state machine, the board
// containers the level data fills, and the UI root with the level's panels (GameUI). Other parts of the level
// (boss, boosters, pause, tutorials) add theirs as [ScenePart("GameScene")] and find the handlers by name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

static class GameScene
{
	[Scene("GameScene")]
	static void Scene(SceneContext ctx)
	{
		// The manager's Awake (CamUtils.Setup) reads the camera size before CameraScaling fits it to the screen.
		var gm = Go("GamePlayManager");
		gm.AddComponent<GamePlayManager>();
		var cam = Go<Camera>("CameraMain", null, "orthographic", true, "orthographicSize", 5.12f);
		cam.transform.position = new Vector3(0, 0, -20);
		cam.tag = "MainCamera";
		cam.gameObject.AddComponent<CameraScaling>();
		ctx.Camera = cam;

		var sm = Go("GameplayStateMachine", gm.transform);
		var machine = Add<GameplayStateMachine>(sm);
		sm.AddComponent<GameState_Initialize>(); sm.AddComponent<GameState_Intro>(); sm.AddComponent<GameState_GameStart>();
		sm.AddComponent<GameState_InGame>(); sm.AddComponent<GameState_Stopped>(); sm.AddComponent<GameState_Outro>();
		sm.AddComponent<GameState_End>(); sm.AddComponent<GameState_Restart>(); sm.AddComponent<GameState_Pause>();
		sm.AddComponent<GameState_Unpause>();

		var creator = Go<GravityLevelCreator>("LevelCreator", gm.transform);
		// GameMore's part finds this object by the name "HintHandler" and sets up the
		// CountdownTimer that Timer adds here, so the name must stay as it is.
		var hint = Add<HintHandler>(Timer(Go("HintHandler", gm.transform)), "hintMinimum", 3, "hintList", new List<GravityTouchElement>(),
			"minScale", 1f, "maxScale", 1.15f, "incrementScale", 0.01f, "delayFirstTimer", 5f, "resetHintTimer", 5f);

		var markers = Go("MarkerHandler", gm.transform);
		// Each marker is built inactive as a template under MarkerHandler, and the handler gets it
		// through its ref fields.
		var circle = Go("circlemarker", markers.transform, false);
		Add<MarkerCircle>(circle); Art(circle, "sprite", "marker_circle");
		var line = Go("linemarker", markers.transform, false);
		Add<MarkerLine>(line, "maxLineLength", 2f); Art(line, "sprite", "marker_line");
		var bombMarker = Go("bombmarker", markers.transform, false);
		// One sprite per entry of GameplayPrefabs.BombNames, loaded as "marker_" plus the name, so
		// the array keeps BombNames' order.
		Add<MarkerBomb>(bombMarker, "bombSprites", GameplayPrefabs.BombNames.Select(n => Resources.Load<Sprite>("marker_" + n)).ToArray());
		Art(bombMarker, "sprite", "marker_bomb");
		// refLineMarker and heldLine both point at the same line object.
		var markerHandler = Add<MarkerHandler>(markers, "refCircleMarker", circle, "refLineMarker", line, "heldLine", line, "bombMarker", bombMarker);

		var tiles = Go("TileHandler", gm.transform);
		var refTile = GameplayPrefabs.Tile(Go("ref_tile", tiles.transform, false));
		var tileHandler = Add<GravityTileHandler>(tiles, "referenceTile", refTile, "hintHandler", hint);

		var bombs = Go("BombHandler", gm.transform);
		var refBombs = new GameObject[5];
		// The index is cast to BombType, so refBombs[i] holds the bomb of type i; for example,
		// refBombs[2] is (BombType)2, and referenceBomb is the type-0 bomb.
		for (int i = 0; i < 5; i++) refBombs[i] = GameplayPrefabs.Bomb(Go("ref_bomb_" + i, bombs.transform, false), (BombType)i);
		var bombHandler = Add<GravityBombHandler>(Timer(bombs), "referenceBomb", refBombs[0], "referenceBombs", refBombs, "hintHandler", hint);

		var blockerHandler = Go<GravityBlockerHandler>("BlockerHandler", gm.transform);
		var impurityHandler = Go<GravityImpurityHandler>("ImpuritiesHandler", gm.transform);
		var collectibles = Go("CollectiblesHandler", gm.transform);
		GameplayPrefabs.Collectible(Go("reference_collectible", collectibles.transform, false));
		var collectibleHandler = Add<GravityCollectibleHandler>(collectibles);

		// The random push on a shake ranges over x from -2 to 2 and y from 4 to 8.
		var shake = Go<ShakeHandler>("ShakeHandler", gm.transform, "forceMin", new Vector2(-2, 4), "forceMax", new Vector2(2, 8));
		var trail = Go<ShakeChargeTrail>("trail", shake.transform);
		Set(trail, "mover", trail.gameObject.AddComponent<GravityTweenMover>());
		Set(shake, "trail", trail);
		var obstacleHint = Add<ObstacleHintHandler>(Timer(Go("ObstacleHintHandler", gm.transform)), "blockerHandler", blockerHandler);
		var collectibleHint = Add<CollectibleHintHandler>(Timer(Go("CollectibleHintHandler", gm.transform)), "collectibleHandler", collectibleHandler);
		Add<GravityElementHandler>(Timer(Go("ElementHandler", gm.transform)));

		// The effects and their camera stay off the board: a tower's scroll moves the GamePlayManager and all under it.
		var fx = Go("Effects");
		// Uses the same orthographic size as CameraMain.
		Go<Camera>("CameraGoalEffects", fx.transform, "orthographic", true, "orthographicSize", 5.12f);
		var effects = Go("EffectsHandler", fx.transform);
		// Each name is used for the GameObject, its sprite and its clip. Each clip is 1.5 s and
		// calls AnimationFinished. The object starts hidden until an effect turns it on.
		foreach (var name in new[] { "levelcomplete", "bonus_texteffect", "few_moves_texteffects", "shuffle_texteffect" })
		{
			var text = Go(name, effects.transform);
			Add<SpriteRenderer>(text, "sprite", Resources.Load<Sprite>(name));
			var clip = Clip(text, name, 1.5f, 1.5f, "AnimationFinished");
			// This line reads the Animation component that Clip has left on the object.
			text.GetComponent<Animation>().clip = clip;
			Add<GravityAnimationFX>(text);
			text.SetActive(false);
		}
		Go("dragon_to_ui_effects", effects.transform, false);
		var dragon = Go("refDragonMover", effects.transform, false);
		Add<DragonHudEffect>(dragon, "moveTweener", dragon.AddComponent<GravityTweenMover>(), "speed", 10f);
		var mover = Go("refObstacleMover", effects.transform, false);
		Add<ObstacleHudEffect>(mover, "moveTweener", mover.AddComponent<GravityTweenMover>(), "rotationTweener", mover.AddComponent<GravityTweenRotation>(), "speed", 10f);
		Wire(Add<GravityEffectsHandler>(effects, "refDragonMover", dragon, "refObstacleMover", mover));
		// Every child whose name starts with "ref" is a template. This pass leaves each of them
		// inactive after Wire has run on the handler.
		foreach (Transform t in effects.transform) if (t.name.StartsWith("ref")) t.gameObject.SetActive(false);
		// Includes inactive children (true). Each entry in characters pairs with the sprite of the
		// same index; for example, "+" sits at index 10 and gets the sprite "text_+".
		foreach (var text in effects.GetComponentsInChildren<GravitySpriteText>(true)) Set(text, "characters", Digits, "characterSprites", Digits.Select(d => Resources.Load<Sprite>("text_" + d)).ToArray());

		// Hands the manager the handlers built above, all of them children of gm, along with the
		// state machine.
		Add<GamePlayManager>(gm, "levelCreator", creator, "markerHandler", markerHandler, "tileHandler", tileHandler,
			"bombHandler", bombHandler, "blockerHandler", blockerHandler, "impurityHandler", impurityHandler,
			"collectibleHandler", collectibleHandler, "shakeHandler", shake, "hintHandler", hint,
			"obstacleHintHandler", obstacleHint, "collectibleHintHandler", collectibleHint, "stateMachine", machine);

		// These objects stand at the scene root, outside GamePlayManager, so the scroll that moves
		// the manager's tree leaves them in place.
		Go<TileDataHandler>("TileDataHandler");
		Go<GravityBgData>("WallContainer");
		Go("SpawnContainer");
		Go<GameRules>("GameRules");
		Go<GamePauseHandler>("GamePauseHandler");
		var metrics = Go("GamePlayMetrics");
		metrics.AddComponent<GamePlayData>();
		metrics.AddComponent<GamePlayMetrics>();
		var metricsHandler = Go<Balancing.BalanceMetricsHandler>("BalanceMetricsHandler");
		// The seven metric components are stored as their GameObjects, in the order listed.
		Set(metricsHandler, "metricObjects", new Component[] { Go<Balancing.MetricsMoves>("Moves", metricsHandler.transform), Go<Balancing.MetricsLevelCompletion>("Completion", metricsHandler.transform),
			Go<Balancing.MetricsBoosters>("Boosters", metricsHandler.transform), Go<Balancing.MetricsStars>("Stars", metricsHandler.transform), Go<Balancing.MetricsHearts>("Hearts", metricsHandler.transform),
			Go<Balancing.MetricsTimeInactive>("Inactive", metricsHandler.transform), Go<Balancing.MetricsStreaks>("Streaks", metricsHandler.transform) }.Select(m => m.gameObject).ToArray());
		var balance = Go<Balancing.BalanceManager>("BalanceManager", null, "balanceMetrics", metricsHandler);
		// The difficulty handler starts with no controls, and TutorialHandler below starts with no
		// tutorial levels.
		Set(balance, "difficultyHandler", Go<Balancing.DifficultyHandler>("DifficultyHandler", balance.transform, "controlArray", new Balancing.DifficultyControl[0]));
		Wire(balance);
		Go<ParticleHandler>("ParticleHandler");
		Go<GravityBoosterHandler>("BoosterHandler");
		Go<LandaRen.TutorialHandler>("TutorialHandler", null, "tutorialLevels", new int[0]);
		// The UI comes last, after every handler exists; GameMore finds GameHUDPanel by name, and
		// this call creates it.
		GameUI.Build(ctx);
	}

	/// <summary>
	/// There are 39 one-character strings: ten digits, "+", "-", "X", then 25 letters without a
	/// second X, then "!".
	/// </summary>
	static readonly string[] Digits = "0123456789+-XABCDEFGHIJKLMNOPQRSTUVWYZ!".Select(c => c.ToString()).ToArray();

	/// <summary>
	/// Returns the same object, so the call can be nested inside Add.
	/// </summary>
	static GameObject Timer(GameObject g)
	{
		g.AddComponent<CountdownTimer>();
		return g;
	}

	/// <summary>
	/// Creates a child named name under g, with a SpriteRenderer showing the sprite loaded from
	/// Resources by art. GameMore's boss prefab uses it for its "blocker" child.
	/// </summary>
	public static SpriteRenderer Art(GameObject g, string name, string art) => Go<SpriteRenderer>(name, g.transform, "sprite", Resources.Load<Sprite>(art));
}
