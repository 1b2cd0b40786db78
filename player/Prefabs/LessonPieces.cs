// Board pieces only the lessons' levels use: the tower's TNT (blows up when hit, level 48), its area divider and
// the scrolling background the tower's container names (levels 10, 48), and the rotten meat that spreads sickness
// over the cubes around it when destroyed (level 49), with the sickness it spreads. Blank art named after what it shows.
using UnityEngine;
using static Build;

static class LessonPieces
{
	static GameObject Piece(string name, BlockerType type, int hp, string score)
	{
		var g = Go(name);
		g.tag = "GravityElement";
		Add<Rigidbody2D>(g, "isKinematic", true);
		Add<BoxCollider2D>(g, "size", new Vector2(0.9f, 0.9f));
		GameScene.Art(g, "blocker", name + "_1");
		GameScene.Art(g, "cubesprite", "cube").gameObject.SetActive(false);
		var sprites = new Sprite[hp];
		for (int i = 0; i < hp; i++) sprites[i] = Resources.Load<Sprite>(name + "_" + (i + 1));
		Add<GravityBlocker>(g, "type", type, "hitPoints", hp, "maxHitPoints", hp, "spriteList", sprites, "scoreID", score,
			"hudIcon", name, "tileName", "", "gravityParticle", "");
		return g;
	}

	[Prefab("Prefabs/Obstacle/ObstructionElements/obs_tnt")]
	static GameObject Tnt() => Piece("obs_tnt", BlockerType.AREA_DESTROYER, 1, "standardBlockerScore");

	// The plank under an area (LEVEL_DIVIDER from the level data): no hit breaks it, the scroll to the next area removes it.
	[Prefab("Prefabs/Obstacle/ObstructionElements/obs_divider")]
	static GameObject Divider()
	{
		var g = Piece("obs_divider", BlockerType.LEVEL_DIVIDER, 1, "standardBlockerScore");
		g.GetComponent<BoxCollider2D>().size = new Vector2(7.2f, 0.3f);
		g.GetComponent<GravityBlocker>().destroyable = false;
		return g;
	}

	// The tower (a container's `scrollable_tower` element): two areas, ten units apart, the board (the
	// GamePlayManager) following the mover from one scroll position to the next, the areas' art on the mover.
	[Prefab("Prefabs/Backgrounds/BG_Elements/scrollable_tower")]
	static GameObject Tower()
	{
		var g = Go("scrollable_tower");
		var mover = Go<GravityMover>("scrollArea", g.transform);
		for (int i = 0; i < 2; i++) GameScene.Art(mover.gameObject, "area" + (i + 1), "tower_area" + (i + 1)).transform.localPosition = new Vector3(0, -10 * i, 0);
		Add<ScrollableBackground>(g, "scrollPositions", new[] { Vector3.zero, new Vector3(0, 10, 0) }, "scrollArea", mover, "speed", 5f);
		return g;
	}

	// The sickness covers one cube, as an ice cage does; chaining the cube clears it.
	[Prefab("Prefabs/Obstacle/ObstructionElements/obs_sickness")]
	static GameObject Sickness() => Piece("obs_sickness", BlockerType.IMPURITY_SICKNESS, 1, "standardCageScore");

	[Prefab("Prefabs/Obstacle/ObstructionElements/obs_rottenmeat")]
	static GameObject RottenMeat()
	{
		var g = Piece("obs_rottenmeat", BlockerType.ROTTEN_MEAT, 1, "standardBlockerScore");
		Add<RottenMeatSettings>(g).Setup((GameObject)Resources.Load("Prefabs/Obstacle/ObstructionElements/obs_sickness"), 1.2f);
		return g;
	}
}
