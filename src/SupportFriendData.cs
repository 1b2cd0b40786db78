/*
 * Data holder for one support friend. One constructor fills id, level, idle days and item; the
 * other fills id, item, name and image address. Fields a constructor leaves out keep their
 * defaults, and neither constructor sets ObjectInstance.
 */
using UnityEngine;

public class SupportFriendData 
{
    public string socialId;
    public int levelId;
    public int idleDays;
    public string itemType;
    public string username;
    public string imageUrl;
    public GameObject ObjectInstance;

    public SupportFriendData(string id, int level, int idleDays, string item)
    {
        this.socialId = id;
        this.levelId = level;
        this.idleDays = idleDays;
        this.itemType = item;
    }

    public SupportFriendData(string id, string item, string name, string imageUrl)
    {
        this.socialId = id;
        this.itemType = item;
        this.username = name;
        this.imageUrl = imageUrl;
    }
}
