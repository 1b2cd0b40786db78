/*
 * Slides a booster hint panel on and off screen with a GravityMover and fills its icon, object
 * sprites and localized description from the chosen booster type. The panel starts at
 * hiddenPosition; Show activates it and moves it to shownPosition, while Hide moves it back and
 * deactivates the object only once that move finishes.
 */
using UnityEngine;

/// <summary>
/// BoosterHintScreen.cs
/// Script handler for the Booster Hint Screen that
/// gets displayed during "Free Pass" Mode for showing
/// booster icons and explanation
/// </summary>
public class BoosterHintScreen : MonoBehaviour 
{
	private const float MOVER_SPEED = 800.0f;

	[SerializeField] private UISprite iconSprite;
	[SerializeField] private UISprite objectSprite;
	[SerializeField] private UISprite objectBaseSprite;
	[SerializeField] private UILabel descriptionLabel;
	[SerializeField] private GravityMover mover;
	[SerializeField] private Vector3 shownPosition, hiddenPosition;
	private BoosterConstants.MainGameBoosterType boosterType;

	

	public BoosterConstants.MainGameBoosterType BoosterType
	{
		get
		{
			return boosterType;
		}
	}


	void Awake()
	{
		// Starts off screen so the first Show slides in from the hidden position.
		mover.gameObject.transform.localPosition = hiddenPosition;
	}

	public void SetBoosterType(BoosterConstants.MainGameBoosterType newBoosterType)
	{
		boosterType = newBoosterType;

		// These defaults apply to any booster type not matched below, giving the crate sprites and
		// the axe description.
		string iconSpriteName = "booster_Destroy";
		string objectSpriteName = "crate";
		string objectBaseSpriteName = "crate";
		string descriptionString = "AXE_BOOSTER_DESC_STRING";
		
		switch(boosterType)
		{
			case BoosterConstants.MainGameBoosterType.WHIRLWIND:
				iconSpriteName = "booster_Area";
				objectBaseSpriteName = "bomb_fire";
				objectSpriteName = "dragon_fire";
				descriptionString = "AREA_BOMB_BOOSTER_DESC_STRING";
				break;
				
			case BoosterConstants.MainGameBoosterType.LIMESTONE:
				iconSpriteName = "booster_Line";
				objectBaseSpriteName = "BOMB_Line_Fire";
				objectSpriteName = "dragon_fire";
				descriptionString = "LINE_BOMB_BOOSTER_DESC_STRING";
				break;
				
			case BoosterConstants.MainGameBoosterType.MAGIC_DUST:
				iconSpriteName = "booster_Color";
				objectBaseSpriteName = "BOMB_Color_Fire";
				objectSpriteName = "dragon_fire";
				descriptionString = "COLOR_BOMB_BOOSTER_DESC_STRING";
				break;	
		}
		
		iconSprite.spriteName = iconSpriteName;
		objectSprite.spriteName = objectSpriteName;
		objectBaseSprite.spriteName = objectBaseSpriteName;
		descriptionLabel.text = Localization.Get(descriptionString);
	}
	
    public void Show()
    {
		if (mover == null)
		{
			return;
		}    	
		
		gameObject.SetActive(true);
		// Clears a pending OnHidden callback so a Hide still in progress cannot deactivate the
		// panel after it has been shown again.
		mover.onMoveFinished = null;				
		mover.StartMoving(shownPosition, MOVER_SPEED);				
    }
    
    public void Hide() 
    {
		if (mover == null)
		{
			return;
		}
		
		// An already inactive panel is left alone, so no OnHidden callback is set for a move that
		// never starts.
		if (gameObject.activeSelf)
		{
			mover.onMoveFinished = OnHidden;
			mover.StartMoving(hiddenPosition, MOVER_SPEED);					
		}		
    }
    
    public void OnHidden()
    {
    	gameObject.SetActive(false);
    }
            
}
