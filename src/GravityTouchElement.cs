/*
 * Adds touch handling to a gravity piece: the press, drag, hover and click handlers decide whether
 * the piece joins the current hit chain through GamePlayManager.AddHitElement, triggers a bomb, or
 * takes an active booster. Each handler has a Tutorial variant that first checks the piece against
 * the tutorial's focused tag. Touch feedback goes through SetTouched, which enlarges the sprite
 * and shows an outline moved to a fixed highlight depth, and later puts both back. Presses are
 * filtered by TouchedInGameArea, which limits the pointer's world y to the band between a floor
 * line and the camera's top.
 */
using UnityEngine;


public class GravityTouchElement : GravityElement
{		
	[SerializeField]
	private TileType tileType;
	[SerializeField]
	private float connectRadius = 0;

	private GravityFX effects;
	private bool bombClicked = false;

	/// <summary>
	/// Forced false once the piece is destroyed; see the setter.
	/// </summary>
	private bool allowTouch = true;

	[SerializeField]
	private SpriteRenderer spriteOutline;
	private Vector3 originalOutlineScale = Vector3.one;


	/// <summary>
	/// Sprite z saved by ShowOutline and restored by HideOutline.
	/// </summary>
	private float prevZ;
	private const float HIGHLIGHT_LAYER = 0;
	const float FLOOR_Y = -4.75f;

	/// <summary>
	/// This empty Awake is the one Unity calls for this type, so the base InitializeGravityElement
	/// does not run from Awake here.
	/// </summary>
	private void Awake ()
	{
		
	}

	public SpriteRenderer SpriteOutline
	{
		get { return spriteOutline; }
		set { spriteOutline = value; }
	}

	/// <summary>
	/// Sets the outline's base scale; ScaleSpriteOutline multiplies against it.
	/// </summary>
	public void SetOriginalScale(Vector3 newScale)
	{
		originalOutlineScale = newScale;
        if (spriteOutline != null)
		  spriteOutline.transform.localScale = newScale;
	}

	public GravityElementType TouchElementType {
		get { 
				return this.ElementType; 
			}
	}

	public bool IsBomb()
	{
		return TouchElementType == GravityElementType.BOMB;
	}
	
	public bool IsTile()
	{
		return TouchElementType == GravityElementType.CUBE;
	}
	public bool IsBlocker()
	{
		return TouchElementType == GravityElementType.BLOCKER;
	}
	public bool IsImpurity()
	{
		return TouchElementType == GravityElementType.IMPURITY;
	}



	public TileType GravityTileType {
		get { return tileType; }
		set {
            tileType = value;
        }
		}
	/// <summary>
	/// Scaled by the piece's x scale: a stored 0.5 at scale 1.2 reads as 0.6.
	/// </summary>
	public float ConnectRadius {
		get { return connectRadius * this.Scale; }
		set {
            connectRadius = value;
        }
		}

	public bool AllowTouch
	{
		get { return allowTouch;}
		set 
		{
			if (!Destroyed)
				allowTouch = value; 
			else
				allowTouch = false;
		}
	}

	/// <summary>
	/// A hit piece loses its effects. For cubes the sprite's active state follows hit, so clearing
	/// the hit hides the sprite; the color resets to white in every case.
	/// </summary>
	public void SetHit(bool hit) {		
		if (hit)
		{
			HideEffects();
			
		}
		
		spriteRenderer.color = Color.white;
		
		if (IsTile())
			spriteRenderer.gameObject.SetActive(hit);
		
        this.SetTouched(hit);
    }

	public virtual void SetTouched(bool touched)
	{
		if (touched)
		{
			this.BloatSprite();
            this.ShowOutline();
		}
		else
		{
			this.UnBloatSprite();
            this.HideOutline();
        }

    }

    /// <summary>
    /// Clears forceKinematic as well as the body flag, so later ResumePhysics calls also leave the
    /// piece dynamic. AllowTouch stays false if the piece was destroyed.
    /// </summary>
    public virtual void ReleasedByBlocker()
    {
    	
		collider2D.isTrigger = false;
		collider2D.enabled = true;
		Kinematic = false;
		Body.isKinematic = false;
		AllowTouch = true;
		spriteRenderer.color = Color.white;
		UnBloatSprite();
    }

