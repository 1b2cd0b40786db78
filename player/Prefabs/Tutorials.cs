// The tutorials: the prefabs under Resources/Prefabs/Tutorials (the level displays with their expected events,
// controllers and the hands, arrows, HUD hands and booster flier the controllers look up; the pointing hands, the
// NGUI text panel with its skip button, the map mascot and its displays) and the scene objects the tutorial code
// looks up (GameScene: the handler's level list, camera and crosshairs, the IngameUIRoot/UIBase the text panel goes
// under). Blank art named after what it shows.
using System.Linq;
using LandaRen;
using UnityEngine;
using static Build;

static class TutorialPrefabs
{
	// Levels with an in-game tutorial (a tutorialdisplay<level> below) and the map's mascot displays.
	static readonly int[] Levels = { 1, 2, 3, 5, 6, 7, 8, 10, 12, 13, 14, 20, 22, 25, 28, 29, 41, 48, 49 };
	static readonly int[] MascotLevels = { 2, 3, 9, 12, 16, 29, 10002 };

	[ScenePart("GameScene")]
	static void Game(SceneContext ctx)
	{
		var handler = GameObject.Find("TutorialHandler").GetComponent<TutorialHandler>();
		var cam = Go<Camera>("TutorialCamera", handler.transform, "orthographic", true, "orthographicSize", 5.12f);
		cam.transform.position = new Vector3(0, 0, -20);
		cam.gameObject.SetActive(false);
		var crosshairs = Go<CrosshairHandler>("CrosshairHandler", handler.transform);
		var cross = Go("crosshair", crosshairs.transform, false);
		Set(Add<Crosshair>(cross), "spriteObject", GameScene.Art(cross, "sprite", "tutorial_crosshair").gameObject);
		Set(crosshairs, "refCrosshairObject", cross);
		Set(handler, "tutorialLevels", Levels, "tutorialCamera", cam, "crosshairHandler", crosshairs);
		var root = Go("IngameUIRoot");
		root.layer = 5;
		Go("UIBase", root.transform);
	}

	// The hand that points along the focused cubes: a mover (world positions) fading in and out, pointing or pressing.
	[Prefab("Prefabs/Tutorials/tutorialHands")]
	static GameObject Hands()
	{
		var h = Go("tutorialHands");
		var hand = Go("hand", h.transform);
		var pointed = GameScene.Art(hand, "pointedHand", "tutorial_hand");
		var pressed = GameScene.Art(hand, "pressedHand", "tutorial_hand_pressed");
		pointed.gameObject.SetActive(false);
		pressed.gameObject.SetActive(false);
		Add<TutorialHands>(h, "timer", h.AddComponent<CountdownTimer>(), "handMover", Add<GravityTweenMover>(hand, "worldMovement", true),
			"handFader", Add<GravityTweenFader>(hand, "tweenSprite", pointed, "spriteGroup", new[] { pressed }, "duration", 0.2f),
			"pointedHand", pointed.gameObject, "pressedHand", pressed.gameObject);
		return h;
	}

	// The text panel: slides in at the bottom or top anchor with the mascot, two text movers take turns, Skip.
	[Prefab("Prefabs/Tutorials/ngui_tutorial/TutorialPanel")]
	static GameObject Panel()
	{
		var p = Go("TutorialPanel", null, false);
		p.layer = 5;
		Add<UIPanel>(p);
		var mover = Go("Mover", p.transform);
		var mascot = Go<UISprite>("Mascot", mover.transform, "mSpriteName", "tutorial_mascot");
		Clip(mascot.gameObject, "tw_enter", 0.5f, 0.5f, "PanelMascotEntered");
		Clip(mascot.gameObject, "tw_exit", 0.5f);
		mascot.GetComponent<Animation>().playAutomatically = false;
		mascot.gameObject.AddComponent<ContentElement>();
		var text = Go("Text", mover.transform);
		TutorialTextMover Line(string name)
		{
			var t = Go(name, text.transform, false);
			return Add<TutorialTextMover>(t, "label", Add<UILabel>(t), "mover", Add<GravityTweenMover>(t, "duration", 0.3f),
				"topPosition", new Vector3(0, 60, 0), "bottomPosition", new Vector3(0, -60, 0));
		}
		var scroller = Add<TutorialTextScroller>(text, "textMover1", Line("Text1"), "textMover2", Line("Text2"));
		var panel = Add<TutorialPanel>(p, "mover", Add<GravityTweenMover>(mover, "duration", 0.5f), "textscaler", Add<GravityTweenScaler>(text),
			"anchorBottom", Go<UIWidget>("AnchorBottom", p.transform), "anchorTop", Go<UIWidget>("AnchorTop", p.transform),
			"bgWidget", Go<UISprite>("Background", mover.transform, "mSpriteName", "tutorial_panel", "mHeight", 200),
			"mascotAnimation", mascot.GetComponent<Animation>(), "textScroller", scroller);
		Set(panel, "skipbutton", Button(mover.transform, panel, "SkipClicked", "SkipButton"));
		panel.transform.Find("AnchorBottom").localPosition = new Vector3(0, -380, 0);
		panel.transform.Find("AnchorTop").localPosition = new Vector3(0, 380, 0);
		return p;
	}

