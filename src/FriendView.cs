/*
 * Shows one ranked friend's rank, score, first name and picture, and runs a send-heart button that
 * can be used once a day. SetRankDataView resets the view and fills it. It disables the button for
 * the player's own row, and also while the last send to that id is under 1440 minutes old.
 * SendHeartToThisFriend checks connectivity, starts a 20-second timeout that hides the loading
 * overlay, and sends the request. A successful callback stores the send time under "SendHeart:"
 * plus the id, stops the timeout and marks the heart as sent.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FriendView : MonoBehaviour {
		
		[SerializeField] UITexture profilePicture;
		[SerializeField] UILabel userName;
		[SerializeField] UILabel topScore;
		[SerializeField] UILabel rankLabel;
		[SerializeField] UISprite normalBannerSprite;
		[SerializeField] UISprite topBannerSprite;
		[SerializeField] UISprite heartIconSprite;
		[SerializeField] Texture defaultImage;
		
		string socialId;

		SampleRankData rankData;
		
		string heartSend = "btn_fbFriends_SendHeart";
		string heartReceived = "btn_fbFriends_HeartReceived";

		float timeOut = 20.0f;
		Coroutine sendHeartTimeOutRoutine;
		void Reset()
		{
			heartIconSprite.gameObject.SetActive(true);
			SetButtonActive(true);
			ChangeSendHeartIcon(false);
			profilePicture.mainTexture = defaultImage;	
			userName.text = string.Empty;
		}
		
		void ChangeBannerIcon(bool isTopRank)
		{
			normalBannerSprite.gameObject.SetActive(!isTopRank);
			topBannerSprite.gameObject.SetActive(isTopRank);
		}
		
		public void SetRankDataView(SampleRankData rankData)
		{
			Reset();
			socialId = rankData.id;
			// Going through float lets the "#,##0" format add group separators; for example 12345
			// appears as "12,345" in a culture that groups with commas.
			topScore.text = float.Parse(rankData.score.ToString()).ToString("#,##0");
			rankLabel.text = rankData.rank.ToString();
			// The top banner is chosen by comparing the rank text with "1".
			ChangeBannerIcon( rankLabel.text == "1" );
			
			if(socialId == PPLSDK.SocialUserId)
			{
				userName.text = PPLSDK.SocialName;	
			}
			else
			{
				// Only the first word of the friend's name is shown.
				userName.text = PPLSDK.FriendStore.GetFriendDataBySocialId(socialId).Name.Split(' ')[0];
			}
		
			PPLSDK.SocialHelper.GetProfilePictureBySocialId(socialId,OnGetProfilePictureBySocialIdCallback);
			
			void OnGetProfilePictureBySocialIdCallback(Texture texture)
			{
				profilePicture.mainTexture = texture;	
			}
			
			if(PPLSDK.SocialUserId == rankData.id)
			{
				heartIconSprite.gameObject.SetActive(false);
				SetButtonActive(false);				
			}
			else
			{				
				// Other rows show the sent icon while the cooldown for that id is still running.
				ChangeSendHeartIcon( !IsSendHeartReady(socialId));
			}	
			
			if(!IsSendHeartReady(socialId))
				SetButtonActive(false);
		}
		
		void ChangeSendHeartIcon(bool isSent)
		{
			string spriteName = string.Empty;
			
			if(isSent)
			{
				spriteName = heartReceived;
			}
			else
			{
				spriteName = heartSend;
			}
			
			heartIconSprite.spriteName = spriteName;
		}
		
		void SetButtonActive(bool isActive)
		{			
			GetComponentInChildren<UIButtonScale>().enabled = isActive;
			GetComponentInChildren<UIButton>().enabled = isActive;
		}
		
		public void SetUserView(string name, int score)
		{		
			userName.text = name;		
			topScore.text = float.Parse(score.ToString()).ToString("#,##0");						
		}
		
		public void SendHeartToThisFriend()
		{
			// The button stays disabled until the send callback runs or the connectivity check
			// fails.
			GetComponent<UIButton>().isEnabled = false;
			
			LoadingOverlay.Show();
			NetworkChecker.Instance.CheckConnectivity(OnCheckConnectivity);
			
			void OnCheckConnectivity(InternetStatus status)
			{
				if(status == InternetStatus.Connected)
				{
					int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
					// If no callback arrives within timeOut seconds, the coroutine only hides the
					// overlay; the button is left for the callback to handle.
					sendHeartTimeOutRoutine = StartCoroutine(SendHeartTimeOut(timeOut));
					PPLSDK.RequestCenter.SendToFriend( Request.ItemType.Heart , OnSendItemCallback , currentLevel , new string[]{ socialId }  );
				}
				else
				{
					GetComponent<UIButton>().isEnabled = true;

					ViewHandler.Instance.Show("ConnectionLostPanel");
					LoadingOverlay.Hide();
				}
			}
		}
		
		void OnSendItemCallback(bool success)
		{
			if(success)
			{
				// The time is written with the current culture's default format, and
				// IsSendHeartReady reads it back with DateTime.Parse.
				PersistentStorage.SetString("SendHeart:" + socialId , DateTime.Now.ToString());
				
				if(sendHeartTimeOutRoutine != null)
				{
					StopCoroutine(sendHeartTimeOutRoutine);
					sendHeartTimeOutRoutine = null;
				}
				
				SetButtonActive(false);
				ChangeSendHeartIcon(true);
				
				if (AnalyticsManager.IsReleaseBuild)
				{
					AppsFlyerUtil.TrackSendHeart();
					AnalyticsManager.Instance.ViralitySendHearts();
				}
				FacebookFeedHelper.PostShareHeart();
			}
			// Runs whether or not the send succeeded. The quest counter below is also incremented
			// on failure.
			GetComponent<UIButton>().isEnabled = true;

			LoadingOverlay.Hide();
			QuestsManager.Instance.ReportQuestEvent(QuestCounter.CountingType.SHARE_HEARTS,1);
		}
		
		bool IsSendHeartReady(string socialID)
		{			
			bool result = true;		
			// 1440 minutes is 24 hours. Example: a send 23 hours ago is 1380 minutes old, which is
			// below the threshold, so the heart is not ready.
			int restTimeTreshold = 1440;
			
			string time = PersistentStorage.GetString("SendHeart:" + socialID);
			
			if(!string.IsNullOrEmpty(time))
			{	
				try
				{
					DateTime date = System.DateTime.Parse(time);
					if( (DateTime.Now - date).TotalMinutes < restTimeTreshold)
					{
						result = false;
					}				
				}
				catch(Exception e)
				{
					Debug.LogError("Cannot Parse String [" + time + "] To DateTime " + e.Message);
					// An unreadable stored time counts as not ready, so the button stays disabled
					// for that friend.
					result = false;
				}
				
			}

			return result;
		}
		
		IEnumerator SendHeartTimeOut(float delay)
        {
            yield return new WaitForSeconds(delay);
            LoadingOverlay.Hide();
        }
	}
