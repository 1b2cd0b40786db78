/*
 * A persistent singleton that caches a logged-in player's social data: per-level friend scores for
 * levels 1 to totalNodes, friend progress across those levels, and the invitable friend list.
 * Initialize clears the caches, resets the attempt count, and refetches all three from
 * FriendProgressHandler and PPLSDK; the getters then read only from these caches. It also builds
 * ranked leaderboards, picks random invitable friends, filters map-piece requests at chapter
 * gates, and checks torch requests through PersistentStorage. Inst creates a GameObject carrying
 * the component when no instance exists, and Awake keeps it alive across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SocialDataHelper : MonoBehaviour
{
    private const string TORCH_REQUEST = "TORCH_REQUEST_";

    private static SocialDataHelper instance;
    public static SocialDataHelper Inst
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SocialDataHelper");
                instance = go.AddComponent<SocialDataHelper>();
            }
            return instance;
        }
    }

    private List<FriendScoreLevel> friendScoreLevelList = new List<FriendScoreLevel>();
    private List<FriendProgress> friendProgressList = new List<FriendProgress>();
    private InvitableFriendList invitableFriendList = new InvitableFriendList();

    /// <summary>
    /// Number of levels fetched; friend score slots 0 to totalNodes-1 hold levels 1 to totalNodes.
    /// </summary>
    private int totalNodes = 100;
    private int attemptFetchInvitableListCount = 3;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }

    private void Clear()
    {
        friendScoreLevelList.Clear();
        friendProgressList.Clear();
        invitableFriendList.Clear();

        attemptFetchInvitableListCount = 3;
    }

    #region Intialization

    public void Initialize()
    {
        Clear();
        InitializeFriendProgressList();
        InitializeFriendScoreLevel();
        InitializeInvitableFriendList();
    }

    void InitializeFriendScoreLevel()
    {
        for (int i = 0; i < totalNodes; i++)
        {
            // Levels are 1-based, so list slot i holds level i+1.
            FriendScoreLevel friendScore = FriendProgressHandler.GetInstance().Controller.GetFriendScore(i + 1);
            friendScoreLevelList.Add(friendScore);
        }
    }

    void InitializeFriendProgressList()
    {
        friendProgressList = FriendProgressHandler.GetInstance().Controller.GetFriendProgress(1, totalNodes);
    }

    void InitializeInvitableFriendList()
    {
        invitableFriendList = PPLSDK.FriendStore.GetInvitableFriendList();
    }

    #endregion

    #region GET Friends Data

    /// <summary>
    /// Gets the current level progress friend score level.
    /// </summary>
    /// <returns>The current level progress friend score level.</returns>
    public FriendScoreLevel GetFriendScoreLevel(int level)
    {
        // level must lie between 1 and the number of cached entries, or the index is out of range.
        return friendScoreLevelList[level - 1];
    }

    public List<FriendProgress> GetFriendProgressList()
    {
        return friendProgressList;
    }

    public List<SampleRankData> GetRankLevelList(int level, int maxFriendLimit)
    {
        List<SampleRankData> rankList = new List<SampleRankData>();

        FriendScoreLevel friendList = GetFriendScoreLevel(level);
        // The limit is clamped to the friends available: asking for 10 with 4 friend scores reads
        // 4.
        maxFriendLimit = Mathf.Clamp(maxFriendLimit, 0, friendList.FriendScoreList.Count);

        //Get userdata score to add to the ranking list
        int score = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(level);

        // While the results panel is open, the score just played replaces the stored high score if
        // it is higher, so the player is ranked by their newest best.
        ResultsUIScreen panel = (ResultsUIScreen)ViewHandler.Instance.FindActiveView("ResultsUIPanel");
        if (panel != null)
        {
            int newScore = GamePlayMetrics.Instance.GetScore();
            int previousScore = UserProgressHandler.GetInstance().Controller.GetLevelHighScore(level);

            if (previousScore < newScore)
                score = newScore;
        }

        // The player's entry goes in first; friend entries carry no name.
        rankList.Add(new SampleRankData() { id = PPLSDK.SocialUserId, name = PPLSDK.SocialName, score = score });

        for (int i = 0; i < maxFriendLimit; i++)
        {
            string friendId = friendList.FriendScoreList[i].SocialId;
            int friendScore = friendList.FriendScoreList[i].Score;

            rankList.Add(new SampleRankData() {
                id = friendId,
                score = friendScore
            });
        }

        // OrderByDescending is stable, so on equal scores the player, added first, stays ahead of
        // friends.
        rankList = rankList.OrderByDescending(rankData => rankData.score).ToList();

        for (int i = 0; i < rankList.Count; i++)
        {
            // Ranks run from 1 upward in sorted order with no shared ranks: scores 900, 500 and
            // 500 get ranks 1, 2 and 3.
            int rank = i + 1;

            rankList[i].rank = rank;
        }

        return rankList;
    }

    #endregion

    #region  filter requestList chapter gate function

    /// <summary>
    /// Gets the random invitable friends.
    /// </summary>
    /// <returns>The random invitable friends.</returns>
    /// <param name="count">Count.</param>
    public List<InvitableFriendData> GetRandomInvitableFriends(int count)
    {
        System.Random rand = new System.Random();

        // Shuffles by giving each friend a random key and sorting on it; Take returns fewer than
        // count when the list is shorter.
        List<InvitableFriendData> result = invitableFriendList.Select(friend => new {friend, order = rand.Next()})
            .OrderBy(x => x.order)
            .Select(x => x.friend)
            .Take(count)
            .ToList();

        return result;
    }

    public List<Request> GetFilteredChapterGateRequestList(List<Request> requestList, int level = 0)
    {
        // requests refers to the same list, so the removals below change the caller's list, and
        // the returned list is that same object.
        List<Request> requests = requestList;
       
        // At a gate level, only map pieces sent by friends in that level's friend map list are
        // dropped; at any other level, every map-piece request is dropped.
        if(UserProgress.IsGateLevel(level))
        {
            List<string> fromSocialIds = LevelProgressionManager.Instance.GetFriendsMapList(level);

            for (int i = 0; i < requests.Count; i++)
            {
                if (requests[i].itemType == Request.ItemType.MapPiece
                    && fromSocialIds.Contains(requests[i].fromSocialId))
                {
                    requestList.RemoveAt(i);
                    // Stepping back after a removal makes the loop check the element that shifted
                    // into slot i.
                    i--;
                }
            }
        }
        else 
        {
            for (int i = 0; i < requests.Count; i++)
            {
                if (requests[i].itemType == Request.ItemType.MapPiece)
                {
                    requestList.RemoveAt(i);
                    i--;
                }
            }
        }

        return requestList;
    }

    public int GetFilteredRequestCount(List<Request> requestList, int level = 0)
    {
        // Counts after filtering, so this call also removes the filtered entries from the passed
        // list.
        return GetFilteredChapterGateRequestList(requestList, level).Count;
    }

    #endregion

    public bool IsTorchRequestNotExist(int levelId, string fromSocialId)
    {
        // Returns what SetStringIfNotExist reports for a key built from the level and the sender,
        // for example one beginning "TORCH_REQUEST_12_" for level 12.
        return PersistentStorage.SetStringIfNotExist(TORCH_REQUEST + levelId.ToString() + "_" + fromSocialId , string.Empty);       
    }
}
