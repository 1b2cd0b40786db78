// GameScene, more of the level: the HUD's pause and shake buttons, the hint timer, the shuffle grid,
// the pause and leave-level panels; the booster panel of the map's and the level's briefing; the boss prefab the
// boss level names.
using UnityEngine;
using static Build;

static class GameMore
{
	[ScenePart("GameScene")]
	static void Part(SceneContext ctx)
	{
		// The hint handler takes its hint time from its timer (4 s shown, 4 s hidden).
		GameObject.Find("HintHandler").GetComponent<CountdownTimer>().SetupTimer(4f);

		// The shuffle's grid over the board (10 x 10 cells): the cubes it reaches from its top-left cell are redropped.
		Go<GridHandler>("GridHandler", null, "gridSpacing", new Vector2(3.2f, 4.4f), "column", 10, "row", 10).gameObject.layer = 12;

		var hud = GameObject.Find("GameHUDPanel").GetComponent<GameHudScreen>();
		Button(Go("TopLeftAnchor", hud.transform).transform, hud, "OnPauseButtonClicked", "PauseButton");
		// The booster buttons in the HUD's order (axe, whirlwind, limestone, magic dust).
		var boosters = (System.Collections.Generic.List<GameBoosterButton>)Get(hud, "boosterButtons");
		for (int i = 0; i < boosters.Count; i++) OnClick(Set(boosters[i], "boosterType", (BoosterConstants.MainGameBoosterType)i).gameObject, boosters[i], "OnButtonClicked");
		var shake = ((GameObject)Get(hud, "shakeButton")).AddComponent<ShakeBoosterButton>();
		shake.gameObject.AddComponent<CountdownTimer>();
		Wire(shake);
		OnClick(shake.gameObject, shake, "OnShakeClicked");

		var pause = Panel<PauseScreen>(ctx, "PausePanel");
		Button(pause.transform, pause, "OnClickResumeButton", "ResumeButton");
		OnClick(((UIButton)Get(pause, "adventureMap")).gameObject, pause, "OnClickQuitButton");
		Button(pause.transform, pause, "OnGoldButtonClicked", "GoldButton");
		Button(pause.transform, pause, "OnHowToPlayClicked", "HowToPlayButton");
		OnClick(((ToggleButton)Get(pause, "musicToggle")).gameObject, pause, "OnMusicToggle");
		OnClick(((ToggleButton)Get(pause, "soundToggle")).gameObject, pause, "OnSoundToggle");

		var leave = Panel<LeaveLevelScreen>(ctx, "LeaveLevelPanel");
		Label(leave.transform, "Message", "Leave the level? You will lose a heart.");
		Button(leave.transform, leave, "OnCloseButtonClick", "CloseButton");
		Button(leave.transform, leave, "OnGiveUpButtonClick", "GiveUpButton");
		Button(leave.transform, leave, "OnContinueButtonClick", "ContinueButton");
	}

	// The pre-level boosters on the map and on GameScene's briefing (Retry): the briefing keeps its booster
	// buttons in MainView/BoostersContainer (where the booster panel looks for them) and BoosterInfoPanel activates one.
	[ScenePart("LevelWorldMap")]
	[ScenePart("GameScene")]
	static void Map(SceneContext ctx)
	{
		var briefing = ctx.Views.Find("LevelBriefingScreenPanel");
		var container = Go("BoostersContainer", Go("MainView", briefing).transform).transform;
		foreach (var b in briefing.GetComponentsInChildren<PreLevelBoosterButton>(true)) b.transform.parent = container;
		if (ctx.Views.Find("BoosterInfoPanel") != null) return;
		var info = Panel<BoosterScreen>(ctx, "BoosterInfoPanel");
		var toggle = (NewToggleButton)Get(info, "activateButton");
		foreach (var (field, name) in new[] { ("onButton", "ActivateButton"), ("offButton", "DeactivateButton") })
		{
			var b = ((UIButton)Get(toggle, field)).gameObject;
			b.name = name;
			OnClick(b, toggle, "OnToggleClicked");
		}
		Button(Go("TopLeftAnchor", info.transform).transform, info, "OnCloseButtonClick", "CloseButton");
	}

	// A boss (blocker type BOSS) with 3 hit points that attacks every second turn: it drops a wooden box or
	// locks a cube in an ice cage.
	[Prefab("Prefabs/Obstacle/ObstructionElements/boss_1")]
	static GameObject Boss()
	{
		var g = Go("boss_1");
		g.tag = "GravityElement";
		Add<Rigidbody2D>(g, "isKinematic", true);
		Add<BoxCollider2D>(g, "size", new Vector2(2.4f, 1.6f));
		var art = Resources.Load<Sprite>("boss_1");
		GameScene.Art(g, "blocker", "boss_1");
		Add<GravityBlocker>(g, "type", BlockerType.BOSS, "hitPoints", 3, "maxHitPoints", 3, "spriteList", new[] { art }, "scoreID", "heavyBlockerScore",
			"hudIcon", "king", "tileName", "", "gravityParticle", "");
		var box = ((GameObject)Resources.Load("Prefabs/Obstacle/ObstructionElements/obs_box_wood")).GetComponent<GravityBlocker>();
		Add<GravityBoss>(g, "useDumpObstacles", true, "useImprisonCubes", true, "referenceBlocker", box, "allowDamage", true,
			"attackRate", 2, "bossAttackKey", "", "bossCommentKey", new[] { "BOSS_COMMENT_STRING_1" });
		return g;
	}
}