    /// <summary>
    /// With a press already under way, the piece is added to the chain unless it is a blocker, a
    /// bomb in press-trigger mode, or an impurity press is active. With nothing pressed, only an
    /// unpaused tile that is not attached to an obstacle can start a chain, and it clears
    /// NothingPressed.
    /// </summary>
    void OnDragOver() {
		if (!GameInput.Instance.NothingPressed)
		{
			if (GamePlayManager.WithMoves && AllowTouch && this.ElementType != GravityElementType.BLOCKER)
			{
				
				if (IsBomb() && GravityBombHandler.BombTriggerPress)
					return;

				if (GamePlayManager.Instance.IsImpurityTriggered)
					return;

				bool added = GamePlayManager.Instance.AddHitElement(this);
				// The piece is highlighted only when GamePlayManager accepted it.
				if (added)
					SetTouched(true);
			}
		}else{
			GravityTile gt = gameObject.GetComponent<GravityTile>();
			if (!IsPaused && GamePlayManager.WithMoves && AllowTouch && gt != null && !gt.IsAttachedToObstacle())
			{
				GameInput.Instance.NothingPressed = false;
				bool added = GamePlayManager.Instance.AddHitElement(this);
				if (added)
					SetTouched(true);		
			}
		}
	}

	/// <summary>
	/// ignoreTag lets every piece through; otherwise only a tutorial object whose tag equals the
	/// focused tag passes.
	/// </summary>
	bool AllowTutorialInput()
	{
		if (LandaRen.TutorialHandler.Instance.ignoreTag)
			return true;

		if (!isTutorialObject)
			return false;

		return tutorialTag == LandaRen.TutorialHandler.Instance.TagFocused;

	}

	void TutorialOnDragOver()
	{
		if (!AllowTutorialInput())
			return;

		OnDragOver();
	}

	void OnDragOut() {
		SetTouched(false);

		if (IsTile())
		{
			GravityTile gt = GetComponent<GravityTile>();
			if (gt != null)
			{
				gt.ProcessOnDragOut();
			}
		}

	}

	void TutorialOnDragOut()
	{
		if (!AllowTutorialInput())
			return;

		OnDragOut();
	}

	void OnHover(bool isOver) {
		if (!isOver)
			SetTouched(false);
	}

	void TutorialOnHover(bool isOver)
	{
		if (!AllowTutorialInput())
			return;

		OnHover(isOver);
	}

	void OnPress(bool isPressed) {				
		// NothingPressed is cleared on both press and release.
		GameInput.Instance.NothingPressed = false;
		bool touched = TouchedInGameArea();
		if (isPressed) {		
			if (!IsPaused && GamePlayManager.WithMoves && AllowTouch)
			{				
				if (isTutorialObject || touched)
				{
					// A bomb in press-trigger mode is only highlighted here; OnClick triggers it.
					if (IsBomb() && GravityBombHandler.BombTriggerPress)
					{
						if (isTutorialObject || touched)
						{
							SetTouched(true);
							return;
						}
					}
					else
					{
						GravityTile gt = gameObject.GetComponent<GravityTile>();
						if (gt != null)
						{
							if (!gt.IsAttachedToObstacle())
							{
								GamePlayManager.Instance.AddHitElement(this);
								SetTouched(true);		
							}else{
								// Pressing a tile attached to an obstacle sets
								// IsImpurityTriggered, which stops OnDragOver from adding pieces
								// until release.
								GamePlayManager.Instance.IsImpurityTriggered = true;
							}
						}
					}
				}
			}
		} 
		
		// Release always drops the highlight and clears IsImpurityTriggered.
		if (!isPressed){
			SetTouched(false);
			GamePlayManager.Instance.IsImpurityTriggered = false;
		}
	}

	void TutorialOnPress(bool isPressed)
	{
		if (!AllowTutorialInput())
			return;

		OnPress(isPressed);
	}

	void OnClick() {
		bool touchedInGameArea = TouchedInGameArea();
		if (IsBomb())
		{
			if (isTutorialObject || touchedInGameArea)
			{
				// bombClicked keeps the result of TriggerPressedBomb; once it is true, later
				// clicks on this bomb fall through to the booster checks.
				if (GravityBombHandler.BombTriggerPress && !bombClicked && !GravityBoosterHandler.Instance.HasActiveBooster)
				{
					bombClicked = GamePlayManager.Instance.GetBombHandler().TriggerPressedBomb(this);
					return;
				}
			}
		}

		if (!IsPaused && GamePlayManager.WithMoves && AllowTouch)
		{
			if (isTutorialObject || touchedInGameArea)
			{
				// A cube booster is applied to this piece; any other active booster only plays the
				// error sound.
				if (GravityBoosterHandler.Instance.HasActiveCubeBooster())
				{
					GamePlayManager.Instance.GetTileHandler().BoosterTriggered(this);
				}else if (GravityBoosterHandler.Instance.HasActiveBooster)
				{
					GravityBoosterHandler.PlayErrorSound();
				}
			}	
		}
	}

