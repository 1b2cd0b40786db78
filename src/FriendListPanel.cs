/*
 * Refills a row of score slots each time the panel is enabled. Every refresh first puts each slot
 * back to its stored position and vacant state. When logged in, it then shows friends ranked on
 * the current level, hands leftover slots to invite views filled with random invitable friends,
 * and saves the top scorer to persistent storage. When the player's rank lies beyond the visible
 * slots, the first three ranks stay in place. The remaining slots shift right past a separator and
 * show ranks around the player's.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class FriendListPanel : MonoBehaviour {
	
	[SerializeField] GameObject seperatorSprite;
	
	List<FBScoreView> scoreViewList = new List<FBScoreView>();
	List<SampleRankData> friendRankList = new List<SampleRankData>();
	List<RandomFriendView> randomFriendViewList = new List<RandomFriendView>();
	/// <summary>
	/// Awake fills one entry per child FBScoreView, so the panel supports at most nine slots.
	/// </summary>
	Vector2[] initialViewPositions = new Vector2[9];
	
	/// <summary>
	/// Cap on how many ranked friends are fetched for the current level.
	/// </summary>
	int friendsLimit = 10;

	int topScorerCount = 3;
	/// <summary>
	/// The player is counted as visible only when their index plus one is below this value, so
	/// indexes 0 through 6 qualify.
	/// </summary>
	int friendViewSlots = 8;

	float seperatorOffsetX = 70f;
	
	void Awake()
	{
		scoreViewList = GetComponentsInChildren<FBScoreView>().OfType<FBScoreView>().ToList();
		for (int i = 0; i < scoreViewList.Count ;i++) 
		{ 		
			initialViewPositions[i] = scoreViewList[i].transform.localPosition;
		}
	}
	
	void OnEnable()
	{
		UpdateViews();
	}
	
	void UpdateViews()
	{
		Clear();
		if(PPLSDK.IsLoggedIn)
		{
			SetupFriendView();					
			SetupRandomFriendView();
			CheckIfBeatHighScore();
		}     

	}
	
	void Clear()
	{
		friendRankList.Clear();
		randomFriendViewList.Clear();
		Reset();
	}

	void Reset()
	{
		foreach (FBScoreView item in scoreViewList) 
		{
			item.Reset();
		}
		
		for (int i = 0; i < scoreViewList.Count ;i++) 
		{
			scoreViewList[i].transform.localPosition = initialViewPositions[i];
		}
		
		seperatorSprite.SetActive(false);
	}
	
	int GetPlayerRankIndex
	{
		// Gives -1 when the player is not in the list; the visible check then sees 0 < 8 and uses
		// the normal layout.
		get { return friendRankList.FindIndex(id => id.id == PPLSDK.SocialUserId); }
	}
	
	bool IsPlayerRankIsVisible
	{
		// Example: index 6 gives 7 < 8, so the normal layout is used; index 7 gives 8, which is
		// not below 8, so the separator layout is used.
		get { return (GetPlayerRankIndex + 1) < friendViewSlots ? true : false; }
	}
	
	void SetupFriendView()
	{
		// Load Friends View
		int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		FriendScoreLevel friendScoreLevel = SocialDataHelper.Inst.GetFriendScoreLevel(currentLevel);
		int friendViewCount = Mathf.Clamp(friendScoreLevel.FriendScoreList.Count , 0 ,friendsLimit );
		friendRankList = SocialDataHelper.Inst.GetRankLevelList(currentLevel,friendViewCount);		
		
		if(!IsPlayerRankIsVisible)
		{
			OffsetSeperatorViews(topScorerCount, seperatorOffsetX);
		}
		
		if(IsPlayerRankIsVisible)
		{
			for (int i = 0; i < scoreViewList.Count; i++) 
			{
				// The last slot, and any slot past the number of ranks, becomes an invite slot.
				if(i < friendRankList.Count && i < scoreViewList.Count - 1)
				{
					scoreViewList[i].SwitchView(true);
					FriendView friendView = scoreViewList[i].GetComponentInChildren<FriendView>();
					LoadFriendInfoOnView(friendView,friendRankList[i]);	
				}
				else
				{
					RandomFriendView randomFriend = scoreViewList[i].GetComponentInChildren<RandomFriendView>();
					randomFriendViewList.Add(randomFriend);	
				}
			}
		}
		else
		{
			List<SampleRankData> affectedFriendRankList = new List<SampleRankData>();          			
			// Reaching this branch means the player index is at least 7, so the list holds at
			// least eight entries and taking the first three is in range.
			affectedFriendRankList.AddRange(friendRankList.GetRange(0, topScorerCount));

			// The integer overload excludes 5, so the window starts zero to four ranks above the
			// player.
			int range = Random.Range(0,5);
			int startIndex = GetPlayerRankIndex - range;
			// Example: player index 9 with range 2 gives 7. The clamp keeps the start at 3 or
			// more, so the top three are never shown twice.
			startIndex = Mathf.Clamp(startIndex , topScorerCount , friendRankList.Count);
			
			affectedFriendRankList.AddRange(friendRankList.GetRange(startIndex, friendRankList.Count - startIndex));
			
			for (int i = 0; i < scoreViewList.Count; i++) 
			{
				if(i < affectedFriendRankList.Count && i < scoreViewList.Count - 1)
				{
					scoreViewList[i].SwitchView(true);

					FriendView friendView = scoreViewList[i].GetComponentInChildren<FriendView>();
					LoadFriendInfoOnView(friendView,affectedFriendRankList[i]);	
				}
				else
				{
					RandomFriendView randomFriend = scoreViewList[i].GetComponentInChildren<RandomFriendView>();
					randomFriendViewList.Add(randomFriend);	
				}
			}
		}

	}
	
	void SetupRandomFriendView()
	{
		System.Random random = new System.Random();
		// Asks for up to ten candidates. Invite slots beyond the number returned get null and keep
		// their current contents.
		List<InvitableFriendData> availableInvitableFriend = SocialDataHelper.Inst.GetRandomInvitableFriends(10); 
		
		for (int i = 0; i < randomFriendViewList.Count ;i++) 
		{
			if(i < availableInvitableFriend.Count)
			{
				InvitableFriendData data = availableInvitableFriend[i];
				
				LoadRandomFriendInfoOnView(randomFriendViewList[i],data);	
			}
			else
			{
				LoadRandomFriendInfoOnView(randomFriendViewList[i],null);	
			}	
		}
	}

	void LoadFriendInfoOnView(FriendView view,SampleRankData rankData)
	{
		view.SetRankDataView(rankData);
	}
	
	void LoadRandomFriendInfoOnView(RandomFriendView view ,InvitableFriendData friendData = null)
	{
		if(friendData == null)
			return;
		
		view.SetRandomFriendView(friendData);
	}
	
	void OffsetSeperatorViews(int startAffectedView,float offsetPositionX)
	{
		// Turns the count into the index of the last view that does not move. With 3, views 3 and
		// later shift right and view 2 anchors the separator.
		startAffectedView--;
		
		for (int i = 0; i < scoreViewList.Count ;i++) 
		{			
			if(i > startAffectedView)
			{
				// Shifted views are rebuilt from their stored x plus the offset, with y and z set
				// to 0.
				scoreViewList[i].transform.localPosition = new Vector3( initialViewPositions[i].x + offsetPositionX , 0 , 0);
			}
		}

		Vector2 pos = scoreViewList[startAffectedView].transform.localPosition;
		// Places the separator 160 units right of the last unshifted view, keeping the separator's
		// own height.
		pos.x += 160;
        pos.y = seperatorSprite.transform.localPosition.y;
		seperatorSprite.transform.localPosition = pos;
		seperatorSprite.SetActive(true);
	}
	
	public void InviteFriends()
	{
		LoadingOverlay.Show();
		NetworkChecker.Instance.CheckConnectivity(OnCheckConnectivity);

		// Runs once the connectivity check reports back; the overlay shown above is hidden on both
		// outcomes.
		void OnCheckConnectivity(InternetStatus status)
		{
			if(status == InternetStatus.Connected)
				{
					string title = "Play with me!";        
					string message = "Check this out, its a cool new Game!";

					PPLSDK.SocialHelper.Invite(message,null,null,title);
				}
				else
				{
					ViewHandler.Instance.Show("ConnectionLostPanel");
				}

				LoadingOverlay.Hide();
		}
	
	}
	
	
	void CheckIfBeatHighScore()
	{
		int currentLevel = LevelProgressionManager.Instance.GetCurrentLevel();
		// Index 0 is the top scorer; an empty rank list has none to compare against.
		if(friendRankList.Count == 0)
			return;
		SampleRankData topScorer = friendRankList[0];

		if(!PPLSDK.IsLoggedIn 
			|| topScorer.id == PPLSDK.SocialUserId) 
			return;
		
		
		// Stores only the first word of the top scorer's friend name.
		string name = PPLSDK.FriendStore.GetFriendDataBySocialId(topScorer.id).Name.Split(' ')[0];
        	
    	// The stored value is "level,name,score" and is replaced only when none exists or the
    	// current level is higher. Example: stored level 12 with current level 13 is overwritten,
    	// but current level 12 keeps it.
    	if( PersistentStorage.Exists("beat_friend_highscore") )
    	{
    		string value = PersistentStorage.GetString("beat_friend_highscore");
    		string[] seperatedValue = value.Split(',');
    		
    		if( currentLevel > int.Parse(seperatedValue[0]) )
    		{
    	        CreateBeatFriendsPrefs(currentLevel, name, topScorer.score); 	
    		}
    	}
    	else
    	{
    		CreateBeatFriendsPrefs(currentLevel, name, topScorer.score); 
    	}                	
	}
		
	void CreateBeatFriendsPrefs(int level , string name , int score)
	{
		PersistentStorage.SetString("beat_friend_highscore", string.Empty + level +"," +  name + "," + score);
	}

}