	[Prefab("Prefabs/Tutorials")]
	static GameObject Display(string name)
	{
		switch (name)
		{
			case "tutorialdisplay1": return Level1();
			case "tutorialdisplay2": return Bomb(2, TutorialEvent.BOMB_CREATED_AREA, TutorialEvent.BOMB_EXPLODED_AREA);
			case "tutorialdisplay3": return Goals(3);
			case "tutorialdisplay5": return Goals(5);
			case "tutorialdisplay6": return Level6();
			case "tutorialdisplay7": return Level7();
			case "tutorialdisplay8": return Bomb(8, TutorialEvent.BOMB_CREATED_DOUBLEAREA, TutorialEvent.BOMB_TRIGGERED);
			case "tutorialdisplay10": return Level10();
			case "tutorialdisplay12": return Bomb(12, TutorialEvent.BOMB_CREATED_COLOR, TutorialEvent.BOMB_EXPLODED_COLOR);
			case "tutorialdisplay13": return Booster<TutorialControllerAxe>(13, TutorialEvent.BOOSTER_CLICKED, TutorialEvent.OBS_BLOCKER_DESTROYED,
				TutorialEvent.COMBINED_CUBES, TutorialEvent.BOOSTER_CLICKED, TutorialEvent.OBS_BLOCKER_DESTROYED);
			case "tutorialdisplay14": return Level14();
			case "tutorialdisplay20": return Level20();
			case "tutorialdisplay22": return Booster<TutorialControllerBoosters>(22, BoosterRound(TutorialEvent.BOMB_CREATED_AREA, TutorialEvent.BOMB_EXPLODED_AREA));
			case "tutorialdisplay25": return Booster<TutorialControllerBoosters>(25, BoosterRound(TutorialEvent.BOMB_CREATED_LINE, TutorialEvent.BOMB_EXPLODED_LINE));
			// The magic dust's blast starts the controller's 4 s finale (its timer ends the lesson); the last step
			// only holds it open until then.
			case "tutorialdisplay28": return Booster<TutorialControllerMagicdust>(28, TutorialEvent.BOOSTER_CLICKED, TutorialEvent.BOMB_CREATED_COLOR,
				TutorialEvent.BOMB_EXPLODED_COLOR, TutorialEvent.DELAY_EVENT);
			case "tutorialdisplay29": return Level29();
			case "tutorialdisplay41": return Goals(41);
			case "tutorialdisplay48": return Level48();
			case "tutorialdisplay49": return Level49();
		}
		return name.StartsWith("displayprelevel") && int.TryParse(name.Substring(15), out int n) && MascotLevels.Contains(n) ? Prelevel(name) : null;
	}

	// A level's display: the steps it waits for, and the timer its controller keeps time with.
	static GameObject Display(int level, bool timer, params TutorialEvent[] events)
	{
		var d = Go("tutorialdisplay" + level);
		if (timer) d.AddComponent<CountdownTimer>();
		Add<DisplayElement>(d, "requiredEvents", events);
		return d;
	}

	// Level 1: link the focused cubes, see the moves counter (a hand over the HUD until its clip ends), link any
	// cubes. Three steps, the middle one ended by the HUD clip (TutorialController1).
	static GameObject Level1()
	{
		var d = Display(1, false, TutorialEvent.COMBINED_CUBES, TutorialEvent.COMBINED_CUBES, TutorialEvent.COMBINED_CUBES);
		var controller = Add<TutorialController1>(d);
		Set(controller, "uiAnimObject", HudHand(d, controller, "tutorial1_hud", "NotifyControllerAnimEnded"));
		return d;
	}

	// The bomb lessons (TutorialController2): link the focused cubes (a bomb at the chain's end, the hand moves onto
	// it), tap it. Level 2 the area bomb (6 cubes), 8 the double area bomb (8; the tap ends it, its blast comes a
	// second later), 12 the colour bomb (8; the cubes of its colour light up).
	static GameObject Bomb(int level, params TutorialEvent[] events)
	{
		var d = Display(level, false, events);
		Add<TutorialController2>(d);
		return d;
	}

