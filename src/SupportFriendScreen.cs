/*
 * Builds a list of friends to support and sends them hearts or extra moves. Each show destroys the
 * previous rows and creates one row per idle friend and per invitable friend, up to inviteLimit.
 * After 0.2 seconds it posts an invite-update event. Row toggles and the master toggle are synced
 * through SelectAllRequest and the ON_SUPPORTFRIENDS_ONCHANGE event; CheckIfMessageSelected
 * enables the accept button when any row is on. Accept splits the checked rows by item type, sends
 * each group through PPLSDK.RequestCenter, records metrics and starts a timeout for the loading
 * overlay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SupportFriendScreen : View 
{
	[SerializeField]
	private GameObject messagePrefab;
	[SerializeField]
	private UIToggle toggleMainController;
	[SerializeField]
	private UIButton acceptButton;
	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private GameObject loadingSprite;

	private List<SupportFriendData> supportFriendList = new List<SupportFriendData>();
	/// <summary>
	/// Row objects created by SetupMessages, kept so ResetData can destroy them.
	/// </summary>
	private List<GameObject> messageInstanceList = new List<GameObject>();
	private int idleUserCount;
	private int inviteLimit = 20;
	/// <summary>
	/// Seconds after Accept before the loading overlay is hidden, even without a send callback.
	/// </summary>
	private float timeOut = 5f;

	void Start()
	{
		EventBroadcaster.Instance.AddObserver(EventNames.ON_SUPPORTFRIENDS_ONCHANGE, ChangeToggleControllerValue);
        SoundManager.Instance.PlaySFX("big_popup_in", 0, 1);
	}

	public override void OnShowEvent ()
	{
		base.OnShowEvent();
		// ResetData must run first, or rows from the previous show would stay beside the new ones.
		ResetData();
		SetupMessages();
		StartCoroutine(SelectAllInviteRequest(0.2f));
	}
	
	public override void Hide()
	{
		base.Hide();
        SoundManager.Instance.PlaySFX("big_popup_out", 0, 1);
	}

	public void OnCloseButtonClick()
	{
		Hide();
	}

	public void OnAcceptButtonClick()
	{
		Debug.Log("ACCEPT BUTTON CLICKED");
		// UIToggle.list is global, so only the toggles under the grid are kept. The master toggle
		// is removed so only message rows count.
		List<UIToggle> list = UIToggle.list.ToArray().Where(t => t.transform.IsChildOf(grid.transform)).ToList();
		list.Remove(toggleMainController);
		
		// Returns before the overlay is shown, so nothing is sent when no row is checked.
		bool isAllUnchecked = list.All(message => message.value == false);
		if (isAllUnchecked)
		{
			Debug.Log("No Message was selected!");
			return;
		}
		
		List<SupportFriendData> sendFilter = new List<SupportFriendData>();
		foreach (UIToggle toggle in list)
		{
			if (toggle.value)
			{
				// Each row toggle must sit directly under the object that carries
				// SupportMessageView.
				SupportMessageView msg = toggle.transform.parent.GetComponent<SupportMessageView>();
				sendFilter.Add(msg.GetViewData);
			}
		}

		List<SupportFriendData> sendHeart = sendFilter.Where(item => item.itemType == Request.ItemType.Heart.ToString()).ToList();
		List<SupportFriendData> sendMoreMoves = sendFilter.Where(item => item.itemType == Request.ItemType.MoreMove.ToString()).ToList();

		LoadingOverlay.Show();
		if (sendHeart.Count != 0)
		{
			PPLSDK.RequestCenter.SendToFriend(Request.ItemType.Heart, OnSendCallback, 0,
			                                  sendHeart.Select(category => category.socialId).ToArray(), null, null);

			GameTotalMetrics.AddToMetric(QuestMetricNames.SENT_HEARTS, sendHeart.Count);
			// One analytics pair per recipient, in release builds only: three hearts give three
			// ViralitySendHearts calls.
			for (int i = 0; i < sendHeart.Count; i ++)
			{
				if (AnalyticsManager.IsReleaseBuild)
				{
					AnalyticsManager.Instance.ViralitySendHearts();
					AppsFlyerUtil.TrackSendHeart();
				}
			}
		}
		if (sendMoreMoves.Count != 0)
		{
			// ToDictionary throws ArgumentException if two checked rows share a social id.
			Dictionary<string, int> sendMoveList = sendMoreMoves.ToDictionary(x => x.socialId, x => x.levelId);
			PPLSDK.RequestCenter.SendMoreMoveToFriend(sendMoveList, OnSendCallback);
			GameTotalMetrics.AddToMetric(QuestMetricNames.SENT_MOVES, sendMoreMoves.Count);
			for (int i = 0; i < sendMoreMoves.Count; i ++)
			{
				if (AnalyticsManager.IsReleaseBuild)
				{
					AnalyticsManager.Instance.ViralitySendMoves();
					AppsFlyerUtil.TrackSendMove();
				}
			}
		}

		// Whichever comes first, a send callback or this timeout, hides the overlay;
		// OnSendCallback also closes the screen whether or not the send succeeded.
		StartCoroutine(RequestTimeOut(timeOut));
	}

	private void OnSendCallback(bool success)
	{
		LoadingOverlay.Hide();
		Hide();
	}

	private IEnumerator RequestTimeOut(float delay)
	{
		yield return new WaitForSeconds(delay);
		LoadingOverlay.Hide();
	}
	
	private void SetupMessages()
	{
		// Without a friend progress controller no rows are built.
		if (FriendProgressHandler.GetInstance().Controller == null)
			return;		
		
		List<IdleFriend> idleFriendList = FriendProgressHandler.GetInstance().Controller.GetIdleFriendList();
		loadingSprite.SetActive(true);
		foreach (IdleFriend idleFriend in idleFriendList)
		{
			if (idleFriend.IdleDays > 0)
			{
				// Friends on a gate level get a MoreMove row, everyone else a Heart row.
				Request.ItemType itemType = UserProgress.IsGateLevel(idleFriend.LevelId) ? Request.ItemType.MoreMove : Request.ItemType.Heart;
				SupportFriendData data = new SupportFriendData(idleFriend.SocialId,
				                                               idleFriend.LevelId,
				                                               idleFriend.IdleDays,
				                                               itemType.ToString());
				supportFriendList.Add(data);
				idleUserCount ++;
			}
		}

		List<InvitableFriendData> invitableFriendList = PPLSDK.FriendStore.GetInvitableFriendList();
		// Takes the smaller of inviteLimit and the list size: 35 invitable friends give 20 rows, 7
		// give 7.
		int currentInviteLimit = inviteLimit <= invitableFriendList.Count ? inviteLimit : invitableFriendList.Count;
		invitableFriendList = invitableFriendList.GetRange(0, currentInviteLimit);
		foreach (InvitableFriendData invitableFriend in invitableFriendList)
		{
			// Invitable friends always get a Heart row.
			string itemType = Request.ItemType.Heart.ToString();
			SupportFriendData data = new SupportFriendData(invitableFriend.InvitationId,
			                                               itemType,
			                                               invitableFriend.Name,
			                                               invitableFriend.ProfilePictureUrl);
			supportFriendList.Add(data);
		}

		foreach (SupportFriendData data in supportFriendList)
		{
			GameObject newMessage = Instantiate(messagePrefab, Vector3.zero, Quaternion.identity) as GameObject;
			grid.AddChild(newMessage.transform, true);
			// Scale is reset to one after the row is parented under the grid.
			newMessage.transform.localScale = Vector3.one;
			SupportMessageView view = newMessage.GetComponent<SupportMessageView>();
			view.SetMessageData(data);
			messageInstanceList.Add(newMessage);
		}
		loadingSprite.SetActive(false);
	}
	
	private GameObject CreateFrame(Request request)
	{
		GameObject newMessage = Instantiate(messagePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		grid.AddChild(newMessage.transform, true);
		newMessage.transform.localScale = Vector3.one;
		MessageView view = newMessage.GetComponent<MessageView>();
		view.SetMessageData(request);
		return newMessage;
	}

	/// <summary>
	/// The master toggle copies its value to every row toggle and then notifies the rows. With an empty
	/// grid it is forced off and the accept button is disabled.
	/// </summary>
	public void SelectAllRequest()
	{
		if (grid.transform.childCount < 1)
		{
			toggleMainController.value = false;
            CheckIfMessageSelected();
			return;
		}

		BetterList<UIToggle> toggles = UIToggle.list;
		foreach (UIToggle toggle in toggles)
		{
			if (toggle.transform.IsChildOf(grid.transform))
				toggle.value = toggleMainController.value;
		}
		Parameters param = new Parameters();
		param.PutExtra("onchange", toggleMainController.value);
		EventBroadcaster.Instance.PostEvent(EventNames.ON_SUPPORTFRIENDS_SUBTOGGLE_UPDATE, param);
        CheckIfMessageSelected();
	}

	/// <summary>
	/// The delay lets the rows created earlier in OnShowEvent exist before the event is posted.
	/// </summary>
	private IEnumerator SelectAllInviteRequest(float delay)
	{
		yield return new WaitForSeconds(delay);
		EventBroadcaster.Instance.PostEvent(EventNames.ON_SUPPORTFRIENDS_SUBTOGGLE__INVITE_UPDATE);
	}

	private void ChangeToggleControllerValue(Parameters param)
	{
		// Reads OnToggleChange, defaulting to false, and mirrors it on the master toggle.
		bool value = param.GetBoolExtra("OnToggleChange", false);
		toggleMainController.value = value;
        CheckIfMessageSelected();
	}

	private void CheckIfMessageSelected ()
	{
		List<UIToggle> list = UIToggle.list.ToArray().Where(t => t.transform.IsChildOf(grid.transform)).ToList();
		// The accept button is enabled when any toggle under the grid is on.
		bool isOneChecked = list.Count(m => m.value == true) > 0;
		if (acceptButton != null)
		{
			acceptButton.isEnabled = isOneChecked;
		}
	}

	private void ResetData()
	{
		foreach (GameObject instance in messageInstanceList)
		{
			// Unity's Destroy takes effect at the end of the frame, so destroyed rows stay in the
			// grid until then.
			Destroy(instance);
		}
		messageInstanceList.Clear();
		supportFriendList.Clear();
	}
}
