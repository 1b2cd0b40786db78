// Gameplay prefabs: the cube colours (TileData), the scene's reference tile, bombs and collectible, and the
// blockers, impurities and collectibles the level data names. Blank art named after what it shows.
// World units: a cube is 0.8 across; two cubes link within 1.2 (connect radius 0.6 each).
using System.Linq;
using UnityEngine;
using static Build;

static class GameplayPrefabs
{
	public static readonly string[] Colours = { "fire", "water", "air", "lightning", "fairy", "ghost" };
	public static readonly string[] BombNames = { "area", "line", "color", "cross", "doublearea" };

	[Prefab("Prefabs/TileDataPrefabs")]
	static GameObject TileColour(string name)
	{
		string colour = name.StartsWith("tiledata_") ? name.Substring(9) : null;
		if (System.Array.IndexOf(Colours, colour) < 0) return null;
		var g = Go(name);
		Add<SpriteRenderer>(g, "sprite", Resources.Load<Sprite>("cube_" + colour));
		GameScene.Art(g, "outline", "outline_" + colour);
		var anim = CubeAnimation(g, "cube_" + colour);
		Add<TileData>(g, "tilename", colour, "connectRadius", 0.6f, "colliderRadius", 0.4f, "bombSprite", Resources.Load<Sprite>("bomb_" + colour),
			"tileAnimation", anim, "mainAnimationObject", anim.transform.Find("animation/main").gameObject);
		return g;
	}

	// The animated cube drawn in place of the tile's sprite: animation/main/body01 with clips named as played.
	static GravityTileAnimation CubeAnimation(GameObject data, string art)
	{
		var g = Go("cubeAnimation", data.transform);
		var body = Go("animation", g.transform);
		var clips = new[] { "idle", "hint", "touchhint", "idlesquash", "idleflip" };
		foreach (var c in clips) Clip(body, c, 1f);
		GameScene.Art(Go("main", body.transform), "body01", art);
		return Add<GravityTileAnimation>(g, "animationNames", clips, "animationBody", body.GetComponent<Animation>(),
			"animationWings", new Animation[0], "tuckedWing", Go("wing_tucked", g.transform), "extendWing", Go("wing_extended", g.transform));
	}

	[Prefab("Prefabs/GravityElementsWorld/ref_cube_hex")]
	static GameObject RefCube() => Tile(Go("ref_cube_hex"));

	// Blockers by prefab name: type, hit points (one sprite per hit point left) and score key.
	[Prefab("Prefabs/Obstacle/ObstructionElements")]
	static GameObject Blocker(string name)
	{
		var kinds = new System.Collections.Generic.Dictionary<string, (BlockerType, int, string)>
		{
			{ "obs_box_wood", (BlockerType.WOOD_BOX, 2, "standardBlockerScore") }, { "obs_box_stone", (BlockerType.STONE_BOX, 3, "heavyBlockerScore") },
			{ "obs_box_ice", (BlockerType.IMPURITY_CAGE, 1, "standardCageScore") }, { "obs_impurity_contagious", (BlockerType.IMPURITY_CONTAGIOUS, 1, "standardCageScore") },
		};
		if (!kinds.TryGetValue(name, out var k)) return null;
		var g = Go(name);
		g.tag = "GravityElement";
		Add<Rigidbody2D>(g, "isKinematic", true);
		Add<BoxCollider2D>(g, "size", new Vector2(0.9f, 0.9f));
		var sprite = GameScene.Art(g, "blocker", name + "_1");
		GameScene.Art(g, "cubesprite", "cube").gameObject.SetActive(false);
		var sprites = new Sprite[k.Item2];
		for (int i = 0; i < sprites.Length; i++) sprites[i] = Resources.Load<Sprite>(name + "_" + (i + 1));
		Add<GravityBlocker>(g, "type", k.Item1, "hitPoints", k.Item2, "maxHitPoints", k.Item2, "spriteList", sprites, "scoreID", k.Item3,
			"hudIcon", name, "tileName", "", "gravityParticle", "");
		return g;
	}

	// An impurity: a patch (trigger) that cubes cleared over it wear down, one sprite per hit point left.
	[Prefab("Prefabs/GravityElementsWorld/impurity_goo")]
	static GameObject Impurity()
	{
		var g = Go("impurity_goo");
		Add<BoxCollider2D>(g, "size", new Vector2(1.6f, 1.6f), "isTrigger", true);
		GameScene.Art(g, "impurity", "impurity_goo_1");
		Add<GravityImpurity>(g, "sprites", new[] { 1, 2, 3 }.Select(i => Resources.Load<Sprite>("impurity_goo_" + i)).ToList());
		return g;
	}

	[Prefab("Prefabs/GravityVFX/scorestar")]
	static GameObject ScoreStar()
	{
		var g = Go("scorestar");
		GameScene.Art(g, "star", "scorestar");
		g.AddComponent<StarScore>();
		return g;
	}

	// A cube: body, round collider, "sprite" and "outline" children, the shake's element.
	public static GameObject Tile(GameObject g)
	{
		Element(g);
		GameScene.Art(g, "sprite", "cube");
		GameScene.Art(g, "outline", "outline").gameObject.SetActive(false);
		g.AddComponent<SpriteGroup>();
		Add<GravityTile>(g);
		g.AddComponent<GravityShakeElement>();
		return g;
	}

	public static GameObject Bomb(GameObject g, BombType type)
	{
		Element(g);
		var tile = GameScene.Art(g, "sprite", "bomb_tile");
		var bomb = GameScene.Art(g, "bomb", "bomb_" + BombNames[(int)type]);
		Add<GravityBomb>(g, "tileSprite", tile, "bombSprite", bomb, "bombType", type, "blastRadius", 1.5f,
			"lineBlastDistance", 16f, "lineBlastWidth", 0.6f, "bombStrength", 1f);
		switch (type)
		{
			case BombType.AREA_BOMB: g.AddComponent<AreaBombTrigger>(); break;
			case BombType.LINE_BOMB: g.AddComponent<LineBombTrigger>(); break;
			case BombType.COLOR_BOMB: g.AddComponent<ColorBombTrigger>(); break;
			case BombType.CROSS_BOMB: g.AddComponent<CrossBombTrigger>(); break;
			default: g.AddComponent<DoubleAreaBombTrigger>(); Add<GravityBombTimeTrigger>(g, "delayTrigger", 1f); break;
		}
		return g;
	}

	public static GameObject Collectible(GameObject g)
	{
		Element(g);
		GameScene.Art(g, "sprite", "collectible_meat");
		Add<GravityCollectible>(g, "icon", "meat", "gravityParticle", "");
		return g;
	}

	static void Element(GameObject g, float radius = 0.4f)
	{
		g.tag = "GravityElement";
		g.AddComponent<Rigidbody2D>();
		Add<CircleCollider2D>(g, "radius", radius);
	}
}
