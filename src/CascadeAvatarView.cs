/*
 * Builds up to five scaled avatar icons under a container, one per social id, and loads each
 * picture asynchronously. Each frame it eases the icons toward target offsets. SetAvatarData must
 * run first: it creates the icons and sets the first targets, and only then turns on the per-frame
 * tween in Update. Later calls to CascadeAvatarIcons switch the targets between a tight stack and
 * a wide spread.
 */
using UnityEngine;
using System.Collections.Generic;

public class CascadeAvatarView : MonoBehaviour {
	
	Vector2 scale = new Vector2(0.5f,0.5f);
	[SerializeField] GameObject avatarPrefab;

	List<Transform> avatarInstanceList = new List<Transform>();

	Transform targetContainer;
	/// <summary>
	/// Upper bound on the number of icons. CreateAvatarView lowers it to the id count, and the
	/// tween loop then walks exactly that many icons.
	/// </summary>
	int maxCount = 5;

	string[] friendLevelSocialIds;
	Vector2[] offsetXPosition;

	bool isSpread = false;
	bool isInitialized = false;

	public void SetAvatarData(string[] socialIds, Transform container)
	{
		friendLevelSocialIds = socialIds;
		targetContainer = container;

		CreateAvatarView();	
		CascadeAvatarIcons();
		isInitialized = true;
	}
	
	void CreateAvatarView()
	{
		// Example on a first call: 3 ids make maxCount 3, while 8 ids leave it at 5.
		maxCount = friendLevelSocialIds.Length <= maxCount ? friendLevelSocialIds.Length : maxCount;
		offsetXPosition = new Vector2[maxCount];
		for (int i = 0; i < maxCount; i++) 
		{
			GameObject avatarObject = Instantiate(avatarPrefab,  Vector2.zero, Quaternion.identity) as GameObject;
			avatarObject.transform.parent = targetContainer;
			avatarObject.transform.localScale = scale;
			
			AvatarIconData iconData = avatarObject.GetComponent<AvatarIconData>();
			// Earlier icons get a higher depth, so icon 0 draws on top; with 5 icons the depths
			// run 5, 4, 3, 2, 1.
			iconData.Depth = maxCount - i;
			PPLSDK.SocialHelper.GetProfilePictureBySocialId( friendLevelSocialIds[i] , delegate(Texture texture) {
				iconData.AvatarImage = texture;
			});

			avatarInstanceList.Add(avatarObject.transform);
		}
	}
	
	public void CascadeAvatarIcons()
	{
		// The first call (isSpread false) sets 5-unit vertical steps and then flips the flag, so
		// the next call sets 60-unit steps; the two layouts alternate.
		if(isSpread)
		{
			for (int i = 0; i < offsetXPosition.Length ;i++) 
			{
				offsetXPosition[i].y = i * 60;
			}
		}
		else
		{
			for (int i = 0; i < offsetXPosition.Length ;i++) 
			{
				offsetXPosition[i].y = i * 5f;
			}
		}
		isSpread = !isSpread;
	}
	
	void TweenAvatarIcons()
	{
		for (int i = 0; i < maxCount ;i++) 
		{
			// Icons within 0.5 units of their target are left alone. Lerping by deltaTime*5 closes
			// a share of the remaining gap each frame, so the motion slows as an icon nears its
			// target.
			if( Vector2.Distance( avatarInstanceList[i].localPosition , offsetXPosition[i]) > 0.5f)
			{
				avatarInstanceList[i].localPosition = Vector2.Lerp( avatarInstanceList[i].localPosition , offsetXPosition[i] , Time.deltaTime * 5);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( isInitialized)
		{
			TweenAvatarIcons();
		}
	}
}
