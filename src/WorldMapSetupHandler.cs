/*
 * Resolves layer ids by name in Awake into static fields that other map code reads. It registers
 * itself for the REPOSITIONING_LAYERS stage. In that stage Setup finds three panels by name and
 * moves them onto the cloud level layer.
 */
using UnityEngine;

public class WorldMapSetupHandler : MonoBehaviour, IWorldMapElement {
	private const string LEVEL_BUTTONS_PANEL_NAME = "LevelButtonsPanel";
	private const string BELOW_CLOUDS_PANEL_NAME = "BelowCloudsPanel";
	private const string CLOUD_COVER_PANEL_NAME = "CloudCoverPanel";
	private const string CHARACTER_PANEL_NAME = "CharacterPanel";
	private const string HIDING_LAYER_NAME = "HidingLayer";
	private const string SCROLLABLE_CONTAINER_NAME = "ScrollableContainer";
	private const string PARENT_CONTAINER_NAME = "ViewableContainer";
	private const string AVATAR_CONTAINER_NAME = "AvatarIconContainer";

	public static int CLOUD_LEVEL_LAYER = 0;
	public static int WORLD_MAP_LAYER; 
	public static int HIDING_LAYER;

	[SerializeField] private GameObject avatarContainer;
	[SerializeField] private GameObject cloudCoverPanel;
	[SerializeField] private GameObject characterPanel;

	void Awake() {
		AssignLayerIds();
		WorldMapElementVisitor.Instance.RegisterElement(WorldMapLoader.LoadingState.REPOSITIONING_LAYERS, this);
	}

	public void Setup() {
		RearrangePanels();
	}

	void AssignLayerIds() { 
		// LayerMask.NameToLayer returns -1 for a name not defined in the project's layers.
		CLOUD_LEVEL_LAYER = LayerMask.NameToLayer("CloudLevel");
		WORLD_MAP_LAYER = LayerMask.NameToLayer("WorldMap");

		HIDING_LAYER = LayerMask.NameToLayer(HIDING_LAYER_NAME);
	}

	private void RearrangePanels() {
		// Each field is replaced by the Find result, and any panel not found is skipped.
		avatarContainer = GameObject.Find(AVATAR_CONTAINER_NAME);
		if(avatarContainer != null)
		{
			// Only the container itself changes layer, while the cloud cover panel below is
			// changed with all its children.
			avatarContainer.layer = CLOUD_LEVEL_LAYER;
		}

		cloudCoverPanel = GameObject.Find(CLOUD_COVER_PANEL_NAME);
		if(cloudCoverPanel != null)
		{
			SetLayerRecursively(cloudCoverPanel, CLOUD_LEVEL_LAYER);	
		}

		characterPanel = GameObject.Find(CHARACTER_PANEL_NAME);
		if(characterPanel != null)
		{
			characterPanel.layer = CLOUD_LEVEL_LAYER;
		}
	}

	public static void SetLayerRecursively(GameObject go, int layerNumber) {
		// Passing true includes inactive children, and the list also contains the root object.
		foreach(var trans in go.GetComponentsInChildren<Transform>(true))  {
			trans.gameObject.layer = layerNumber;
		}
	} 
}
