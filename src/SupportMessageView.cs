/*
 * Shows one support-friend message row: the sender's first name, profile picture, item icon,
 * localized text and a selection toggle. SetMessageData fills the row from a SupportFriendData,
 * choosing request text when the data has a level and invite text when it does not. The row
 * listens for two broadcast events while it exists, and clicking its toggle posts whether every
 * toggle outside group 1 is on.
 */
using System.Linq;
using UnityEngine;
using IDler;
using System;

public class SupportMessageView : MonoBehaviour 
{
	[SerializeField] private UILabel senderNameLabel;
	[SerializeField] private UILabel requestLabel;
	[SerializeField] private LocalizedLabel localizedLabel;
	[SerializeField] private UITexture senderProfileImage;
	[SerializeField] private UISprite itemSprite;	
	[SerializeField] private UIToggle toggle;
	
	/// <summary>
	/// Localization keys passed to localizedLabel.FormatText; the two request keys also receive the
	/// idle-day count.
	/// </summary>
	private string supportMessageInviteKey   	    = "SUPPORTFRIEND_INVITE_MESSAGE_STRING";
    private string supportMessageExtraMoveKey       = "SUPPORTFRIEND_SENDMOVE_MESSAGE_STRING";
    private string supportMessageHeartKey           = "SUPPORTFRIEND_SENDHEART_MESSAGE_STRING";

    private string askHeartSpriteName               = "icon_social_receiveHeart";
    private string receiveInviteSpriteName          = "icon_social_sendInvite";
    private string receiveMoreMoveSpriteName        = "icon_social_sendMoves";

	private bool isSelected = true;
	
	private SupportFriendData supportFriendData;
	private Boolean isInviteView;
	
	private void Start()
	{
		EventBroadcaster.Instance.AddObserver (EventNames.ON_SUPPORTFRIENDS_SUBTOGGLE_UPDATE, OnMainControllerChange);
		EventBroadcaster.Instance.AddObserver (EventNames.ON_SUPPORTFRIENDS_SUBTOGGLE__INVITE_UPDATE, OnInviteViewsChange);
	}
	
	private void OnDestroy()
	{		
		EventBroadcaster.Instance.RemoveObserver (EventNames.ON_SUPPORTFRIENDS_SUBTOGGLE_UPDATE);
		EventBroadcaster.Instance.RemoveObserver (EventNames.ON_SUPPORTFRIENDS_SUBTOGGLE__INVITE_UPDATE);
	}
	
	public SupportFriendData GetViewData 
	{
		get
		{
			return supportFriendData;
		}
	}

	void OnMainControllerChange(Parameters param)
	{
		bool isSubtoggleChanged = param.GetBoolExtra ("onchange", false);

		// Copies the broadcast's "onchange" flag, which is false when absent.
		isSelected = isSubtoggleChanged;
	}

	void OnInviteViewsChange()
	{
		// Only invite rows react, by switching their toggle on.
		if (!isInviteView)
		{
			return;
		}

		toggle.value = true;
	}

	void UpdateItemSpriteTexture(string item) 
	{
		string itemSpriteName = string.Empty;
		switch (item)
		{
			case "Heart":
				itemSpriteName = askHeartSpriteName;
			break;
			case "MoreMove":
				itemSpriteName = receiveMoreMoveSpriteName;
			break;
			case "Invite":
				itemSpriteName = receiveInviteSpriteName;
			break;
		}

		// An unrecognised item type leaves the sprite name empty.
		itemSprite.spriteName = itemSpriteName;
	}
	
	public void SetMessageData(SupportFriendData messageData)
	{
		supportFriendData = messageData;

		UpdateItemSpriteTexture(supportFriendData.itemType);

		bool isProfileUrlEmpty = String.IsNullOrEmpty(messageData.imageUrl);
		
		// Only the first space-separated word is shown; with no username, the name comes from the
		// friend store by social id.
		senderNameLabel.text = !String.IsNullOrEmpty(messageData.username) ? messageData.username.Split(' ')[0] : PPLSDK.FriendStore.GetFriendDataBySocialId(messageData.socialId).Name.Split(' ')[0];

		// Without an image URL the picture is fetched by social id; in both cases the callback
		// sets the texture when the picture is delivered.
		if (isProfileUrlEmpty) 
		{
			PPLSDK.SocialHelper.GetProfilePictureBySocialId(messageData.socialId, (Texture texture) => 
			{
				senderProfileImage.mainTexture = texture;

			});
		} else 
		{
			PPLSDK.SocialHelper.GetProfilePictureByUrl(messageData.imageUrl, (Texture texture) =>
			{
				senderProfileImage.mainTexture = texture;
			});
		}

		if (supportFriendData.levelId != 0)
		{
			// Item types other than MoreMove and Heart leave the label text unchanged.
			if (messageData.itemType == Request.ItemType.MoreMove.ToString())
			{
				localizedLabel.FormatText(supportMessageExtraMoveKey, messageData.idleDays);
			}
			else if(messageData.itemType == Request.ItemType.Heart.ToString())
			{
				localizedLabel.FormatText(supportMessageHeartKey, messageData.idleDays);
			}
		} else {
			localizedLabel.FormatText(supportMessageInviteKey);

			// Marks this row for the invite-toggle event handled in OnInviteViewsChange.
			isInviteView = true;
		}
	}

	public void OnToggleClick()
	{
		// UIToggle.list is shared by all toggles, so the check covers every row except toggles in
		// group 1.
		var toggleTabs = UIToggle.list.ToArray().ToList();
		
		//FILTER
		toggleTabs = toggleTabs.FindAll( toggle => {
			return toggle.group != 1;
		});			

		// All is true for an empty list, so with no other toggles the event reports true.
		bool isAllSelected = toggleTabs.All( select => { bool isTrue = true; return select.value == isTrue; } );

		Parameters param = new Parameters();
		
		param.PutExtra("OnToggleChange", isAllSelected);
		EventBroadcaster.Instance.PostEvent(EventNames.ON_SUPPORTFRIENDS_ONCHANGE, param);
	}

	public GameObject ObjectInstance
	{
		get { return gameObject; }
	}
}
