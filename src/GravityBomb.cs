using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Gravity.ObjectExtentions;

/// <summary>
/// Gravity bomb.
/// Class is responsible for creating gravity bomb type.
/// </summary>
public class GravityBomb : GravityTouchElement
{
	public const string BOMB_HIT = "HitByBomb";/// BOMB_HIT
    private const string REMOVE_BOMB = "RemoveBomb";///REMOVE_BOMB
    
    private const string TYPE_AREABOMB = "AreaBomb";/// TYPE_AREABOMB
	private const string TYPE_LINEBOMB = "LineBomb";/// TYPE_LINEBOMB
	private const string TYPE_COLORBOMB = "ColorBomb";/// TYPE_COLORBOMB

	private const string HIGHLIGHT_OBSTACLE_ANIM = "HighlightByBombAnim";/// HIGHLIGHT_OBSTACLE_ANIM

    [SerializeField]
    private SpriteRenderer tileSprite;/// tileSprite
    [SerializeField]
    private SpriteRenderer bombSprite;/// bombSprite
    
    [SerializeField]
	private float lineBlastDistance = 300f;/// lineBlastDistance
    [SerializeField]
	private float lineBlastWidth = 50f;/// lineBlastWidth
    [SerializeField]
    private float blastRadius = 100f;/// blastRadius
    [SerializeField]
	private float bombStrength = 100f;/// bombStrength
    
    [SerializeField]
    private bool crossLineBombs; /// bool crossLineBombs
    [SerializeField]
    private bool useExplosionForce;/// bool useExplosionForce
    
    [SerializeField]
    private BombType bombType;/// BombType bombType

    [SerializeField]
    public GameObject stateEffect1; /// GameObject stateEffect1
    [SerializeField]
    public GameObject stateEffect2; /// GameObject stateEffect2
    [SerializeField]
    public Material inactiveMaterial; /// Material inactiveMaterial
    [SerializeField]
    public Material origMaterial; /// Material origMaterial
    [SerializeField]
	public Color inactiveColor = Color.white; /// Color inactiveColor
    
    //
    private bool bombTriggered = false;/// bool bombTriggered
	/// <summary>
	/// This defaults to horizontal. SetupImage reads it to choose the state effect, so a vertical
	/// line bomb must have this set before SetTileData runs.
	/// </summary>
	private bool horizontalBomb = true;/// bool horizontalBomb

    private GravityBombTrigger trigger;/// GravityBombTrigger trigger
    public GameObject animatedObject;/// GameObject animatedObject


    //getter functions
    public SpriteRenderer TileSpriteRenderer { get { return tileSprite; } }
	public float BombStrength { get { return bombStrength; } }
	public float BlastRadius { get { return blastRadius; } }
	public bool IsTriggered { get { return bombTriggered; } }
	public BombType GravityBombType { get { return bombType; } set { bombType = value; } }
    public bool HorizontalBomb { get { return horizontalBomb; } set { horizontalBomb = value; } }
	public bool UseExplosionForce { get { return useExplosionForce; } }

	//called when object is created
	public void SetTileData(TileData data, BombType btype)
	{
		GravityTileType = data.Type;
		GravityBombType = btype;
        
        SetupImage(btype, data);
        
        // z of -1 places the sprite in front of the tile at z 0.
        TileSpriteRenderer.gameObject.transform.localPosition = new Vector3(0f, 0f, -1f);//make sure the sprite is visible in front
	
        ConnectRadius = data.ConnectRadius;
	}