	// The goals (TutorialController3): link the focused cubes, then a hand over the goals tray; its clip's end ends
	// the lesson a second later (ContentElement). Level 3 collects cubes; level 5 scores, its display's looping
	// effects (`tutorialeffects`, looked up by name) stopped by that link; on 41, the meat, the link under the
	// focused meat also moves it down (the controller's scripted move) and shows the arrow.
	static GameObject Goals(int level)
	{
		var d = Display(level, false, TutorialEvent.COMBINED_CUBES, TutorialEvent.COMBINED_CUBES);
		if (level == 5)
		{
			var effects = Go("tutorialeffects", d.transform);
			var loop = Clip(effects, "tutorial5_effects", 1f);
			loop.wrapMode = WrapMode.Loop;
			effects.GetComponent<Animation>().clip = loop;
		}
		var controller = Add<TutorialController3>(d, "arrowObject", level == 41 ? Arrow(d) : null);
		Set(controller, "uiAnimObject", HudHand(d, controller, "tutorial" + level + "_hud", "TutorialAnimationEnded"));
		return d;
	}

	// Level 6, the shake: the hand on the shake button, then (its timer) on the focused cubes; linking them fills
	// the shortened charge, the hand goes back to the button; the shake takes the second step and the timer ends
	// the lesson 5 s later (TutorialController6).
	static GameObject Level6()
	{
		var d = Display(6, true, TutorialEvent.COMBINED_CUBES, TutorialEvent.DELAY_EVENT);
		Add<TutorialController6>(d);
		return d;
	}

	// Level 7, the line bomb: link the seven focused cubes, tap the line bomb (TutorialController7, the booster
	// controller: it looks for a cross bomb to point at, and points at the axe button after the explosion).
	static GameObject Level7()
	{
		var d = Display(7, false, TutorialEvent.BOMB_CREATED_LINE, TutorialEvent.BOMB_EXPLODED_LINE);
		Add<TutorialController7>(d);
		return d;
	}

	// Level 10, the tower: the panel comes 3.5 s late (the handler), a second later the arrow and the hand on the
	// focused cubes; two links, the second group in its turn (TutorialController10 and its timer).
	static GameObject Level10()
	{
		var d = Display(10, true, TutorialEvent.COMBINED_CUBES, TutorialEvent.COMBINED_CUBES);
		Add<TutorialController10>(d, "arrowObject", Arrow(d));
		return d;
	}

	// Level 14, the wooden box: 4 s in, the arrow over the focused box and the hand on the cubes beside it; two
	// links beside it, the second group in its turn, break it (TutorialController14 and its timer).
	static GameObject Level14()
	{
		var d = Display(14, true, TutorialEvent.COMBINED_CUBES, TutorialEvent.COMBINED_CUBES);
		var arrow = Arrow(d);
		arrow.transform.localPosition = new Vector3(0, -0.4f, 0);
		Add<TutorialController14>(d, "arrowObject", arrow);
		return d;
	}

	// Level 20, the boss: link the focused cubes beside him; the hit hides the hand, a hand over the goals (his
	// life bar) and, on the controller's timer, the boss starts (0.5 s) and the lesson ends (2.5 s later); the
	// last step only holds it open until then (TutorialController20).
	static GameObject Level20()
	{
		var d = Display(20, true, TutorialEvent.COMBINED_CUBES, TutorialEvent.BOSS_HIT, TutorialEvent.DELAY_EVENT);
		var hud = Go("uianim", d.transform, false);
		GameScene.Art(hud, "hand", "tutorial_hand");
		Add<TutorialController20>(d, "uiAnimObject", hud);
		return d;
	}

	// A booster lesson (13, 22, 25, 28): once the panel's mascot is in, the booster flies from it to its button
	// (the flier, one flight per free booster), then the hand on the button; the controller takes it from there.
	static GameObject Booster<T>(int level, params TutorialEvent[] events) where T : TutorialControllerBoosters
	{
		var d = Display(level, true, events);
		Add<T>(d);
		var flier = Go("boosterFlier", d.transform);
		var art = GameScene.Art(flier, "booster", "tutorial_booster");
		Add<BoosterFlier>(flier, "scaler", Add<QuickScale>(art.gameObject), "moveTime", 0.6f, "xOffset", 0.5f);
		return d;
	}

	// A bomb booster's steps: click it, tap the focused cube (it becomes a bomb), tap the bomb. One use: a second
	// round would start with the booster still selected from the first, and the click that should select it
	// deselects it (with two free boosters the button's own tutorial state ends at that click).
	static TutorialEvent[] BoosterRound(TutorialEvent created, TutorialEvent exploded) => new[] { TutorialEvent.BOOSTER_CLICKED, created, exploded };

