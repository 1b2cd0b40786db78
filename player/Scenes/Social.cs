// The chapter gate's panels on the world map: the torch gate (NewChapterGatePanel: torches against the
// limit, gold price, ask friends, quests, video), its opened view (NewChapterGateCompletedPanel) and the
// gold purchase of the missing torches (BuyAllTorchPanel). The social panels, filled in on the plain
// ones LevelWorldMap.cs makes: the Facebook pitch (ConnectFbPanel), logout and mail (which the game opens
// only for a logged-in player); the boss-defeated share (ShareBossCompletePanel); the
// not-logged-in friends pane (OfflineFriendPanel) of the briefing and of the results.
using UnityEngine;
using static Build;

static class SocialPanels
{
	[ScenePart("LevelWorldMap")]
	static void Map(SceneContext ctx)
	{
		var v = ctx.Views;
		var gate = Panel<ChapterGateScreen>(ctx, "NewChapterGatePanel");
		var t = gate.transform;
		Go<UISprite>("Foreground", ((Component)Get(gate, "torchProgressBar")).transform, "mSpriteName", "gate_bar");
		Label(Button(t, gate, "OnFacebookButtonClicked", "FacebookButton").transform, "Label", "Ask friends");
		Label(Button(t, gate, "OnPurchaseUnlockClicked", "BuyTorchesButton").transform, "Label", "Buy torches");
		Button(t, gate, "OnQuestButtonClicked", "QuestButton");
		Button(t, gate, "OnWatchVideoAdsClicked", "VideoButton");
		Button(t, gate, "OnCloseButtonClicked", "CloseButton");

		var done = Panel<ChapterGateCompleteScreen>(ctx, "NewChapterGateCompletedPanel");
		Label(Button(((GameObject)Get(done, "lockedChapterGate")).transform, done, "OnOpenGateButtonClick", "OpenGateButton").transform, "Label", "Open the gate");
		Label(((GameObject)Get(done, "completedChapterGate")).transform, "Label", "This gate is open.");
		Button(done.transform, done, "OnCloseButtonClick", "CloseButton");

		var buy = Panel<BuyAllTorchScreen>(ctx, "BuyAllTorchPanel");
		Set(buy, "purchaseButtonObject", Button(buy.transform, buy, "OnBuyButtonClicked", "BuyButton").gameObject);
		Button(buy.transform, buy, "OnCloseButtonClicked", "CloseButton");

		var fb = v.Find("ConnectFbPanel").GetComponent<ConnectFbScreen>();
		Label(fb.transform, "Text", "Connect to Facebook to play with your friends!");
		Add<UISprite>((GameObject)Get(fb, "goldIconSprite"), "mSpriteName", "icon_gold");
		Button(fb.transform, fb, "OnConnectFbClick", "ConnectButton");
		var logout = v.Find("FbLogoutPanel").GetComponent<FBLogoutScreen>();
		Button(logout.transform, logout, "OnFBLogoutClicked", "LogoutButton");
		var mail = v.Find("MailPanel").GetComponent<MailScreen>();
		OnClick(((UIButton)Get(mail, "acceptButton")).gameObject, mail, "AcceptRequest");
		Button(((GameObject)Get(mail, "inviteUI")).transform, mail, "InviteFriends", "InviteButton");

		var share = Panel<ShareBossCompleteScreen>(ctx, "ShareBossCompletePanel");
		Label(Button(share.transform, share, "OnShareButtonClick", "ShareButton").transform, "Label", "Share");
		Button(share.transform, share, "OnCloseButtonClick", "CloseButton");

		Offline(v.Find("LevelBriefingScreenPanel/offlineFriendScrollView"));
	}

	[ScenePart("GameScene")]
	static void Game(SceneContext ctx) => Offline(ctx.Views.Find("ResultsUIPanel/offlineFriendScrollView"));

	// The friends pane while not logged in: the player's own high score and the login reward's gold.
	static void Offline(Transform pane) => Go<OfflineFriendPanel>("OfflineFriendPanel", pane, "playerNameLabel", Label(pane, "Name", ""),
		"playerScoreLabel", Label(pane, "Score", ""), "goldIconSprite", Go<UISprite>("GoldIcon", pane, "mSpriteName", "icon_gold").gameObject);
}