    private void SetupImage(BombType btype, TileData data)
    {
        GameObject stateObj = null;
        
		Vector3 setBasePosition = new Vector3(0f, 0f, -1f);
		Vector3 setLocalScale = Vector3.one;

        // An animated object is only created when none is assigned yet, so calling this again
        // reuses the existing one instead of making a second copy.
        if((animatedObject == null) && (data.bombObject != null))
			animatedObject = (GameObject)GameObject.Instantiate(data.bombObject);

        if(animatedObject != null)
        {
            animatedObject.transform.parent = transform;
			animatedObject.transform.localPosition = new Vector3(0f, 0f, -1f);
            animatedObject.SetActive(true);
            // Once an animated object exists, the plain tile and bomb sprites are hidden so they
            // do not draw underneath it.
            TileSpriteRenderer.gameObject.SetActive(false);
            bombSprite.gameObject.SetActive(false);
        }
        
		// Offsets for lightning and water objects: lightning gets x +0.04 and y -0.06, water gets
		// y -0.06 only.
		if (animatedObject != null && (animatedObject.name.Contains ("lightning") || animatedObject.name.Contains("water"))) {
			// reposition lightning objective to center
			if(animatedObject.name.Contains ("lightning")) setBasePosition.x += 0.04f;
			setBasePosition.y -= 0.06f;
		}

		if (stateEffect1 != null) {
			// Vertical line bombs use the second state effect; every other case uses the first.
			if(btype == BombType.LINE_BOMB && !HorizontalBomb)
				stateObj = (GameObject)GameObject.Instantiate(stateEffect2) as GameObject;
			else
				stateObj = (GameObject)GameObject.Instantiate(stateEffect1) as GameObject;

			stateObj.transform.localPosition = setBasePosition;
		}

		if(stateObj != null)
		{
			// The position set on the instance is read back and then applied again after
			// reparenting, so it becomes local to the new parent.
			setBasePosition = stateObj.transform.localPosition;
			
			//check for head_main
			bool reposition = false;
			if (animatedObject != null) {
					//normal
					//head_main
					Transform tempt = animatedObject.transform.FindChild ("animation");
					// The effect attaches to animation/normal/head_main when that path exists, so
					// it follows the head's animation. Otherwise it is parented to the bomb
					// itself.
					if (tempt != null) {
							tempt = tempt.transform.FindChild ("normal");
							if (tempt != null) {
									tempt = tempt.transform.FindChild ("head_main");
									if (tempt != null) {
											stateObj.transform.parent = tempt.transform;
											reposition = true;
									}
							}
					}

			}

			if (!reposition) {
				stateObj.transform.parent = transform;
			} 
            
            stateObj.transform.localPosition = setBasePosition;
			stateObj.transform.localScale = setLocalScale;
		}
    }
    /// <summary>
    /// Swaps the first "vfx_" child under head_main for a new second state effect. Nothing happens
    /// if there is no second effect or no head.
    /// </summary>
    public void ShowState2()
    {
        if(stateEffect2 == null || animatedObject == null)
            return;

        Transform headMain = null;
        //Find head
        Transform tempt = animatedObject.transform.FindChild ("animation");
        if (tempt != null) {
                tempt = tempt.transform.FindChild ("normal");
                if (tempt != null) {
                        tempt = tempt.transform.FindChild ("head_main");
                        if (tempt != null) {
                            headMain = tempt.transform;
                        }
                }
        }

        if(headMain == null)
            return;

        Transform vfx = null;

        for(int i = 0, count = headMain.childCount; i < count; i++)
        {
            Transform child = headMain.GetChild(i);
            if(child.name.Contains("vfx_"))
            {
                vfx = child;
                break;
            }
        }

        if(vfx != null)
        {
            // The old effect is deactivated first so it stops drawing in this frame; Destroy
            // itself only takes effect at the end of the frame.
            vfx.gameObject.SetActive(false);
            Destroy(vfx.gameObject);
        }

        GameObject instantiatedVfx = (GameObject)GameObject.Instantiate(stateEffect2) as GameObject;
        instantiatedVfx.transform.parent = headMain;
        instantiatedVfx.transform.localPosition = new Vector3(0f, 0f, -1f);
    }
    
	private void Awake()
	{
		InitializeGravityElement();
		scoreID = "areaBombScore";
		ElementType = GravityElementType.BOMB;



        // The trigger is cached for IsDoubleTriggeredActive. TriggerBomb and GetHitBlockers look
        // it up again themselves.
        trigger = GetComponent<GravityBombTrigger>();//fetch the relevant bomb trigger from the script on this object
	}
    
    private void Start()
    {
        bombTriggered = false;
	}
    
    private void Update()
    {
	}
    
	public override void SetZLayer(float layer)
	{
		base.SetZLayer(layer);
		if(animatedObject != null){
			Vector3 pos = animatedObject.transform.position;
			pos.z = layer;
			animatedObject.transform.position = pos;
		}
	}

