// The rest of the obstacles' board pieces: mud (covers a blocker and takes its collider), a rope (holds a blocker by a
// hinge to its end body), a trap (cages the cubes around it in ice when it breaks), the meat collectible
// a collect-objects level drops, and the collectible detector at the bottom of the board. Blank art.
using UnityEngine;
using static Build;

static class ObstaclePrefabs
{
	static GameObject Piece(string name, int hp, System.Func<GameObject, GravityBlocker> add, string score)
	{
		var g = Go(name);
		g.tag = "GravityElement";
		Add<Rigidbody2D>(g, "isKinematic", true);
		GameScene.Art(g, "blocker", name + "_1");
		var sprites = new Sprite[hp];
		for (int i = 0; i < sprites.Length; i++) sprites[i] = Resources.Load<Sprite>(name + "_" + (i + 1));
		Set(add(g), "hitPoints", hp, "maxHitPoints", hp, "spriteList", sprites, "scoreID", score, "hudIcon", name, "tileName", "", "gravityParticle", "");
		return g;
	}

	// Mud has no collider of its own: it copies the one of the blocker it covers.
	[Prefab("Prefabs/Obstacle/ObstructionElements/obs_mud")]
	static GameObject Mud() => Piece("obs_mud", 2, g => g.AddComponent<GravityMud>(), "additiveObstacleScore");

	[Prefab("Prefabs/Obstacle/ObstructionElements/obs_rope")]
	static GameObject Rope() => Piece("obs_rope", 1, g =>
	{
		Add<BoxCollider2D>(g, "size", new Vector2(0.3f, 1.2f));
		var end = Go("rope_end", g.transform);
		end.transform.localPosition = new Vector3(0, -0.6f, 0);
		return Add<GravityRope>(g, "endRope", Add<Rigidbody2D>(end, "isKinematic", true));
	}, "jointObstacleScore");

	[Prefab("Prefabs/Obstacle/ObstructionElements/obs_trap")]
	static GameObject Trap() => Piece("obs_trap", 1, g =>
	{
		Add<BoxCollider2D>(g, "size", new Vector2(0.8f, 0.8f));
		return Add<GravityTrap>(g, "trapRadius", 1.2f, "blockerToApply", BlockerType.IMPURITY_CAGE);
	}, "trapObstacleScore");

	[Prefab("Prefabs/Collectibles/meat")]
	static GameObject Meat()
	{
		var g = GameplayPrefabs.Collectible(Go("meat"));
		Set(g.GetComponent<GravityCollectible>(), "collectibletype", CollectibleType.HAM, "icon", "collectmeat");
		g.AddComponent<GravityShakeElement>();
		return g;
	}

	// The arrow the collectible hint puts over each collectible for 2 s (its clip is frozen while a chain is drawn).
	[Prefab("Prefabs/Collectibles/arrow")]
	static GameObject Arrow()
	{
		var g = Go("arrow");
		GameScene.Art(g, "sprite", "collectible_arrow");
		Add<Animation>(g).clip = Clip(g, "arrowAnimation", 1f);
		return g;
	}

	// The trigger along the bottom of the board that collects a collectible reaching it; it sits on the board (the
	// GamePlayManager), so on a tower its own scroll (INGAME_TRIGGER_BLOCKERSCROLL) keeps it at the screen's bottom.
	[ScenePart("GameScene")]
	static void Detector(SceneContext ctx)
	{
		var d = Go("CollectibleDetector", GameObject.Find("GamePlayManager").transform);
		d.transform.position = new Vector3(0, -4.2f, 0);
		Add<BoxCollider2D>(d, "size", new Vector2(7.2f, 0.4f), "isTrigger", true);
		d.AddComponent<GravityCollectibleDetector>();
	}
}
