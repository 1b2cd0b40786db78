// The world map's prefabs (Resources/Prefabs/WorldMap/..., NewWorldMap/Chapter<n>):
// the map root with its cameras and singletons, the node manager with its reference buttons and node
// positions, boss buttons, chapters, cloud cover, the character and the boat. Map units are pixels.
using UnityEngine;

static class WorldMapPrefabs
{
	public const int MapLayer = 9;
	const float NodeStep = 120f;

	// Where node i (0..19; 20 is the gate) of a chapter sits: a zigzag up the map, chapter after chapter.
	public static Vector3 NodePos(int chapter, int i) => new Vector3(i == 20 ? 0 : i % 2 == 0 ? -120 : 120, ((chapter - 1) * 21 + i) * NodeStep, 0);

	// The map root: cameras, the container the chapters go in, the NGUI root of the nodes (CloudRoot) with
	// the level handler, the character's transition handler, the boat; the scroller, clouds and avatars.
	[Prefab("Prefabs/WorldMap/WorldMapRoot")]
	static GameObject Root()
	{
		var root = Build.Go("WorldMapRoot");
		root.layer = MapLayer;
		var t = root.transform;
		MapCamera("WorldMapCamera", t).tag = "WorldMapCamera";
		MapCamera("CloudCamera", t);
		MapCamera("HidingCamera", t);
		Build.Go("ViewableContainer", t);
		var cloudRoot = Build.Go("CloudRoot", t);
		Build.Add<UIPanel>(cloudRoot);
		Build.Go("AvatarIconContainer", cloudRoot.transform);
		var boat = Build.Go<TransitionButton>("TransitionButton", cloudRoot.transform, "chapter", 5, "levelToPlay", 10005);
		Build.Go("Boat", boat.transform);
		boat.transform.localPosition = NodePos(5, 20) * LevelNodesScale();
		Build.OnClick(boat.gameObject, boat, "OnLevelButtonClicked");
		var handler = Build.Go<WorldMapLevelHandler>("WorldMapLevelHandler", cloudRoot.transform, "transitionButton", boat);
		Build.Go<WorldMapTransitionHandler>("WorldMapTransitionHandler", cloudRoot.transform, "worldMapLevelHandler", handler);
		Build.Go<WorldMapScroller>("WorldMapScroller", t, "lowerBoundScroll", Build.Go("LowerBound", t).transform,
			"upperBoundScroll", Build.Go("UpperBound", t).transform);
		t.Find("UpperBound").localPosition = new Vector3(0, NodePos(5, 20).y, 0);
		var clusters = Build.Go("CloudClusters", t);
		Build.Go<CloudDisperseManager>("CloudDisperseManager", t, "cloudClusters", new[] { Cluster(clusters.transform, 41), Cluster(clusters.transform, 61) });
		Build.Go<AdventureMapAvatar>("AdventureMapAvatar", cloudRoot.transform, "avatarIconContainer", cloudRoot.transform.Find("AvatarIconContainer").gameObject,
			"worldMapLevelHandler", handler, "levelContainerPrefab", EngineHost.Template(() => Build.Go<CascadeAvatarView>("LevelContainer").gameObject));
		Build.Go<WorldMapUIObserver>("WorldMapUIObserver", t);
		return root;
	}

	static float LevelNodesScale() => Mathf.Min(Screen.width, Screen.height) / (float)Mathf.Max(Screen.width, Screen.height) / (9f / 16f);

	static GameObject MapCamera(string name, Transform parent)
	{
		var cam = Build.Go<Camera>(name, parent, "orthographic", true, "orthographicSize", 480f);
		Build.Add<TweenPosition>(cam.gameObject).enabled = false;
		Clip(cam.gameObject, "ZoomIn", 1f);
		return cam.gameObject;
	}

	// An Animation whose default clip is this one, played when code asks (not on enable).
	static void Clip(GameObject go, string name, float length)
	{
		var clip = Build.Clip(go, name, length);
		var a = go.GetComponent<Animation>();
		a.clip = clip;
		a.playAutomatically = false;
	}

	// A cloud cluster that disperses when the player reaches the level: a cloud with its dispersal clip.
	static GameObject Cluster(Transform parent, int level)
	{
		var c = Build.Go("Cluster" + level, parent);
		Clip(Build.Go("Cloud", c.transform), "CloudDisperseAnimation", 1f);
		return c;
	}

	[Prefab("Prefabs/WorldMap/WorldMapSetupHandler")]
	static GameObject SetupHandler() => Build.Go<WorldMapSetupHandler>("WorldMapSetupHandler").gameObject;

	// The node manager (created under CloudRoot): the creator with its reference buttons and the node
	// positions of the five chapters (chapter 5 ends in the boat, not a gate), and the rays on the current node.
	[Prefab("Prefabs/WorldMap/LoadingSystem/LevelNodesManager")]
	static GameObject NodesManager()
	{
		var m = Build.Go<LevelNodesManager>("LevelNodesManager");
		m.gameObject.layer = MapLayer;
		var rays = Build.Go("RayEffects", m.transform, false);
		var positions = new LevelNodePositionData[5];
		for (int c = 1; c <= 5; c++)
		{
			var p = new Vector3[20];
			for (int i = 0; i < 20; i++) p[i] = NodePos(c, i);
			positions[c - 1] = Build.Go<LevelNodePositionData>("Chapter" + c + "Positions", m.transform, "chapter", c, "positions", p, "gatePosition", NodePos(c, 20), "hasGate", c < 5);
		}
		var creator = Build.Add<LevelNodeCreator>(m.gameObject, "chapterNodePositions", positions,
			"refLevelButton", EngineHost.Template(LevelButtonRef), "refBossButton", EngineHost.Template(LevelButtonRef), "refGateButton", EngineHost.Template(GateButtonRef));
		Build.Set(m, "rayEffects", rays, "nodeCreator", creator);
		return m.gameObject;
	}

