/*
 * An inbox popup that lists social requests as toggleable frames in a grid. OnShowEvent clears old
 * frames and shows the player's name and picture. Start checks connectivity and, for a logged-in
 * user, fetches requests and builds one MessageView frame for each, or shows the invite panel when
 * there are none. A master toggle and the per-message toggles stay in sync through broadcast
 * events and drive the accept button. AcceptRequest splits the selected requests into Send and Ask
 * batches, accepts each batch, grants received items, and after the last reply clears and reloads
 * the inbox.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class MailScreen : View
{
    [SerializeField] LocalizedLabel welcomeLabel;
    [SerializeField] LocalizedLabel collectAndHelpLabel;

    [SerializeField] UIGrid grid;
    [SerializeField] UIToggle toggleMainController;
    [SerializeField] UILabel playerNameLabel;
    [SerializeField] UITexture playerImageTexture;
    [SerializeField] UIButton acceptButton;

    [SerializeField] GameObject requestFramePrefab;
    [SerializeField] GameObject inviteUI;
    [SerializeField] GameObject loadingSprite;

    /// <summary>
    /// Holds every frame built by PopulateMessageView; ResetData destroys and clears them so a
    /// reload does not stack new frames on old ones.
    /// </summary>
    List<GameObject> frameInstanceList = new List<GameObject>();

    void Start()
    {
        // A per-message toggle change arrives through this event and sets the master toggle via
        // ChangeToggleControllerValue.
        EventBroadcaster.Instance.AddObserver(EventNames.ON_MESSAGE_TOGGLE_ONCHANGE, ChangeToggleControllerValue);

        NetworkChecker.Instance.CheckConnectivity(status =>{
            // When no user is logged in, neither branch runs.
            if(PPLSDK.IsLoggedIn && status == InternetStatus.Connected)
            {
                LoadMessages();
                EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_MESSAGE_COUNTER);
            }
            else if (PPLSDK.IsLoggedIn && status != InternetStatus.Connected)
            {
                loadingSprite.SetActive(false);

                GenericDialog dialog = DialogBuilder.CreateDialog("CHECK_INTERNET_CONNECTION_STRING", DialogBuilder.DialogType.GENERIC_DIALOG);
                // Dismissing the no-connection dialog closes the mail screen itself.
                dialog.SetNeutralAction(()=>{
                    Hide();
                });
            }
        });
    }

    public override void OnBackButtonPressed()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(UnityEngine.KeyCode.Space))
        {
            this.CreateFrame(new Request());
        }
    }

    public override void OnShowEvent()
    {
        base.OnShowEvent();
        SoundManager.Instance.PlaySFX("big_popup_in", 0, 1);
        inviteUI.SetActive(false);

        // Frames from an earlier showing are destroyed before the loading sprite is turned back
        // on.
        ResetData();
        loadingSprite.SetActive(true);

        if (PPLSDK.IsLoggedIn)
        {
            playerNameLabel.text = PPLSDK.SocialName;
            // The picture is assigned whenever the callback delivers it, which may be after the
            // screen is already visible.
            PPLSDK.SocialHelper.GetProfilePictureBySocialId(PPLSDK.SocialUserId, (Texture texture) =>{
                playerImageTexture.mainTexture = texture;
            });
        }
    }

    public void ConnectToFacebook()
    {
        SocialInitialization.Instance.FacebookLogin((bool success) =>{
            LoginResultAction.HandleResult(success, "LevelWorldMap");
        }, PELRODORAnalytics.FbLoginScreen.MailScreen);
    }

    public override void Hide()
    {
        base.Hide();
        SoundManager.Instance.PlaySFX("big_popup_out", 0, 1);
    }

    public void OnCloseButtonClick()
    {
        Hide();
        SoundManager.Instance.PlaySFX("button", 0, 1);
    }

    //start messages section
    void LoadMessages()
    {
        int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
        PPLSDK.RequestCenter.GetMessage((List<Request> reqs) =>{
            // An empty inbox shows the invite panel and returns before the analytics call, so the
            // view-messages event fires only when there are messages.
            if(reqs.Count == 0)
            {
                inviteUI.SetActive(true);
                loadingSprite.SetActive(false);
                return;
            }
            PopulateMessageView(reqs);
            loadingSprite.SetActive(false);

            if(AnalyticsManager.IsReleaseBuild) AnalyticsManager.Instance.ViralityViewMessages();
        });
    }

    GameObject CreateFrame(Request request)
    {
        GameObject frame = (GameObject) Instantiate(requestFramePrefab, Vector3.zero, Quaternion.identity);
        // The scale is reset to one after the frame is parented under the grid.
        grid.AddChild(frame.transform, true);
        frame.transform.localScale = Vector3.one;

        MessageView messageView = frame.GetComponent<MessageView>();
        messageView.SetMessageData (request);
        return frame;
    }

    void PopulateMessageView(List<Request> requestList)
    {
        // With no grid, nothing is built and frameInstanceList is left unchanged.
        if (grid == null)
        {
            return;
        }
        foreach(Request request in requestList)
        {
            GameObject requestView = CreateFrame(request);
            frameInstanceList.Add(requestView);
        }
    }

    public void AcceptRequest()
    {
        SoundManager.Instance.PlaySFX("button", 0, 1);
        List<Request> sendRequest = new List<Request>();
        List<Request> askRequest = new List<Request>();

        // Copies the global list of all live UIToggles and removes the master toggle; the
        // remaining toggles are treated as the per-message ones.
        List<UIToggle> toggleList = UIToggle.list.ToArray().ToList<UIToggle>();
        toggleList.Remove(toggleMainController);

        // All() is true for an empty list, so with no message toggles the method also stops here.
        bool isNoMessageSelected = toggleList.All(message => message.value == false);
        if(isNoMessageSelected)
        {
            Debug.Log("DNCCheck: No Message was selected!");
            return;
        }

        foreach (UIToggle toggle in toggleList)
        {
            if (toggle.value)
            {
                // Each toggle's parent is expected to carry the MessageView that holds its
                // Request. A selected request whose action type is neither Send nor Ask goes into
                // neither batch.
                MessageView messageView = ((Transform)toggle.transform).parent.GetComponent<MessageView>();
                if (messageView.ViewRequest.actionType == Request.RequestActionType.Send)
                {
                    sendRequest.Add(messageView.ViewRequest);
                }
                else if (messageView.ViewRequest.actionType == Request.RequestActionType.Ask)
                {
                    askRequest.Add(messageView.ViewRequest);
                }
            }
        }
        if(AnalyticsManager.IsReleaseBuild) AnalyticsManager.Instance.ViralityAcceptMessages(toggleMainController.value);

        // Counts how many batches will call back. For example, two Send requests and one Ask
        // request give 1 + 1 = 2: the first reply brings the count to 1, and only the second
        // reaches 0 and triggers OnAcceptRequestCallback.
        int pendingCallbacks = (sendRequest.Count != 0 ? 1 : 0) + (askRequest.Count != 0 ? 1 : 0);
        LoadingOverlay.Show();
        // Send and Ask batches are accepted separately; the last callback to return reloads the inbox
        // and hides the overlay.
        if(sendRequest.Count != 0)
        {
            PPLSDK.RequestCenter.AcceptSendRequest(sendRequest, (bool success) =>{
                // Items are granted and the reload is passed true regardless of the success flag
                // this callback receives.
                GiveItemsToUser(sendRequest);
                if(--pendingCallbacks == 0) OnAcceptRequestCallback(true);
            });
        }

        if(askRequest.Count != 0)
        {
            // Metrics and tracking for Ask requests are recorded before AcceptAskRequest is
            // called. TrackSendHeart fires once per heart request in release builds, so three
            // heart asks give three calls.
            int count = askRequest.Count(m => m.itemType == Request.ItemType.Heart);
            GameTotalMetrics.AddToMetric(QuestMetricNames.SENT_HEARTS, count);
            if(count > 0) FacebookFeedHelper.PostShareHeart();

            for(int i = 0; i < count; ++i)
                if(AnalyticsManager.IsReleaseBuild) AppsFlyerUtil.TrackSendHeart();

            int gateCount = askRequest.Count(m => m.itemType == Request.ItemType.MapPiece); 
            GameTotalMetrics.AddToMetric(QuestMetricNames.SENT_MAPPIECE, gateCount);
            for(int i = 0; i < gateCount; ++i) {
                if(AnalyticsManager.IsReleaseBuild) {
                    AppsFlyerUtil.TrackSendGate();
                    AnalyticsManager.Instance.ViralitySendPassport();
                }
            }

            int moveCount = askRequest.Count(m => m.itemType == Request.ItemType.MoreMove); 
            GameTotalMetrics.AddToMetric(QuestMetricNames.SENT_MOVES, moveCount);
            for(int i = 0; i < moveCount; ++i)
                if(AnalyticsManager.IsReleaseBuild) AppsFlyerUtil.TrackSendMove();

            PPLSDK.RequestCenter.AcceptAskRequest(askRequest, (bool success) =>{
                if(--pendingCallbacks == 0) OnAcceptRequestCallback(success);
            });
        }
    }

    void GiveItemsToUser(List<Request> sendRequest)
    {
        // All hearts are added in one call; Count is never negative, so the uint cast keeps its
        // value.
        int heartCount = sendRequest.Count(item => item.itemType == Request.ItemType.Heart);
        if (heartCount > 0)
        {
            ProfileDataSystem.Instance.AddHeart((uint)heartCount);
        }
        List<Request> gateList = sendRequest.Where(item => item.itemType == Request.ItemType.MapPiece).ToList();
        foreach(var request in gateList)
        {
            // Each map-piece request adds 5 torches only if IsTorchRequestNotExist is true for
            // that request's level and sender.
            if(SocialDataHelper.Inst.IsTorchRequestNotExist(request.levelId, request.fromSocialId))
            {
                ChapterGateScreen.AddCurrentTorchCount(5);
            }
        }

        List<Request> moveList = sendRequest.Where(item => item.itemType == Request.ItemType.MoreMove).ToList();
        foreach(var request in moveList)
        {
            // One more-moves counter is added per move request, to that request's level.
            MoreMovesUtil.AddMoreMovesCounterToLevel(request.levelId);
        }
    }

    void OnAcceptRequestCallback(bool success)
    {
        // Old frames are destroyed before the new fetch starts, and the master toggle is cleared
        // because all the previous selections are gone.
        ResetData();
        LoadMessages();
        toggleMainController.value = false;
        EventBroadcaster.Instance.PostEvent(EventNames.ON_UPDATE_MESSAGE_COUNTER);
        LoadingOverlay.Hide();
    }

    public void SelectAllRequest()
    {
        // With no frames under the grid, the master toggle is forced off and the accept button is
        // refreshed instead of setting any toggles.
        if (grid.transform.childCount < 1)
        {
            toggleMainController.value = false;
            CheckIfMessageSelected();
            return;
        }

        BetterList<UIToggle> toggleList = UIToggle.list;
        // UIToggle.list includes the master toggle too, so every live toggle ends up with the
        // master's value.
        foreach (var toggle in toggleList)
        {
            toggle.value = toggleMainController.value;
        }

        Parameters parameters = new Parameters();
        parameters.PutExtra("onchange", toggleMainController.value);
        EventBroadcaster.Instance.PostEvent(EventNames.ON_MESSAGE_SUBTOGGLE_UPDATE, parameters);
        CheckIfMessageSelected();
    }

    void ChangeToggleControllerValue(Parameters param)
    {
        // Reads the "OnToggleChange" extra and falls back to false when it is missing.
        var value = param.GetBoolExtra("OnToggleChange", false);
        toggleMainController.value = value;
        CheckIfMessageSelected();
    }

    void CheckIfMessageSelected()
    {
        List<UIToggle> toggleList = UIToggle.list.ToArray().ToList<UIToggle>();
        // The master toggle is counted here as well, so a checked master toggle on its own enables
        // the accept button.
        bool isMessageSelected = toggleList.Count(m=> m.value == true) > 0;
        if(acceptButton != null)
        {
            acceptButton.isEnabled = isMessageSelected;
        }
    }
    //end messages section

    void ResetData()
    {
        foreach (var item in frameInstanceList)
        {
            Destroy(item);
        }

        frameInstanceList.Clear();
    }
    public void InviteFriends()
    {
        string title = "Play with me!";
        string message = "Check this out, its a cool new Game!";
        // Passes the fixed title and message, with null for the two middle arguments.
        PPLSDK.SocialHelper.Invite(message, null, null, title);
    }
}