	//called when the bomb is touched by the user
	public List<GravityTouchElement> TriggerBomb()
	{
      
		//Get the relevant bomb trigger and call the trigger function
		GravityBombTrigger trigger = GetComponent<GravityBombTrigger>();//fetch the relevant bomb trigger from the script on this object

		return trigger.TriggerBomb(this);
	}

	//get the list of all hit colliders in a particular direction
	public List<Collider2D> GetHitCollidersInLine(bool horizontal)
	{
		//angle of the ray based on the rotation of the bomb
		float rayAngle = horizontal ? 0f : 90f;

		Vector2 centerPosition = new Vector2(transform.position.x, transform.position.y);

		// Half the blast distance on each side: with the default 300, each ray reaches 150 units
		// from its start point.
		Vector3 upperLeftBasePosition = Quaternion.AngleAxis(rayAngle, Vector3.forward) * new Vector3(lineBlastDistance / 2, 0f, 0f);//top left line
		Vector3 upperRightBasePosition = Quaternion.AngleAxis(rayAngle, Vector3.forward) * new Vector3(-lineBlastDistance / 2, 0f, 0f);
		
		// Three parallel rays per side cover the blast width: centre, and ±width/2. With the
		// default 50 that is ±25.
		Vector3 upperOffsetPosition = Quaternion.AngleAxis(rayAngle, Vector3.forward) * new Vector3(0f, lineBlastWidth / 2, 0f);//upper offset
		Vector3 lowerOffsetPosition = Quaternion.AngleAxis(rayAngle, Vector3.forward) * new Vector3(0f, -lineBlastWidth / 2, 0f);//lower offset
		
		Vector2 topFireLineStartPos = centerPosition + new Vector2(upperOffsetPosition.x, upperOffsetPosition.y);//The start position of the top fire area
		Vector2 botFireLineStartPos = centerPosition + new Vector2(lowerOffsetPosition.x, lowerOffsetPosition.y);//The start position of the bottom fire area
		
		//Cast 6 rays
		List<Collider2D> hitColliders = GravityUtils.GetLineCastColliders(topFireLineStartPos,
                                                topFireLineStartPos + new Vector2(upperRightBasePosition.x, upperRightBasePosition.y));
		List<Collider2D> hitCollidersTopLeft = GravityUtils.GetLineCastColliders(topFireLineStartPos,
		                                        topFireLineStartPos + new Vector2(upperLeftBasePosition.x, upperLeftBasePosition.y));
		List<Collider2D> hitCollidersBotRight = GravityUtils.GetLineCastColliders(botFireLineStartPos,
		                                        botFireLineStartPos + new Vector2(upperRightBasePosition.x, upperRightBasePosition.y));
		List<Collider2D> hitCollidersBotLeft = GravityUtils.GetLineCastColliders(botFireLineStartPos,
		                                        botFireLineStartPos + new Vector2(upperLeftBasePosition.x, upperLeftBasePosition.y));

		List<Collider2D> hitCollidersCenterRight = GravityUtils.GetLineCastColliders(centerPosition,
                                                centerPosition + new Vector2(upperRightBasePosition.x, upperRightBasePosition.y));
        List<Collider2D> hitCollidersCenterLeft = GravityUtils.GetLineCastColliders(centerPosition,
                                                centerPosition + new Vector2(upperLeftBasePosition.x, upperLeftBasePosition.y));
		//combine all the results
		for(int i = 0;i < hitCollidersTopLeft.Count;i++)
		{
			if(!hitColliders.Contains(hitCollidersTopLeft[i]))
				hitColliders.Add(hitCollidersTopLeft[i]);
		}
		
		for(int i = 0;i < hitCollidersBotRight.Count;i++)
		{
			if(!hitColliders.Contains(hitCollidersBotRight[i]))
				hitColliders.Add(hitCollidersBotRight[i]);
		}
		
		for(int i = 0;i < hitCollidersBotLeft.Count;i++)
		{
			if(!hitColliders.Contains(hitCollidersBotLeft[i]))
				hitColliders.Add(hitCollidersBotLeft[i]);
		}

		for(int i = 0;i < hitCollidersCenterRight.Count;i++)
		{
			if(!hitColliders.Contains(hitCollidersCenterRight[i]))
				hitColliders.Add(hitCollidersCenterRight[i]);
		}
		for(int i = 0;i < hitCollidersCenterLeft.Count;i++)
		{
			if(!hitColliders.Contains(hitCollidersCenterLeft[i]))
				hitColliders.Add(hitCollidersCenterLeft[i]);
		}

		//handle the scroll area direction
		if(GravityInGame.GamePlayVariables.HasScrollArea)
		{
			int currentArea = GravityInGame.GamePlayVariables.currentScrollArea;
			// The loop goes backwards so RemoveAt keeps the remaining indices valid.
			for(int i = hitColliders.Count - 1;i >= 0;i--)
			{
				GravityBlocker blocker = hitColliders[i].gameObject.GetComponent<GravityBlocker>();
				if(blocker != null)
				{
					if(blocker.AreaId > currentArea)
						hitColliders.RemoveAt(i);
				}
				else
				{
					//check if the tile has attached object (if any) and if that object belongs to an area that has not opened yet
					//Since we did not hit that tile, remove it.
					GravityTile gravityTile = hitColliders[i].gameObject.GetComponent<GravityTile>();
					if(gravityTile != null && gravityTile.IsAttachedToObstacle())
					{
						GravityBlocker gravityTileBlocker = gravityTile.GetAttachedObject().GetComponent<GravityBlocker>();
						if(gravityTileBlocker != null && gravityTileBlocker.AreaId > currentArea)
							hitColliders.RemoveAt(i);
					}
				}
			}
		}

		return hitColliders;
	}
    
