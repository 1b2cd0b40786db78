/*
 * Shows one invitable friend's first name and picture and sends an invite when clicked.
 * InviteThisFriend disables the button and checks connectivity. Online, it invites the stored
 * invitation id, or anyone if no id was stored. The callback turns the button back on, hides the
 * overlay and counts a quest event.
 */
using UnityEngine;

public class RandomFriendView : MonoBehaviour {
		
		[SerializeField] UITexture profilePicture;
		[SerializeField] UILabel userName;
		[SerializeField] Texture defaultImage;

		InvitableFriendData invitableFriendData;
		string invitationID = string.Empty;
		
		void Reset()
		{
			SetButtonActive(true);
			profilePicture.mainTexture = defaultImage;	
			// Placeholder text shown until SetRandomFriendView fills the view.
			userName.text = "Invite Friends";
		}

		public void SetRandomFriendView(InvitableFriendData randomFriendData)
		{
			Reset();					
			userName.text = randomFriendData.Name.Split(' ')[0];
			invitationID = randomFriendData.InvitationId;			

			PPLSDK.SocialHelper.GetProfilePictureByUrl(
				randomFriendData.ProfilePictureUrl,
			(Texture texture) =>
			{
				profilePicture.mainTexture = texture;	
			});		
		}
		
		public void InviteThisFriend()
		{
			string message = "Come play with me on this cool new game!";
			string title = "DragonCubes Invite";
			SetButtonActive(false);
			
			NetworkChecker.Instance.CheckConnectivity(OnCheckConnectivity);
			
			void OnCheckConnectivity(InternetStatus status)
			{
				if(status == InternetStatus.Connected)
				{				
					LoadingOverlay.Show();
					
					// The id starts empty, so a slot that was never filled still sends an invite
					// with no chosen recipients.
					if(invitationID != string.Empty)
					{
						PPLSDK.SocialHelper.Invite(message, new string[]{invitationID} , OnInviteCallback , title);
					}
					else
					{
						PPLSDK.SocialHelper.Invite(message , null , OnInviteCallback , title);
					}
				}
				else
				{
					// When offline, the button comes back on and the overlay, which was never
					// shown, is left alone.
					SetButtonActive(true);
					ViewHandler.Instance.Show("ConnectionLostPanel");
				}
			}

		}
		
		void OnInviteCallback(bool success,string result ,string[] results)
		{
			// Runs the same way whatever the result, so the quest counter is incremented even when
			// the invite did not succeed.
			SetButtonActive(true);
			LoadingOverlay.Hide();	
			QuestsManager.Instance.ReportQuestEvent(QuestCounter.CountingType.INVITE_FRIENDS,1);
		}
		
		void SetButtonActive(bool isActive)
		{			
			GetComponent<UIButtonScale>().enabled = isActive;
			GetComponent<UIButton>().isEnabled = isActive;
		}
	}