	// A node: LevelNode, a collider (off while locked) and a button calling the node's click handler.
	static T Node<T>(string name) where T : MonoBehaviour
	{
		var go = Build.Go(name);
		go.layer = MapLayer;
		Build.Add<LevelNode>(go);
		var b = Build.Add<T>(go);
		Build.OnClick(go, b, "OnLevelButtonClicked");
		return b;
	}

	static UISprite[] Stars(Transform parent)
	{
		var s = new UISprite[3];
		for (int i = 0; i < 3; i++) s[i] = Build.Go<UISprite>("Star" + (i + 1), parent, "mSpriteName", "icon_star_empty");
		return s;
	}

	static GameObject LevelButtonRef()
	{
		var b = Node<LevelButton>("LevelButton");
		Build.Set(b, "levelLabel", Build.Label(b.transform, "Number", ""), "backgound", Build.Go<UISprite>("Background", b.transform, "mSpriteName", "LEVEL_Locked"),
			"stars", Stars(b.transform));
		Clip(b.gameObject, "LevelUnlock", 0.5f);
		return b.gameObject;
	}

	static GameObject GateButtonRef()
	{
		var b = Node<ChapterGateButton>("GateButton");
		var flames = new GameObject[3];
		for (int i = 0; i < 3; i++) flames[i] = Build.Go<UISprite>("Flame" + (i + 1), b.transform, "mSpriteName", "gate_flame").gameObject;
		Build.Set(b, "backgound", Build.Go<UISprite>("Background", b.transform, "mSpriteName", "CHAPTER_Locked"), "flames", flames);
		return b.gameObject;
	}

	// BossButton_20..80, and the king at 100: alive/defeated art, the reveal cut-scene (a clip), stars.
	[Prefab("Prefabs/WorldMap/LoadingSystem/bossbuttons")]
	static GameObject BossButton(string name)
	{
		if (!name.StartsWith("BossButton_") || !int.TryParse(name.Substring(11), out int level) || level % 20 != 0 || level < 20 || level > 100) return null;
		BossButton b = level == 100 ? Node<KingBossButton>(name) : Node<BossButton>(name);
		var normal = Build.Go("Normal", b.transform);
		var cut = Build.Go("Cutscene", b.transform, false);
		Clip(Build.Go("Reveal", cut.transform), "BossReveal", 1f);
		Build.Set(b, "bossAliveObject", Build.Go<UISprite>("BossAlive", normal.transform, "mSpriteName", "boss_" + level).gameObject,
			"bossDefeatedObject", Build.Go<UISprite>("BossDefeated", normal.transform, "mSpriteName", "boss_" + level + "_defeated").gameObject,
			"normalObject", normal, "cutsceneObject", cut, "stars", Stars(b.transform), "textBubble", Build.Wire(Build.Go<TextBubble>("TextBubble", b.transform,
			"enterAnim", new AnimationClip { name = "BubbleEnter", length = 0.3f }, "exitAnim", new AnimationClip { name = "BubbleExit", length = 0.3f })));
		return b.gameObject;
	}

	// Chapter<n>: its background and scenery, shown by ChapterHolder.
	[Prefab("Prefabs/NewWorldMap")]
	static GameObject Chapter(string name)
	{
		if (!name.StartsWith("Chapter") || !int.TryParse(name.Substring(7), out int n) || n < 1 || n > 5) return null;
		var h = Build.Go<ChapterHolder>(name);
		h.gameObject.layer = MapLayer;
		var bg = Build.Go("Background", h.transform, false);
		Build.Add<SpriteRenderer>(bg).sprite = Resources.Load<Sprite>("chapter" + n + "_background");
		h.backgroundHolder = bg;
		h.assetsHolder = new[] { Build.Go("Scenery", h.transform, false) };
		h.transform.localPosition = new Vector3(0, NodePos(n, 10).y, 0);
		return h.gameObject;
	}

	// The cloud cover of the five chapters: each holder's cloud layers carry the dispersal clip.
	[Prefab("Prefabs/WorldMap/CloudCoverPanel")]
	static GameObject CloudCover()
	{
		var h = Build.Go<CloudHandler>("CloudCoverPanel");
		h.cloudHolder = new CloudHolder[5];
		for (int c = 0; c < 5; c++)
		{
			var holder = Build.Go<CloudHolder>("Chapter" + (c + 1) + "Clouds", h.transform);
			var a = new Animation[2];
			for (int i = 0; i < 2; i++)
			{
				var cloud = Build.Go("Cloud" + (i + 1), holder.transform);
				Clip(cloud, "CloudDisperseAnimation", 1f);
				Build.Clip(cloud, "CloudBounceAnim", 1f);
				a[i] = cloud.GetComponent<Animation>();
			}
			holder.cloudAnimations = a;
		}
		return h.gameObject;
	}

	// The player's avatar on the map (child 0), with the picture (UITexture) friends' avatars use too.
	[Prefab("Prefabs/WorldMap/CharacterPanel")]
	static GameObject Character()
	{
		var p = Build.Go("CharacterPanel");
		Build.Go<UITexture>("Picture", Build.Go("Character", p.transform).transform);
		return p;
	}

	[Prefab("Prefabs/WorldMap/boat01")]
	static GameObject Boat() => Build.Go<UISprite>("boat01", null, "mSpriteName", "boat01").gameObject;
}
