/*
 * When a broadcast event says the avatar nodes are ready and the player is logged in, this fills
 * the player's avatar texture with their social profile picture and rebuilds the map's friend
 * markers. The rebuild empties the icon container. It then creates one level-container object for
 * each entry in the friend progress list, places it at the map position of the level at the
 * matching node index, and hands that entry's friend IDs to a CascadeAvatarView. The event
 * subscription is added in Awake and removed in OnDestroy, so a destroyed instance is not called
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdventureMapAvatar : MonoBehaviour
{
    [SerializeField]
    private GameObject avatarIconPrefab;
    
	[SerializeField]
	private GameObject levelContainerPrefab;	

    [SerializeField]
    private GameObject avatarIconContainer;

    [SerializeField]
    private UITexture playerAvatarUITexture;

    [SerializeField]
    private WorldMapLevelHandler worldMapLevelHandler;

    /// <summary>
    /// Local scale given to each created level container.
    /// </summary>
    private Vector3 scale = new Vector3(50f, 50f, 50f);
    private Vector3 positionOffset = new Vector3(0, 0.2f, 0);
    public static string SUCCESS_LOAD_AVATARICONS = "SUCCESS_LOAD_AVATARICONS";

    void Awake()
    {
        // Disabling the component stops lifecycle callbacks such as Start, but the observer below
        // is still registered, so InitializeAvatarNodes can still run in that scene.
        if (Application.loadedLevelName == "ArtistWorldMap")
            enabled = false;

        EventBroadcaster.Instance.AddObserver(EventNames.ON_INITIALIZED_AVATAR_NODES, InitializeAvatarNodes);
    }

    void OnDestroy()
    {
        EventBroadcaster.Instance.RemoveActionAtObserver(EventNames.ON_INITIALIZED_AVATAR_NODES, InitializeAvatarNodes);
    }


    void Start()
    {
               
    }
    
    void InitializeAvatarNodes()
	{
        if (PPLSDK.IsLoggedIn)
        {
            // Falls back to the character texture from WorldMapTransitionHandler when none was
            // assigned in the inspector.
            if (playerAvatarUITexture == null)
            {
                playerAvatarUITexture = WorldMapTransitionHandler.Instance.GetCharacterTexture();
            }

            // The picture arrives through a callback, and a null texture leaves the current one in
            // place; the icons below are built at once without waiting for it.
            PPLSDK.SocialHelper.GetProfilePictureBySocialId(PPLSDK.SocialUserId, (texture) =>
            {              
                if (texture != null)
                {
                    playerAvatarUITexture.mainTexture = texture;
                }
            });            
            
            InstantiateAvatarIcon();
        }        
	}

	void InstantiateAvatarIcon()
	{
        // Removes the previous markers so that a repeated event does not stack duplicate
        // containers.
        ClearAvatarContainer();

		List<FriendProgress> friendProgressList = SocialDataHelper.Inst.GetFriendProgressList();

        Debug.Log("<color=red>InstantiateAvatarIcon levelNum </color> count " + friendProgressList.Count);
        if (friendProgressList.Count == 0 || friendProgressList == null ) 
            return;

		for (int itr = 0; itr < friendProgressList.Count; itr++)
		{
            // The list index is used as the node index: entry 0 is placed on the level at node 0,
            // entry 1 on node 1, and so on.
            int levelNum = LevelProgressionManager.Instance.GetLevelNumAtNode(itr);
            Debug.Log("<color=red>InstantiateAvatarIcon levelNum </color>" + levelNum);
            Vector3 levelPosition = LevelNodesManager.Instance.GetLevelPositionWithOffsets(levelNum);

            // Divides x and y by the parent's scale, so with x = 100 and a parent x scale of 2 the
            // local x becomes 50; z is kept as returned.
            levelPosition.x /= this.transform.parent.localScale.x;
            levelPosition.y /= this.transform.parent.localScale.y;

            //Start Instantiating Avatar Container Parent
            GameObject levelContainerObject = Instantiate(levelContainerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            CascadeAvatarView cascadeAvatar = levelContainerObject.GetComponent<CascadeAvatarView>();

            // Passes the social IDs of the friends at this node together with the container's own
            // transform.
            cascadeAvatar.SetAvatarData(friendProgressList[itr].FriendSocialIds, levelContainerObject.transform);            

            //Level Container Object
            levelContainerObject.name = "LevelContainer" + (itr+1);
            // The container is parented first, so the localScale and localPosition set next are
            // relative to avatarIconContainer.
            levelContainerObject.transform.parent = avatarIconContainer.transform;
            levelContainerObject.transform.localScale = scale;
            levelContainerObject.transform.localPosition = levelPosition;
		}
	}

    void ClearAvatarContainer()
    {
        Transform[] transformList = avatarIconContainer.GetComponentsInChildren<Transform>();

        foreach (Transform transform in transformList)
        {
            // GetComponentsInChildren includes the container's own transform, so it is skipped to
            // keep the container itself alive.
            if(transform != avatarIconContainer.transform)
                Destroy(transform.gameObject);
        }
    }
}