    /// <summary>
    /// A colour bomb hits every tile and every bomb that share this bomb's tile type, wherever they
    /// are on the board.
    /// </summary>
    private List<Collider2D> GetHitColliderColorBomb()
    {
		//tiles
		List<Collider2D> result = new List<Collider2D>();

		List<GravityTile> hitTiles = GravityTileUtils.GetTilesWithType(GravityTileType);
		if(hitTiles != null && hitTiles.Count > 0)	
			result.AddRange(hitTiles.ConvertAll((element =>  element.collider2D)));
		
		//only handle bombs logic
		List<GravityBomb> hitBombs = GamePlayManager.Instance.GetBombsWithTileType(GravityTileType);
		if(hitBombs != null && hitBombs.Count > 0)	
			result.AddRange(hitBombs.ConvertAll((element =>  element.collider2D)));
		
		return result;
    }
    
    public Collider2D[] GetNearbyColliders()
    {
		Vector3 pos = transform.position;
        // The circle radius is BlastRadius, 100 by default, centred on the bomb in 2D.
        return Physics2D.OverlapCircleAll(new Vector2(pos.x, pos.y), BlastRadius);
    }
    
    //gets all connected bombs
	//return the set of colliders that are hit by the bomb
	public Collider2D[] GetAllConnectedColliders(BombType bombType)
	{
		//get the linked tiles and special touch elements of the bombs//.. get currently interesting bombs
		List<Collider2D> currentHitBombs = GetUniqueAdjacentColliders(new List<Collider2D>(), bombType);

		//list that keeps track of all the bombs that have been hit so far
		List<Collider2D> bombsSoFar = new List<Collider2D>();

		//list to track the bombs whose adjacent elements need to be searched as well
		List<Collider2D> bombsToSearch = new List<Collider2D>();

		// At most 10 rounds, and each round expands one more bomb. This caps the chain search even
		// if new bombs keep being found.
		int counter = 10;
		bool allRelevantBombsFound = true;

		//Add all the bombs that overlap with the current bomb.
		//Then, based on these additional bombs, add any bombs that overlap with those bombs
		//Loop until we have added all the bombs that are affected
		bombsSoFar.AddRange(currentHitBombs);
		while(counter > 0 && allRelevantBombsFound)
		{
			allRelevantBombsFound = false;

			//for each bomb, gather all the bombs that overlap with that bomb
			for(int i = 0;i < bombsSoFar.Count;i++)
			{
				//When a bomb of any type is hit its adjacent bombs also need to be exploded too
				GravityTouchElement element = bombsSoFar[i].GetComponent<GravityTouchElement>();
				// Each bomb's neighbours are collected once. bombsToSearch records which bombs
				// have already been expanded.
				if(element != null && element.IsBomb() && !bombsToSearch.Contains(element.collider2D))
				{
					GravityBomb bomb = element.GetComponent<GravityBomb>();
					bomb.GetUniqueAdjacentColliders(bombsSoFar, bomb.bombType);
					bombsToSearch.Add(bomb.collider2D);
					allRelevantBombsFound = true;
					// The break restarts the scan after each expansion, because the call has just
					// grown the list being walked.
					break;
				}
			}
			counter--;
		}
			
		return bombsSoFar.ToArray();
	}

