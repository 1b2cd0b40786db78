// Stands in for the publisher SDK's social data (requests, friends, friend progress). Offline and never
// signed in, there are no friends: the friend controller exists only after Initialize (the game calls it
// when logged in) and answers empty lists.
using System.Collections.Generic;

public class Request
{
	public enum ItemType { Heart, MapPiece, MoreMove, Invite }
	public enum RequestActionType { Send, Ask }

	public string fromSocialId;
	public int levelId;
	public ItemType itemType;
	public RequestActionType actionType;
}

public class FriendData
{
	public string Name;
	public string SocialId;
}

public class InvitableFriendData
{
	public string Name;
	public string InvitationId;
	public string ProfilePictureUrl;
}

public class InvitableFriendList : List<InvitableFriendData> { }

public class IdleFriend
{
	public string SocialId;
	public int LevelId;
	public int IdleDays;
}

public class FriendScore
{
	public string SocialId;
	public int Score;
}

public class FriendScoreLevel
{
	public List<FriendScore> FriendScoreList = new List<FriendScore>();
}

public class FriendProgress
{
	public string[] FriendSocialIds = new string[0];
}

public class FriendProgressController
{
	public List<IdleFriend> GetIdleFriendList() { return new List<IdleFriend>(); }
	public FriendScoreLevel GetFriendScore(int levelId) { return new FriendScoreLevel(); }
	public List<FriendProgress> GetFriendProgress(int fromLevelId, int toLevelId, string[] socialIds = null) { return new List<FriendProgress>(); }
}

public class FriendProgressHandler
{
	internal static FriendProgressHandler instance;

	public FriendProgressController Controller { get; private set; }

	public static FriendProgressHandler GetInstance() { return instance ?? (instance = new FriendProgressHandler()); }

	public void Initialize()
	{
		if (Controller == null)
			Controller = new FriendProgressController();
	}
}
