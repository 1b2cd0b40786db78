/*
 * Copies an icon, title and description set in the Inspector into its three NGUI widgets once,
 * when Unity calls Start.
 */
using UnityEngine;


public class BundleView : MonoBehaviour {

	[SerializeField]
	private UITexture bundleIcon;
	
	[SerializeField]
	private UILabel bundleTitle;

	[SerializeField]
	private UILabel bundleDescription;

	[SerializeField]
	private Texture icon;

	[SerializeField]
	private string title;

	[SerializeField]
	private string description;


	void Start()
	{

		bundleIcon.mainTexture 		  = icon;
		bundleTitle.text 			  = title;
		bundleDescription.text		  = description;
	}

}