	//gets all unique adjacent bombs that aren't in our list
	public List<Collider2D> GetUniqueAdjacentColliders(List<Collider2D> currentList, BombType bombType)
	{
		List<Collider2D> adjacentBombs = new List<Collider2D>();

		//get the linked tiles and special touch elements of the bombs
		switch(bombType)
		{
		case BombType.AREA_BOMB:
			adjacentBombs = GetNearbyColliders().ToList();
			break;
		case BombType.LINE_BOMB:
			adjacentBombs = GetHitCollidersInLine(horizontalBomb);
			break;
		case BombType.COLOR_BOMB:
			adjacentBombs = GetHitColliderColorBomb();
			break;
		// A cross bomb combines both line directions. Overlaps between the two lines are removed
		// by the Contains check below.
		case BombType.CROSS_BOMB:
			adjacentBombs = GetHitCollidersInLine(horizontalBomb);
			adjacentBombs.AddRange(GetHitCollidersInLine(!horizontalBomb));
			break;
		}

		//add any bombs that havent been added to the list yet
		for(int i = 0;i < adjacentBombs.Count;i++)
		{
			if(!currentList.Contains(adjacentBombs[i]))
				currentList.Add(adjacentBombs[i]);
		}

		return currentList;
	}

	public Collider2D[] GetHitBlockers(BombType type)
	{
    	Collider2D[] colliders = null;
        List<Collider2D> blockerColliders = null;  

        GravityBombTrigger trigger = GetComponent <GravityBombTrigger>();
        // This uses a dry-run hit list (realExplosion false), so querying blockers sends no hit
        // messages. It returns null when the handler finds none.
        blockerColliders = GamePlayManager.Instance.GetBlockerHandler().GetHitBlockers(trigger.GetHitElements (this, false));
		if (blockerColliders != null) {
			colliders = blockerColliders.ToArray();
		}

		return colliders;
	}

	//toggle a bomb to non-touchable, while a connected bomb has been touched, and vice versa
	public override void SetTouched(bool touched)
	{
		base.SetTouched(touched);
		if(touched)
		{
			GamePlayManager.Instance.GetBombHandler().GetBombHintHandler().SetHintRequired(this);
		}
        else 
        {
            UnHint();
        }
	}

    private void UnHint()
    {
		GamePlayManager.Instance.GetObstacleHintHandler().UnPause();
        GamePlayManager.Instance.GetHintHandler().ForceResetHint();
        GamePlayManager.Instance.GetCollectibleHintHandler().Reset();
        GamePlayManager.Instance.GetBombHandler().GetBombHintHandler().ClearHintsForBomb(this);

    }
    
    public void ToggleBombColor(bool active) {
    	//find the image object
        Transform bombImage = null;
        for(int i=0; i<transform.childCount; i++) {
        	// The bomb image is assumed to be the first child whose name contains "Clone", which
        	// is the name Unity gives instantiated objects.
        	if (transform.GetChild(i).gameObject.name.Contains("Clone")) {
        		bombImage = transform.GetChild(i);
        		break;
        	}
        }
		
		if (bombImage != null) {
			//find animation component and disable/enable animation
			Animation animation = bombImage.FindChild("animation").gameObject.GetComponent <Animation>();
			ToggleBombAnimation(animation, active);
			ToggleSpriteRenderersColors(bombImage.gameObject, active);
		}
		else Debug.Log ("There is no bomb image!");
    }