	// Level 29, the pre-level whirlwind (after the map's lesson): a hand on each area bomb it made, for 4 s (the
	// timer); no step to take, so a tap ends it too (TutorialControllerPrelevelBooster).
	static GameObject Level29()
	{
		var d = Display(29, true);
		var hands = new GameObject[2];
		for (int i = 0; i < hands.Length; i++)
		{
			hands[i] = Go("hand" + i, d.transform, false);
			GameScene.Art(hands[i], "hand", "tutorial_hand");
		}
		Add<TutorialControllerPrelevelBooster>(d, "hands", hands);
		return d;
	}

	// Level 48, the tower's TNT: the panel 5 s late (the handler), 4.2 s later the arrow over the focused TNT and
	// the hand on the cubes beside it; linking them blows it up (TutorialController48 and its timer).
	static GameObject Level48()
	{
		var d = Display(48, true, TutorialEvent.COMBINED_CUBES, TutorialEvent.OBS_BLOCKER_DESTROYED);
		var arrow = Arrow(d);
		arrow.transform.localPosition = new Vector3(0, -0.4f, 0);
		Add<TutorialController48>(d, "arrowObject", arrow);
		return d;
	}

	// Level 49, the rotten meat: link the focused cubes beside it, it spreads sickness over the cubes around it
	// (the second group, dimmed until then, lights up with the hand on it); link them (TutorialController49).
	static GameObject Level49()
	{
		var d = Display(49, false, TutorialEvent.COMBINED_CUBES, TutorialEvent.ROTTENMEAT_DESTROYED, TutorialEvent.COMBINED_CUBES);
		Add<TutorialController49>(d);
		return d;
	}

	// The arrow a lesson shows (inactive until then).
	static GameObject Arrow(GameObject display)
	{
		var arrow = Go("arrow", display.transform, false);
		GameScene.Art(arrow, "sprite", "tutorial_arrow");
		return arrow;
	}

	// A hand over a HUD part (placed by the controller), inactive until shown; its clip plays as it shows and
	// calls the ContentElement at its end.
	static GameObject HudHand(GameObject display, TutorialController controller, string clip, string atEnd)
	{
		var hud = Go("uianim", display.transform, false);
		GameScene.Art(hud, "hand", "tutorial_hand");
		var anim = Clip(hud, clip, 2.5f, 2.5f, atEnd);
		hud.GetComponent<Animation>().clip = anim;
		Add<ContentElement>(hud, "controller", controller);
		return hud;
	}

	// The map mascot: the display of a level jumps in (its clip's end shows the first line and calls the
	// entry action), speaks through a bubble of sprite letters, and jumps out.
	[Prefab("Prefabs/Tutorials/TutorialPrelevelMascot")]
	static GameObject Mascot()
	{
		var m = Go<TutorialPrelevelMascot>("TutorialPrelevelMascot");
		var letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 .,!?'".Select(c => c.ToString()).ToArray();
		var reference = GameScene.Art(m.gameObject, "letter", "text_A");
		reference.gameObject.SetActive(false);
		Go<GravitySpriteText>("TutorialText", m.transform, "characters", letters, "referenceSprite", reference, "space", 0.02f, "fontscale", 0.25f,
			"characterSprites", letters.Select(c => Resources.Load<Sprite>("text_" + (c == " " ? "space" : c))).ToArray());
		return Set(m, "tutorialLevels", MascotLevels, "cameraObject", Go("MascotCamera", m.transform, false)).gameObject;
	}

	static GameObject Prelevel(string name)
	{
		var d = Go(name);
		var enter = Clip(d, "mascot_enter", 1f, 1f, "AnimationEntranceFinished");
		Clip(d, "mascot_exit", 0.5f, 0.5f, "AnimationExitFinished");
		var anim = d.GetComponent<Animation>();
		anim.clip = enter;
		anim.playAutomatically = false;
		var mascot = Go("mascot", d.transform);
		GameScene.Art(mascot, "mascot", "tutorial_mascot");
		foreach (var c in new[] { "mascot_idle", "mascot_out" }) Clip(mascot, c, 1f);
		mascot.GetComponent<Animation>().playAutomatically = false;
		var bubble = Go("bubble", d.transform);
		var text = Go("text", bubble.transform);
		Add<PrelevelDisplay>(d, "displayAnimation", anim, "textObject", text, "jumpOutClipname", "mascot_exit",
			"mascot", Add<MascotElement>(mascot, "mascotAnimation", mascot.GetComponent<Animation>(), "idleClip", "mascot_idle", "exitClip", "mascot_out"),
			"textBubble", Add<BubbleElement>(bubble, "textObject", text));
		return d;
	}
}
