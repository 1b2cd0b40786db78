/*
 * Wraps a 2D physics piece's Rigidbody2D and child SpriteRenderer, joining GravityElementHandler's
 * list when initialized and leaving it in OnDestroy, so the handler can pause, shake and query the
 * pieces together. Two separate pause paths exist: PausePhysics and ResumePhysics only toggle
 * kinematic mode and keep velocities, while Pause and UnPause also save position and kinematic
 * state and sleep the body. AssignRandomGravityScale lightens a piece so it falls slowly, and
 * repeated UpdateGravityScale calls restore the saved mass and gravity scale once it settles.
 * Sprite helpers scale, fade, tint and layer the visual relative to values captured at
 * initialization, and two queries test whether a bomb or blocker counts toward the level's
 * objectives.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

public class GravityElement : PausableObject {
	protected Rigidbody2D body;
	protected SpriteRenderer spriteRenderer;

	/// <summary>
	/// Mass and gravity scale as captured on the first SetupOriginalSettings call;
	/// RestoreOriginalBody writes them back.
	/// </summary>
	private float originalMass;
	private float originalGravityScale;
	private bool originalSettingsSetup = false;

	/// <summary>
	/// False while the body carries the lightened settings from AssignRandomGravityScale;
	/// UpdateGravityScale only acts while it is false.
	/// </summary>
	private bool originalSettingsReturned = true;

	/// <summary>
	/// Reference point for the landing distance in UpdateGravityScale; set in
	/// InitializeGravityElement and by SetOriginalPosition.
	/// </summary>
	private Vector3 originalPosition;

	private Vector2 prePausePosition = Vector2.zero;

    /// <summary>
    /// When set, ResumePhysics leaves the body kinematic, so a global gravity resume does not
    /// release this piece.
    /// </summary>
    [SerializeField]
    private bool forceKinematic;

	/// <summary>
	/// Saved by Pause and written back by UnPause.
	/// </summary>
	private bool prePauseKinematic;
	private Vector2 prePauseVelocity;
	private float prePauseAngularVelocity;

	/// <summary>
	/// Saved by PausePhysics and written back by ResumePhysics; these are separate from the Pause
	/// fields, so one mechanism never overwrites what the other saved.
	/// </summary>
	private Vector2 prePausePhysicsVelocity;
	private float prePausePhysicsAngularVelocity;

	/// <summary>
	/// Sprite scale captured at initialization; ScaleSprite multiplies against it, so every scale
	/// is relative to the starting size.
	/// </summary>
	protected Vector3 originalScale = Vector3.one;
	protected float BLOAT_SCALE = 1.15f;

	private GravityElementType elementType;
	/// <summary>
	/// Set at the start of DestroyElement; the pause, physics and force methods return early once
	/// it is true.
	/// </summary>
	private bool destroyed = false;

	private bool preScrollKinematic = false;

	public bool hitByCombo = false;
	public bool hitByBomb = false;
	public bool hitByTile = false;


	public int tutorialTag = 1;

	public bool isTutorialObject = false;
	public bool randomizeCube = false;

	public bool balanceControlled = false;
	public int tutorialHandIndex = 0;

    [SerializeField]
    protected string scoreID = "cubeScore";

	/// <summary>
	/// Set true by UpdateGravityScale when a lightened piece settles; also writable through
	/// hasLanded.
	/// </summary>
	private bool elementLanded = true;

	// Use this for initialization
	void Awake () {
		InitializeGravityElement();	
	}

	/// <summary>
	/// Caches the components, records the starting sprite scale and position, captures the original
	/// physics settings once, and joins the handler's list, which ignores a duplicate registration.
	/// </summary>
	public void InitializeGravityElement() {		
		body = GetComponent<Rigidbody2D>();

		// A renderer already assigned through the Sprite setter is kept.
		if (spriteRenderer == null)
		{
			spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		}

		destroyed = false;

		// Requires a SpriteRenderer on this object or a child.
		originalScale = spriteRenderer.gameObject.transform.localScale;
		originalPosition = transform.localPosition;

		SetupOriginalSettings();

		if (GravityElementHandler.Instance != null)
			GravityElementHandler.Instance.AddGravityElement(this);

		ResetHitFlags();

	}

	void SetupOriginalSettings()
	{
		// The guard keeps the first captured values: AssignRandomGravityScale calls this before
		// changing the body, so the halved mass is never recorded as the original.
		if (originalSettingsSetup)
			return;

		originalSettingsSetup = true;

		body = GetComponent<Rigidbody2D>();
		originalMass = body.mass;
		originalGravityScale = body.gravityScale;
	}

	public void SetOriginalPosition()
	{
		originalPosition = transform.localPosition;
	}

	/// <summary>
	/// Gravity scale becomes a random value from 0.2 to 0.4 and mass becomes half the original; for
	/// example, an original mass of 2 gives 1.
	/// </summary>
	public void AssignRandomGravityScale()
	{	
		SetupOriginalSettings();

		body.gravityScale = UnityEngine.Random.Range(0.2f, 0.4f);
		body.mass = originalMass * 0.5f;
		originalSettingsReturned = false;
	}

	public void RestoreOriginalBody()
	{	
		body.mass = originalMass;		
		body.gravityScale = originalGravityScale;
		originalSettingsReturned = true;
	}

	/// <summary>
	/// Does nothing while the original settings are in place. Example: with start y 5, current y
	/// 3.8 and vertical speed 0.05, the distance is 1.2 and the speed is under 0.09, so the body is
	/// restored and StoppedMoving fires.
	/// </summary>
	public void UpdateGravityScale()
	{
		if (!originalSettingsReturned)
		{
			float distFromStart = Mathf.Abs(originalPosition.y - transform.localPosition.y);

			// The distance test keeps a piece that is still near its start point, with almost no
			// speed before it begins falling, from counting as landed.
			if (Mathf.Abs(body.velocity.y) <= 0.09f && distFromStart > 1)
			{
				RestoreOriginalBody();
				elementLanded = true;
				this.StoppedMoving();
			}
		}
	}

	public bool isOriginal
	{
		get { return originalSettingsReturned; }	
	}

	public bool hasLanded
	{
		get { return elementLanded; }
		set { elementLanded = value; }
	}

	public bool PreScrollKinematic
	{
		get { return preScrollKinematic; }
		set { preScrollKinematic = value; }
	}

	/// <summary>
	/// The area picked here is only checked for null; GetRandomReposition picks again
	/// independently, its x is kept, y becomes forceY and z becomes 0. An empty list makes the
	/// indexer throw, since Random.Range(0, 0) returns 0.
	/// </summary>
	public Vector3 SetAtRandomPosition(List<SpawnPoint> spawnAreas, float forceY = 0) {
		int index = UnityEngine.Random.Range(0, spawnAreas.Count);
		SpawnPoint area = spawnAreas[index];
		if (area != null) {
			Vector3 pos = GetRandomReposition(spawnAreas);
			float y = forceY;
			return new Vector3(pos.x, y, 0);
		} else {
			return Vector3.zero;
		}
	}

	/// <summary>
	/// Returns a uniform point inside a random area's min/max box with z 0, or Vector3.zero if the
	/// chosen entry is null.
	/// </summary>
	public Vector3 GetRandomReposition(List<SpawnPoint> spawnAreas)
	{		
		Vector3 posv = Vector3.zero;

		int index = UnityEngine.Random.Range(0, spawnAreas.Count);
		SpawnPoint area = spawnAreas[index];
		if (area != null)
		{
			Vector3 minPosition = area.MinPosition;
			Vector3 maxPosition = area.MaxPosition;
			posv.x = UnityEngine.Random.Range(minPosition.x, maxPosition.x);
			posv.y = UnityEngine.Random.Range(minPosition.y, maxPosition.y);


		}				
		return posv;
	}


	public GravityElementType ElementType {
		get { return elementType; }
		set { elementType = value; }
		}

    /// <summary>
    /// Reads the x scale only; setting applies the value to x and y and fixes z at 1.
    /// </summary>
    public float Scale {
        get { return gameObject.transform.localScale.x; }
        set { float newScale = (float)value; gameObject.transform.localScale = new Vector3(newScale, newScale, 1f); }
    }

    /// <summary>
    /// Fetches the Rigidbody2D on demand, so callers work before InitializeGravityElement has run.
    /// </summary>
    public Rigidbody2D Body
    {
    	get {
    		if (body == null)
    			body = GetComponent<Rigidbody2D>();

    		return body;

    	}
    }

    public bool Kinematic
    {
    	get { return forceKinematic; }
    	set { forceKinematic = value; }
    }

    public SpriteRenderer Sprite
    {
    	get { 
    				if (spriteRenderer == null)
    				{
    					spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    				}		
    				return spriteRenderer;
    				}
    	set { spriteRenderer = value; }
    }

    public string ScoreID
    {
    	get { return scoreID; }
    }

	public virtual int GetScore()
	{
		return GravityScoreData.Instance.GetScore(scoreID);
	}

	public bool Destroyed
	{
		get { return destroyed;}
		set { destroyed = value; }
	}

	public void ResetHitFlags()
	{
		hitByBomb = false;
		hitByCombo = false;
		hitByTile = false;
	}

	/// <summary>
	/// Physics-only pause used by the handler's PauseGravity: the body turns kinematic and its
	/// velocities are saved, while position and sleep state are left alone.
	/// </summary>
	public void PausePhysics()
    {
    	if (Destroyed)
    		return;

    	// Tests the cached field rather than the Body property, so a piece whose body was cleared
    	// in OnDestroy is skipped.
    	if (body != null)
    	{
    		Body.isKinematic = true;
    		this.prePausePhysicsVelocity = Body.velocity;
    		this.prePausePhysicsAngularVelocity = Body.angularVelocity;
    	}
    }

    public void ResumePhysics()
	{
		if (Destroyed)
    		return;

	    // Skipped when forceKinematic is set, so such a piece stays kinematic and its stored
	    // velocities are not applied.
	    if (!forceKinematic && body != null)
	    {
	    	Body.isKinematic = false;
		    Body.velocity = this.prePausePhysicsVelocity;
		    Body.angularVelocity = this.prePausePhysicsAngularVelocity;
		}
	}

    public void SetSpriteZ(float z)
    {
        Vector3 pos = spriteRenderer.transform.localPosition;
        pos.z = z;
        spriteRenderer.transform.localPosition = pos;
    }
	
	public void BloatSprite()
	{
		this.ScaleSprite(new Vector3(BLOAT_SCALE, BLOAT_SCALE, 1));
	}

	public void UnBloatSprite()
	{
		this.ScaleSprite(Vector3.one);
	}

	public void SetSpriteVisibility(bool visible)
	{
		if (spriteRenderer != null)
			spriteRenderer.gameObject.SetActive(visible);
	}

	/// <summary>
	/// Scales relative to originalScale; with an originalScale of 0.8, BloatSprite's 1.15 gives
	/// 0.92.
	/// </summary>
	public void ScaleSprite(Vector3 scale)
	{				
		spriteRenderer.transform.localScale = new Vector3(scale.x * originalScale.x, 
			scale.y * originalScale.y, scale.z * originalScale.z);
	}

	public void FadeSprite()
	{
		Color col = spriteRenderer.color;
		col.a = 0.5f;
		spriteRenderer.color = col;
	}

	public void UnFadeSprite()
	{
		Color col = spriteRenderer.color;
		col.a = 1f;
		spriteRenderer.color = col;
	}

	public void MudifySprite()
	{
		// Replaces the whole color, alpha included, so a faded sprite becomes opaque grey.
		spriteRenderer.color = Color.grey;
	}

	public void UnMudifySprite()
	{
		spriteRenderer.color = Color.white;
	}

	/// <summary>
	/// Applies one impulse whose x and y are drawn from the SHAKE ranges in GameConstants; the
	/// handler calls this for each piece that is low enough when shaking.
	/// </summary>
	public void ApplyRandomForce() {
		if (Destroyed)
    		return;

		float minX, maxX, minY, maxY;
		minX = GameConstants.Instance.Get<float>("SHAKE_X_MIN");
		maxX = GameConstants.Instance.Get<float>("SHAKE_X_MAX");
		minY = GameConstants.Instance.Get<float>("SHAKE_Y_MIN");
		maxY = GameConstants.Instance.Get<float>("SHAKE_Y_MAX");

		
			if (body != null) {
				Vector2 force = new Vector2(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY));
			Body.AddForce(force, ForceMode2D.Impulse);

		}
		}

    public void ApplyRandomForceWithLimit(float xforce1, float xforce2, float yForce1, float yForce2)
	{
		if (Destroyed)
    		return;

		
        if (body != null)
        {
            float force1 = UnityEngine.Random.Range(xforce1, xforce2);
            float force2 = UnityEngine.Random.Range(yForce1, yForce2);

            Vector2 force = new Vector2(force1, force2);
            Body.AddForce(force, ForceMode2D.Impulse);
        }
    }


    public Bounds GetSpriteBounds()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }        

        return spriteRenderer.bounds;
    }

	public override void Pause()
	{
		// base.Pause runs before the destroyed check, so the base pause state is set even for a
		// destroyed piece.
		base.Pause();

    	if (Destroyed)
    		return;

		// Velocity and position are read before zeroing so UnPause can put them back; a sleeping
		// body has none.
		this.prePauseKinematic = body.isKinematic;
		this.prePauseVelocity = body.velocity;
		this.prePauseAngularVelocity = body.angularVelocity;
		this.prePausePosition = body.position;
		// Sleep, kinematic mode and zeroed velocities together hold the body still until UnPause.
		Body.Sleep();
		Body.isKinematic = true;
		Body.velocity = Vector2.zero;
        Body.angularVelocity = 0;
		
		// A bomb also stops its animation while paused; UnPause turns it back on.
		GravityBomb b = gameObject.GetComponent<GravityBomb>();
		if (b != null)
			b.ToggleWholeBombAnimation(b.gameObject, false);
	}

	public override void UnPause()
	{
		base.UnPause();

    	if (Destroyed)
    		return;

    	Body.WakeUp();
		Body.isKinematic = this.prePauseKinematic;
		Body.velocity = this.prePauseVelocity;
        Body.angularVelocity = prePauseAngularVelocity;
		// Position is reset to the value saved by Pause, so any movement while paused is undone.
		Body.position = this.prePausePosition;

		GravityBomb b = gameObject.GetComponent<GravityBomb>();
		if (b != null)
			b.ToggleWholeBombAnimation(b.gameObject, true);	
	}

	public void DestroyElement()
	{
		// Marked at once, so the early-return guards apply during the 0.25 s delay.
		destroyed = true;
		StartCoroutine(DestroyObject(0.25f));
	}

    private IEnumerator DestroyObject(float delay) {
    	    
                yield return new WaitForSeconds(delay);
                // Destroys this component, which triggers OnDestroy and removes it from the
                // handler's list.
                DestroyImmediate(this);
        }

    public void OnDestroy()
    {
    	if (GravityElementHandler.Instance != null)
			GravityElementHandler.Instance.RemoveGravityElement(this);

		// Later calls through the fields see null, while the Body and Sprite properties fetch the
		// components again.
		spriteRenderer = null;
		body = null;
    }

	public virtual void StoppedMoving()
	{

	}

	public virtual void SetZLayer(float layer)
	{
		SetSpriteZ(layer);
	}

	/// <summary>
	/// True only for a bomb whose tile type has a counter in the COLLECT_CUBES objective.
	/// </summary>
	public bool BombBelongsToObjectives()
	{
		GravityBomb b = gameObject.GetComponent<GravityBomb>();
		if (b != null)
		{
			GravityObjective cubeObjective = GameRules.Instance.GetObjectives().GetObjective(ObjectiveType.COLLECT_CUBES);
			if (cubeObjective != null)
			{
				Dictionary <TileType, TileCounter> tileCounters = cubeObjective.GetTileCounters();
				TileType bombTile = b.GravityTileType;
				if (tileCounters.ContainsKey(bombTile))
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Needs a GravityBlocker. With a DESTROY_BLOCKER objective, the result is whether its counters
	/// list this blocker type. Without one, it needs the active GameHUDPanel and checks
	/// CLEAR_IMPURITIES first, then REMOVE_DISEASE.
	/// </summary>
	public bool ObstacleBelongsToObjectives()
	{
		GravityBlocker b = gameObject.GetComponent<GravityBlocker>();
		if (b != null)
		{
			GravityObjective cubeObjective = GameRules.Instance.GetObjectives().GetObjective(ObjectiveType.DESTROY_BLOCKER);
			if (cubeObjective != null)
			{
				Dictionary <BlockerType, ObstacleCounter> blockerCounters = cubeObjective.GetBlockerCounters();
				BlockerType blockerType = b.Type;
				if (blockerCounters.ContainsKey(blockerType))
					return true;
			}else
			{
				GameHudScreen gameView = (GameHudScreen)ViewHandler.Instance.FindActiveView("GameHUDPanel");
				if (gameView == null || !ViewHandler.Instance.IsViewExisting("GameHUDPanel"))
					return false;
				List<UIObjectiveSubView> subV = gameView.GetGoalsInTray();

				if (GameRules.Instance.GetObjectives().HasObjective(ObjectiveType.CLEAR_IMPURITIES))
				{
					cubeObjective = GameRules.Instance.GetObjectives().GetObjective(ObjectiveType.CLEAR_IMPURITIES);
					if (cubeObjective != null)
					{
						// Case-insensitive substring test: sprite name "rock_big" matches icon
						// name "Rock". Any impurity matches on the first goal, but an empty tray
						// means the loop never runs and the result is false.
						for (int i = 0; i < subV.Count; i++)
						{
							string spriteName = string.Empty;
							if (this.Sprite != null)
								spriteName = this.Sprite.sprite.name;

							if ((spriteName.ToLower().Contains(subV[i].GetCubeIcon().spriteName.ToLower())) 
								|| b.IsImpurity)
								return true;
						}
					}
				}else if (GameRules.Instance.GetObjectives().HasObjective(ObjectiveType.REMOVE_DISEASE))
				{
					cubeObjective = GameRules.Instance.GetObjectives().GetObjective(ObjectiveType.REMOVE_DISEASE);
					if (cubeObjective != null)
					{
						// The loop only requires at least one goal in the tray; the result then
						// rests on IsImpurity.
						for (int i = 0; i < subV.Count; i++)
						{
							if (b.IsImpurity)
								return true;
						}						
					}
				}		
			}

		}
		return false;
	}
}