	public void ToggleSpriteRenderersColors(GameObject go, bool active) {
		if (go != null) {
			for(int i=0; i<go.transform.childCount; i++) {
				Transform child = go.transform.GetChild(i);
					// The recursion goes into the children first, so every nested sprite renderer
					// is recoloured, not just the direct children.
					ToggleSpriteRenderersColors(child.gameObject, active);
					SpriteRenderer spriteComponent = GetSpriteRenderer (child.gameObject);
					if (spriteComponent != null) {
						if (active) {
							spriteComponent.material = origMaterial;
							// Active uses the original material with a black tint; inactive uses
							// the inactive material with a grey tint.
							spriteComponent.color = Color.black;
						}
						else {
							spriteComponent.material = inactiveMaterial;
							spriteComponent.color = Color.gray;
						}
					}
			}

		}
	}

    public void ToggleBombAnimation(Animation animation, bool active) {
    	if (active) { animation.enabled = true; }
    	else { animation.enabled = false; }
    }

	public void ToggleWholeBombAnimation(GameObject go, bool active) {
		if(go != null)
		{
			for(int i=0; i<go.transform.childCount; i++) {
				Transform child = go.transform.GetChild(i);
				
					ToggleWholeBombAnimation(child.gameObject, active);

					Animation animationComponent = child.gameObject.GetComponent<Animation>();
					if(animationComponent != null)
					{
						if(active)
							animationComponent.Play();
						else animationComponent.Stop();
					}

				GravityAnimatedEffects.AnimatedSprite animatedSprite = child.gameObject.GetComponent<GravityAnimatedEffects.AnimatedSprite>();
				if(animatedSprite != null)
				{
					if(active) animatedSprite.UnPause();
					else animatedSprite.Pause();
				}

			}
		}
	}
	
	public SpriteRenderer GetSpriteRenderer(GameObject go) {
		return go.GetComponent<SpriteRenderer>();
	}
	
    private void ApplyExplosionForce(Collider2D[] colliders)
    {
		if(!useExplosionForce)
			return;

		int currentArea = GravityInGame.GamePlayVariables.currentScrollArea;

		for (int i = 0; i < colliders.Length;i++)
		{
			Collider2D collider = colliders[i];
				
			// The bomb itself and objects without the element tag are skipped. Blockers in scroll
			// areas not yet opened get no force.
			if (collider.gameObject != this.gameObject 
				&& collider.gameObject != null
				&& collider.tag.Contains(GravityBombTrigger.ELEMENT_TAG)) 
			{
				GravityBlocker blocker = collider.gameObject.GetComponent<GravityBlocker>();
				if(blocker != null && blocker.AreaId > currentArea)
						continue;

				GravityUtils.ApplyForce(this.gameObject, collider.gameObject, BombStrength);
			}
		}
    }
	
    public void HitByBomb()
    {
    }
    
    public void DestroyBomb()
    {
        // This guard makes a repeated call a no-op. The flag is set before DestroyImmediate.
        if(Destroyed)
            return;         
        GamePlayManager.Instance.GetBombHandler().GetBombHintHandler().ClearHintsForBomb(this);
        // The parent is sent the remove message before the object is destroyed, so it can still
        // use this reference.
        gameObject.transform.parent.gameObject.SendMessage(REMOVE_BOMB, this);
        Destroyed = true;
        gameObject.SetActive(false);
        DestroyImmediate(this.gameObject);
    }


	public void DestroyedByBoss()
	{

        if(Destroyed)
            return;
			
        // Unlike DestroyBomb, this does not clear hints and uses a different message for the
        // parent.
        gameObject.transform.parent.gameObject.SendMessage("RemoveFromList", this);
        Destroyed = true;
        gameObject.SetActive(false);
        DestroyImmediate(this.gameObject);
    }

	public void SetPause(bool pause)
	{
		PausableObject[] pausables = GetComponentsInChildren<PausableObject>();
		if(pausables != null)
		{
			for(int i = 0; i < pausables.Length; i++)
			{
				if(pause)
					pausables[i].Pause();
				else
					pausables[i].UnPause();
			}
		}
	}
	
	public bool IsDoubleTriggeredActive()
	{
		// This is true only between the first and second explosion of a double area bomb, when
		// ExplodeCounter is exactly 1.
		if(GravityBombType == BombType.DOUBLE_AREA_BOMB && trigger.ExplodeCounter == 1)
			return true;
		
		return false;
	}
}
