/*
 * Posts open-graph activity stories through the social SDK for game events: creating a bomb,
 * sharing a heart, unlocking a world or booster, passing a friend, and completing a level or boss
 * level. Each Post method returns at once when the player is not logged in. Otherwise it builds a
 * one-entry dictionary whose key names the story object and whose value is a URL under baseUrl,
 * carrying the player's name and the event data as query parameters. It then hands that dictionary
 * to PostActivityFeed together with an action name. Enum names supply both the key and the URL
 * fragments, often lowercased.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookFeedHelper
{
    public enum BombName
    {
        Limestone, MagicDust, Whirlwind
    }

    public enum BoosterName
    {
        Axe, MagicDust, Whirlwind, Limestone
    }

    public enum StarType
    {
        none = 0, onestar = 1, twostar = 2, threestar = 3
    }

    /// <summary>
    /// Each value is the level number of a boss level, so a level number maps straight to a boss
    /// name through Enum.GetName.
    /// </summary>
    public enum BossType
    {
        King = 20, Knight = 40, Butcher = 60, Mayor = 80, Barbarian = 100
    }

    public enum Chapter
    {
        none = 0, firstchapter = 1, secondchapter = 2, thirdchapter = 3, fourthchapter = 4, fifthchapter = 5
    }
    
	/// <summary>
	/// Rebuilt on every access from the current host name, so a changed PPLSDK.HostName is picked
	/// up.
	/// </summary>
	static string baseUrl{get{return PPLSDK.HostName + "/open_graph/stories/dragoncubes/";}}
    /// <summary>
    /// Read on every access, so each story carries the name that is current when it is built.
    /// </summary>
    static string playerName { get { return PPLSDK.SocialName; } }
    

    #region Post facebook activity feed function

    public static void PostCreateBomb(BombName bombName)
    {
        if (!PPLSDK.IsLoggedIn)
            return;

        Dictionary<string, string> param = getCreateBombParam(bombName.ToString());
        PPLSDK.SocialHelper.PostActivityFeed("dragoncubes:create", param);
    }    

    public static void PostShareHeart()
    {
        if (!PPLSDK.IsLoggedIn)
            return;

        Dictionary<string, string> param = getHeartSharedParam();
        PPLSDK.SocialHelper.PostActivityFeed("dragoncubes:share", param);
    }

    public static void PostUnlockWorld(int worldNo)
    {
        if (!PPLSDK.IsLoggedIn)
            return;

        // worldNo 3 gives "thirdchapter", so the key becomes "world_thirdchapter".
        string chapterName = GetChapterNameByInt(worldNo);
        Dictionary<string, string> param = getUnlockWorldParam(chapterName);
        PPLSDK.SocialHelper.PostActivityFeed("dragoncubes:unlock", param);
    }

    public static void PostUnlockBooster(BoosterName boostName)
    {
        if (!PPLSDK.IsLoggedIn)
            return;

        Dictionary<string, string> param = getUnlockBoosterParam(boostName.ToString());
        // Boosters share the "dragoncubes:unlock" action with worlds; only the object key and URL
        // differ.
        PPLSDK.SocialHelper.PostActivityFeed("dragoncubes:unlock", param);
    }

    public static void PostPassPlayer(string friendName, string friendId, int levelNo, int levelScore)
    {
        if (!PPLSDK.IsLoggedIn)
            return;

        Dictionary<string, string> param = getPassPlayerParam(friendName, friendId, levelNo, levelScore);
        PPLSDK.SocialHelper.PostActivityFeed("dragoncubes:surpass", param);
    }

    public static void PostCompleteLevel(int levelNo, int score, int starGained)
    {
        if (!PPLSDK.IsLoggedIn)
            return;

        // starGained 2 gives "twostar", so the key becomes "level_twostar".
        string starType = GetStarNameByInt(starGained);
        Dictionary<string, string> param = getLevelCompleteParam(starType, levelNo, score);
        PPLSDK.SocialHelper.PostActivityFeed("dragoncubes:complete", param);
    }

    public static void PostCompleteBossLevel(int levelNo)
    {
        if (!PPLSDK.IsLoggedIn)
            return;

        // For a non-boss level the name is null and nothing is posted.
        string bossName = GetBossNameByLevel(levelNo);
        if (bossName == null)
            return;
        Dictionary<string, string> param = getBossLevelCompleteParam(levelNo, bossName);
        PPLSDK.SocialHelper.PostActivityFeed("dragoncubes:complete", param);
    }

    public static void PostJoinParty()
    {
        if (!PPLSDK.IsLoggedIn)
            return;

        Dictionary<string, string> param = getJoinThePartyParam();
        PPLSDK.SocialHelper.PostActivityFeed("dragoncubes:join", param);
    }

    #endregion

    #region Getter for enum conversion

    public static string GetStarNameByInt(int type)
    {
        // Enum.GetName returns null when the number matches no member, for example 7 here.
        return System.Enum.GetName(typeof(StarType), type);
    }

    public static string GetChapterNameByInt(int type)
    {
        return System.Enum.GetName(typeof(Chapter), type);
    }

    public static string GetBossNameByLevel(int level)
    {
        // Only exact boss levels match: 40 gives "Knight", while 41 gives null.
        return System.Enum.GetName(typeof(BossType), level);
    }

    #endregion
    #region Get param functions

    static Dictionary<string, string> getCreateBombParam(string bombName)
    {
        // For MagicDust the key is "bomb_magicdust"; the bomb query parameter keeps the original
        // casing.
        return new Dictionary<string, string>()
        {
            {"bomb_"+ bombName.ToLower(), baseUrl +"bomb_created_"+bombName.ToLower()+"?playerName="+ playerName + "&bomb=" + bombName }
        };   
    }

    static Dictionary<string, string> getHeartSharedParam()
    {
        return new Dictionary<string, string>()
        {
            {"heart", baseUrl +"heart_shared?playerName="+playerName}
        };
    }

    static Dictionary<string, string> getUnlockWorldParam(string worldName)
    {
        return new Dictionary<string, string>()
        {
            {"world_"+worldName, baseUrl +"world_unlocked_"+worldName+"?playerName="+playerName}
        };
    }

    static Dictionary<string, string> getUnlockBoosterParam(string boosterName)
    {
        return new Dictionary<string, string>()
        {
            {"booster_"+boosterName.ToLower(), baseUrl +"booster_unlocked_"+boosterName.ToLower()+"?playerName="+playerName+ "&booster=" + boosterName}
        };
    }

    static Dictionary<string, string> getPassPlayerParam(string friendName, string friendId, int levelNo, int levelScore)
    {
        // The key is always "profile"; the friend's name, ID, level and score travel only as query
        // parameters.
        return new Dictionary<string, string>()
        {
            {"profile", baseUrl +"passed_friend?playerName="+playerName+"&friendName="+friendName+"&friendFbId="+ friendId+"&levelNo="+levelNo+"&levelScore="+levelScore}
        };
    }

    static Dictionary<string, string> getLevelCompleteParam(string starType, int levelNo, int score)
    {
        return new Dictionary<string, string>()
        {
            {"level_" + starType, baseUrl +"level_completed_"+starType+"?playerName="+playerName+"&levelNo="+levelNo+"&levelScore="+score}
        };
    }

    static Dictionary<string, string> getBossLevelCompleteParam(int levelNo, string bossName)
    {
        // Level 20 gives the key "boss_level_king", while the bossName parameter keeps "King".
        return new Dictionary<string, string>()
        {
            {"boss_level_" + bossName.ToLower(), baseUrl +"boss_level_completed_"+bossName.ToLower()+"?playerName="+playerName+"&bossName="+bossName+"&levelNo="+levelNo}
        };
    }

    static Dictionary<string, string> getJoinThePartyParam()
    {
        return new Dictionary<string, string>()
        {
            {"party", baseUrl +"joined_party?playerName="+playerName}
        };
    }

    #endregion
}
