/*
 * Displays one mail request. It picks an item icon from the item type and direction, shows the
 * sender's first name and picture, and sets a localized text key for sent or asked-for hearts, map
 * pieces and moves. It follows a sub-toggle broadcast to track whether it is selected. When its
 * own toggle is clicked, it broadcasts whether every toggle outside group 1 is on.
 */
using UnityEngine;
using System;
using System.Linq;

public class MessageView : MonoBehaviour {
		
		[SerializeField] UILabel senderNameLabel;
		[SerializeField] UILabel requestLabel;
		[SerializeField] LocalizedLabel localizedLabel;
		[SerializeField] UITexture senderProfileImage;
        [SerializeField] UISprite itemSprite;
		
		string gaveHeartRequest = "MAIL_GAVE_HEART_NOTIF_STRING";
		string gaveMapRequest = "MAIL_GAVE_MAPPIECE_NOTIF_STRING";
		string gaveExtraMoveRequest = "MAIL_GAVE_EXTRAMOVE_NOTIF_STRING";
		string askHeartRequest = "MAIL_ASKFOR_HEART_NOTIF_STRING";
		string askMapRequest = "MAIL_ASKFOR_MAPPIECE_NOTIF_STRING";
		string askMoreMovesRequest = "MAIL_ASKFOR_MORE_MOVES_NOTIF_STRING";

        string receiveHeartSpriteName = "icon_social_receiveHeart";
        string askHeartSpriteName = "icon_social_sendHeart";

        string receiveMapSpriteName = "icon_social_sendFire";

        string receiveInviteSpriteName = "icon_social_sendInvite";

        string receiveMoreMoveSpriteName = "icon_social_sendMoves";        

		UIToggle mainToggleController;

		/// <summary>
		/// Starts true and changes only when the sub-toggle broadcast arrives, which is registered
		/// in Start.
		/// </summary>
		bool isSelected = true;
		
		void Start()
		{
			EventBroadcaster.Instance.AddObserver (EventNames.ON_MESSAGE_SUBTOGGLE_UPDATE, OnMainControllerChange);
		}
		
		void OnMainControllerChange(Parameters param)
		{
			// If the event carries no "onchange" value, it is read as false.
			bool statusIsSelected = param.GetBoolExtra("onchange", false);
			isSelected = statusIsSelected;
		}
        
        Request viewRequest;
        public Request ViewRequest { get { return viewRequest; } }

        void UpdateItemSpriteTexture(Request request)
        {
            string spriteName = string.Empty;

            switch(request.itemType)
            {
                case Request.ItemType.Heart:

                    // Only hearts depend on direction: a sent heart shows the receive icon and a
                    // request shows the send icon. Map pieces, moves and invites ignore direction.
                    spriteName = request.actionType == Request.RequestActionType.Send? receiveHeartSpriteName : askHeartSpriteName;
                    break;

                case Request.ItemType.MapPiece:
                    
                    spriteName = receiveMapSpriteName;
                    break;

                case Request.ItemType.MoreMove:

                    spriteName = receiveMoreMoveSpriteName;
                    break;

                case Request.ItemType.Invite:

                    spriteName = receiveInviteSpriteName;
                    break;
            }

            // An item type with no case leaves the sprite name empty.
            itemSprite.spriteName = spriteName;
        }

		public void SetMessageData(Request request)
		{
            viewRequest = request;
            UpdateItemSpriteTexture(viewRequest);

			string senderID = request.fromSocialId;
			
			// The name is set only when a friend record exists; otherwise the label keeps its
			// previous text.
			if(PPLSDK.FriendStore.GetFriendDataBySocialId(senderID) != null)
				senderNameLabel.text = PPLSDK.FriendStore.GetFriendDataBySocialId(senderID).Name.Split(' ')[0];
				
			PPLSDK.SocialHelper.GetProfilePictureBySocialId(senderID,OnGetProfilePictureBySocialIdCallback);
			
			void OnGetProfilePictureBySocialIdCallback(Texture texture)
			{
				senderProfileImage.mainTexture = texture;
			}
			
			// Invites have no case in either switch, so their request text is not changed here.
			if(request.actionType == Request.RequestActionType.Send)
			{
				switch(request.itemType)
				{
					case Request.ItemType.Heart:
				
						localizedLabel.FormatText(gaveHeartRequest);				
						break;
						
					case Request.ItemType.MoreMove:
				
						localizedLabel.FormatText(gaveExtraMoveRequest);				
						break;
						
					case Request.ItemType.MapPiece:
				
						localizedLabel.FormatText(gaveMapRequest);				
						break;
				}
			}
			else
			{
				switch(request.itemType)
				{
					case Request.ItemType.Heart:
				
						localizedLabel.FormatText(askHeartRequest);				
						break;
						
					case Request.ItemType.MapPiece:
				
						localizedLabel.FormatText(askMapRequest);				
						break;
						
					case Request.ItemType.MoreMove:
				
						localizedLabel.FormatText(askMoreMovesRequest);				
						break;
				}
			}
		}
		
		public void OnToggleClick()
		{
			var toggleList = UIToggle.list.ToArray().ToList<UIToggle>();

			// Drops toggles in group 1 before checking whether all the rest are on.
			toggleList = toggleList.FindAll(toggle => toggle.group != 1);				
		
			// With no toggles left this still gives true.
			bool isAllSelected = toggleList.All( select => select.value == true );
			
			Parameters param = new Parameters();
			param.PutExtra("OnToggleChange" , isAllSelected);

			EventBroadcaster.Instance.PostEvent (EventNames.ON_MESSAGE_TOGGLE_ONCHANGE, param);
		}	
		
		
	}
