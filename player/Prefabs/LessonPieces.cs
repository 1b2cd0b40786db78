// Board pieces only the lessons' levels use: the tower's TNT (blows up when hit, level 48) and the rotten meat
// that spreads sickness over the cubes around it when destroyed (level 49), with the sickness it spreads.
// Blank art named after what it shows.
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