	void TutorialOnClick()
	{
		if (!AllowTutorialInput())
			return;

		OnClick();
	}


	public void SetEffects(GravityFX fx)
	{
		effects = fx;
	}

	public void HideEffects()
	{
		if (effects != null)
			effects.Hide();
	}

	public void ShowEffects()
	{
		if (effects != null)
			effects.Show();
	}	
	
	/// <summary>
	/// The sprite moves to HIGHLIGHT_LAYER and the outline sits 0.01 below it in z; the previous
	/// sprite z is kept for HideOutline.
	/// </summary>
	public void ShowOutline(){
        if (SpriteOutline != null) {
            SpriteOutline.gameObject.SetActive(true);
            this.ScaleSpriteOutline(new Vector3(BLOAT_SCALE, BLOAT_SCALE, 1));

            Vector3 p = SpriteOutline.gameObject.transform.localPosition;
            prevZ = Sprite.gameObject.transform.localPosition.z;
            p.z = HIGHLIGHT_LAYER - 0.01f;
            this.SetSpriteZ(HIGHLIGHT_LAYER);
            SpriteOutline.gameObject.transform.localPosition = p;
        }
    }

    /// <summary>
    /// Returns the sprite to the z saved by ShowOutline and places the outline 0.01 below it.
    /// </summary>
    public void HideOutline(){
        if (SpriteOutline != null)
        {
            SpriteOutline.gameObject.SetActive(false);
            this.ScaleSpriteOutline(Vector3.one);
            this.SetSpriteZ(prevZ);

            Vector3 p = SpriteOutline.gameObject.transform.localPosition;
            p.z = prevZ - 0.01f;
            SpriteOutline.gameObject.transform.localPosition = p;
        }

    }


    public void ScaleSpriteOutline(Vector3 scale)
    {
        if (SpriteOutline != null) {
            SpriteOutline.transform.localScale = new Vector3(scale.x * originalOutlineScale.x,
            scale.y * originalOutlineScale.y, scale.z * originalOutlineScale.z);
        }
    }

    /// <summary>
    /// Falls back to a GravityFX found among the children when none was assigned through
    /// SetEffects.
    /// </summary>
    public void RemoveEffects()
	{
		if (effects != null)
		{
			effects.Destroy();
		}else{
			GravityFX fx = GetComponentInChildren<GravityFX>();
			if (fx != null)
				fx.Destroy();
		}
	}

	public void PlayTouchHintAnimation()
	{
		GravityTileAnimation gta = GetComponentInChildren<GravityTileAnimation>();
		if (gta != null)
			gta.PlayTouchHintAnimations(0);	
	}

	public void StopTouchHintAnimation()
	{
		// Skipped for an inactive object; the reset runs before the stop.
		if (gameObject.activeSelf)
		{
			GravityTileAnimation gta = GetComponentInChildren<GravityTileAnimation>();
			if (gta != null)
				gta.ResetTouchHintAnimation();

			if (gta != null)
				gta.StopTouchHintAnimation();				
		}
	}
	
	/// <summary>
	/// The pointer's world y must lie between FLOOR_Y and TopPositionY, limits included; with
	/// FLOOR_Y at -4.75, a touch at -5 returns false.
	/// </summary>
	public bool TouchedInGameArea()
	{
		float topLimitY = CamUtils.TopPositionY;
		float touchY = CamUtils.MousePosInWorld().y;

		if (touchY > topLimitY || touchY < GravityTouchElement.FLOOR_Y)
		{			
			return false;
		}

		return true;
	}

	/// <summary>
	/// Same limits as TouchedInGameArea, applied to the piece's world position instead of the
	/// pointer.
	/// </summary>
	public bool IsInGameArea()
	{
		float topLimitY = CamUtils.TopPositionY;
		float touchY = gameObject.transform.position.y;
		
		if (touchY > topLimitY || touchY < GravityTouchElement.FLOOR_Y)
		{			
			return false;
		}		

		return true;
	}
}
