/*
 * Static helpers for blockers: choosing them by type and area, spawning impurity and contagion
 * blockers onto tiles, highlighting blockers near touched elements, darkening them for tutorials,
 * clearing level dividers and whole areas, and pausing or resuming blocker physics. Spawned
 * blockers and their tiles are linked in both directions. The hint methods share the static
 * isBlockerHinting flag, which HintBlockerToBeHit sets and HideTouchHint clears.
 * PreLevelScrollSetup saves each blocker's kinematic state, and PostLevelScrollSetup restores it,
 * so the two must run in that order around a scroll.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Blocker utils.
/// Create some helper functions for Blockers
/// </summary>
public static class GravityBlockerUtils
{
	/// <summary>
	/// Clip name used both to play and to reset the highlight, so it must match a clip on each
	/// blocker's Animation component.
	/// </summary>
	private const string HIGHLIGHT_OBSTACLE_ANIM = "HighlightByBombAnim";


	public const float CONTAGIOUS_DISTANCE_PRECISION = 0.999999f;


	/// <summary>
	/// True only while HintBlockerToBeHit has highlighted at least one blocker; HideTouchHint, and
	/// HintBlockerToBeHit when it finds nothing, set it back to false.
	/// </summary>
	private static bool isBlockerHinting = false;

	/// <summary>
	/// Only x and y of pos are used, and every collider in the circle is returned, not just
	/// blockers.
	/// </summary>
	public static Collider2D[] GetNearbyColliders(Vector3 pos, float radius)
	{
		return Physics2D.OverlapCircleAll(new Vector2(pos.x, pos.y), radius);
	}

	public static bool IsBlockerHinting {
		get { return isBlockerHinting; }
		set { isBlockerHinting = value; }
	}

	/// <summary>
	/// An areaId of 0 turns the area filter off; otherwise blockers in later areas are skipped,
	/// e.g. areaId 2 keeps areas 1 and 2 and drops 3.
	/// </summary>
	public static GravityBlocker GetRandomBlocker(List<GravityBlocker> blockers, BlockerType type, int areaId = 0)
	{
		List<GravityBlocker> blockersOfType = new List<GravityBlocker>();
		// get the blockers need to be removed
		for(int i=0; i<blockers.Count; i++) {
			if(blockers[i].Type == type) {
				if(areaId != 0 && blockers[i].AreaId > areaId)  continue;
				blockersOfType.Add(blockers[i]);
			}
		}
		// then pick a random one from those
		if(blockersOfType.Count <= 0) return null;
		// The integer Random.Range excludes its upper bound, so index falls in 0..Count-1.
		int index = Random.Range(0, blockersOfType.Count);
		return blockersOfType[index];
	}

	/// <summary>
	/// Uses the same type and area filter as GetRandomBlocker, then keeps only blockers within
	/// reach of some free tile; the result is empty when there are no free tiles.
	/// </summary>
	public static List<GravityBlocker> GetBlockerNearFreeTiles(List<GravityBlocker> blockers, BlockerType type, int areaId = 0) {
		// get blockers of type
		List<GravityBlocker> blockersOfType = new List<GravityBlocker>();
		List<GravityBlocker> blockersNearTiles = new List<GravityBlocker>();
		for(int i=0; i<blockers.Count; i++) {
			if(blockers[i].Type == type) {
				if(areaId != 0 && blockers[i].AreaId > areaId)  continue;
				blockersOfType.Add(blockers[i]);
			}
		}
		// Check each blocker to find the blockers near a free tile
		List<GravityTile> freeTiles = GravityTileUtils.GetAllFreeTiles();
		if(freeTiles != null && freeTiles.Count > 0) {
			// The first free tile's radius is used for every tile, e.g. ConnectRadius 0.5 gives a
			// test distance of 1.0.
			float distanceToTest = freeTiles[0].ConnectRadius*2;
			for(int i =0; i<blockersOfType.Count; i++) {
				Vector3 blockerPosition = blockersOfType[i].transform.position;
				for(int j=0; j<freeTiles.Count; j++) {
					// we need to ignore z axis coordinates to check the distance properly, in case the blocker was pushed by the containers when placed in the center of mass
					Vector3 tilePosition = freeTiles[j].transform.position;
					tilePosition.z = blockerPosition.z;
					if(Vector3.Distance(blockerPosition, tilePosition) <= distanceToTest) {
						blockersNearTiles.Add(blockersOfType[i]);
						// Stops at the first close tile so a blocker near several tiles is added
						// only once.
						break;
					}
				}
			}
		}
		return blockersNearTiles;
	}

	/// <summary>
	/// Turns every tile within sicknessRadius of the meat into an impurity from sicknessImpurity;
	/// returns null when the data or the prefab is null.
	/// </summary>
	public static List<GravityBlocker> RottenMeatDestroyed(RottenMeatData meatData)
	{
		if(meatData == null)
		{
			Debug.LogWarning("Cannot find RottenMeatSettings");
			return null;
		}

		Collider2D[] colliders = GetNearbyColliders(meatData.position, meatData.sicknessRadius);
		List<GravityTile> nearbyTiles = new List<GravityTile>();
		for(int i=0; i<colliders.Length; i++)
		{
			GravityTile tile = colliders[i].gameObject.GetComponent<GravityTile>();
			if(tile != null)
			{
				nearbyTiles.Add(tile);
			}
		}
		GameObject referenceImpurity = meatData.sicknessImpurity;
		return CreateImpurities(referenceImpurity, nearbyTiles);
	}

	/// <summary>
	/// Tiles that CreateImpurity rejects are left out, so the result can be shorter than tiles.
	/// </summary>
	public static List<GravityBlocker> CreateImpurities(GameObject referenceImpurity, List<GravityTile> tiles)
	{
		if(referenceImpurity == null)
		{
			return null;
		}
		
		List<GravityBlocker> impurities = new List<GravityBlocker>();
		for(int i=0; i<tiles.Count; i++)
		{
			GravityBlocker impurity = CreateImpurity(referenceImpurity, tiles[i]);
			if(impurity != null)
			{
				impurities.Add(impurity);
			}
		}
		return impurities;
	}

	public static GravityBlocker CreateImpurity(GameObject referenceImpurity, GravityTile tile)
	{
		if(referenceImpurity == null)
		{
			return null;
		}
		// Tiles hit by a bomb, not touchable or already holding an obstacle get no impurity.
		if(tile.hitByBomb || !tile.AllowTouch || tile.IsAttachedToObstacle())
		{
			return null;
		}

		GameObject impurityObject = Object.Instantiate(referenceImpurity) as GameObject;
		GravityBlocker impurity = impurityObject.GetComponent<GravityBlocker>();
		if(impurity == null)
		{
			Debug.LogWarning("GravityBlockerUtils-CreateImpurities : reference impurity has no blocker component");
			return null;
		}

		impurity.transform.position = tile.transform.position;
		// Links both ways: the blocker records its tile and the tile records the blocker's object.
		impurity.SetAttachedObject(tile);
		tile.SetAttachedTo(impurity.gameObject);
		return impurity;
	}
	/// <summary>
	/// Works like CreateImpurity but logs why a tile was rejected, counts contagious diseases in
	/// the metrics, and copies the prefab's AreaId so the copy joins the same area.
	/// </summary>
	public static GravityBlocker CreateContagion(GameObject referenceBlocker, GravityTile tile) {
		if(referenceBlocker == null) return null;
		if(tile.hitByBomb || !tile.AllowTouch || tile.IsAttachedToObstacle()) {
			Debug.Log("tile hit by bomb "+tile.hitByBomb);
			Debug.Log("tile AllowTouch "+tile.AllowTouch);
			Debug.Log("tile IsAttachedToObstacle"+tile.IsAttachedToObstacle());
			return null;
		}
		
		GameObject blockerObject = Object.Instantiate(referenceBlocker) as GameObject;
		GravityBlocker blocker = blockerObject.GetComponent<GravityBlocker>();
		if(blocker == null) {
			Debug.LogWarning("GravityBlockerUtils-CreateContagion : reference contagion has no blocker component");
			return null;
		}
		blocker.transform.position = tile.transform.position;
		blocker.SetAttachedObject(tile);
		tile.SetAttachedTo(blocker.gameObject);
		if(blocker.Type==BlockerType.IMPURITY_CONTAGIOUS){
			GamePlayMetrics.Instance.LogDiseaseCreated(1);
		}
		GravityBlocker referenceBlock = referenceBlocker.GetComponent<GravityBlocker>();
		if(referenceBlock != null) {
			blocker.AreaId = referenceBlock.AreaId;
		}
		return blocker;
	}

	/// <summary>
	/// Linear scan; returns null for an empty list, keeps the first on ties, and never picks a
	/// blocker 999999 or more away.
	/// </summary>
	public static GameObject FindNearestBlocker(Vector3 position, List<GravityBlocker> blockers) {
		float minimumDistance = 999999f;
		GameObject nearesInfectedBlock=null;
		for(int i=0; i<blockers.Count; i++) {
			float distance = Vector3.Distance(blockers[i].transform.position, position);
			if(distance < minimumDistance) {
				minimumDistance = distance;
				nearesInfectedBlock=blockers[i].gameObject;
			}
		}
		return nearesInfectedBlock;
	}

	/// <summary>
	/// GetComponentsInChildren skips inactive objects by default, so only active, not-Destroyed
	/// blockers under the handler are counted; 0 without a handler.
	/// </summary>
	public static int CountBlockers(BlockerType bType) {
		int result = 0;
		GravityBlockerHandler blockerHandler = GamePlayManager.Instance.GetBlockerHandler();
		if(blockerHandler != null) {
			GravityBlocker[] blockers = blockerHandler.GetComponentsInChildren<GravityBlocker>();
			for(int i=0; i<blockers.Length; i++) {
				if(blockers[i].Type == bType && !blockers[i].Destroyed) {
					result++;
				}
			}
		}
		return result;
	}

	// For tutorial mode use: darken all blocker in order to make tutorial objects stand out
	public static void DarkenBlockersForTutorial() {
		GravityBlockerHandler blockerHandler = GamePlayManager.Instance.GetBlockerHandler();
		if(blockerHandler != null) {
			List<GravityBlocker> blockers = blockerHandler.GetBlockers();
			if(blockers != null && blockers.Count > 0) {
				for(int i=0; i<blockers.Count; i++) {
					GravityBlocker blocker = blockers[i];
					// should be skipped if the object is a tutorial object,
					// also don't show darkend blocker if this object has no darkend object
					if(blocker.isTutorialObject || blocker.darkenedObject == null) continue;
					// active the darkened object, setup its sorting order and sprite rendered active
					blocker.Sprite.gameObject.SetActive(false);
					// The darkened copy takes the sprite's sortingOrder so it draws at the same
					// depth; ResetDarkenedTutorialBlockers undoes this swap.
					blocker.darkenedObject.SetActive(true);
					SpriteRenderer darkenedSprite = blocker.darkenedObject.GetComponent<SpriteRenderer>();
					if(darkenedSprite != null) {
						darkenedSprite.sortingOrder = blocker.Sprite.sortingOrder;
					}
				}
			}
		}
	}

	/// <summary>
	/// Re-shows every blocker's sprite, tutorial ones included, and hides darkenedObject wherever
	/// one exists.
	/// </summary>
	public static void ResetDarkenedTutorialBlockers() {
		GravityBlockerHandler blockerHandler = GamePlayManager.Instance.GetBlockerHandler();
		if(blockerHandler != null) {
			List<GravityBlocker> blockers = blockerHandler.GetBlockers();
			if(blockers != null && blockers.Count > 0) {
				for(int i=0; i<blockers.Count; i++) {
					GravityBlocker blocker = blockers[i];
					blocker.Sprite.gameObject.SetActive(true);
					if(blocker.darkenedObject != null) {
						blocker.darkenedObject.SetActive(false);
					}
				}
			}
		}
	}

	public static void HintBlockerToBeHit(List<GravityTouchElement> touchedElements) {
		if(touchedElements.Count <= 0)  return;
		// Get Distance check to verify if block is near
		GravityTouchElement element = touchedElements[0];
		TileData data = TileDataHandler.Instance.GetData(element.GravityTileType);
		// Search radius is the first element's tile ConnectRadius scaled by its root's x scale,
		// e.g. 0.6 × 1.5 = 0.9, and it is used for all touched elements.
		float distanceToCheck = data.ConnectRadius * element.transform.root.localScale.x;
		// check the blockers found to see if it was already added to the list, also get only visible blockers
		List<GravityBlocker> blockersToHint = new List<GravityBlocker>();
		for(int i=0; i<touchedElements.Count; i++) {
			Vector3 touchedPosition = touchedElements[i].transform.position;
			Collider2D[] blockers = Physics2D.OverlapCircleAll(new Vector2(touchedPosition.x, touchedPosition.y), distanceToCheck);
			for(int j = 0; j<blockers.Length; j++) {
				GravityBlocker blocker = blockers[j].gameObject.GetComponent<GravityBlocker>();
				if(!blockersToHint.Contains(blocker) && blocker != null) {
					// Impurities and bricks are never highlighted.
					if(blocker.IsImpurity || blocker.Type == BlockerType.BRICK) continue;
					blockersToHint.Add(blocker);
				}
			}
		}
		// play the blocker hint animation
		if(blockersToHint.Count <= 0) {
			// An empty touch list returns earlier without touching the flag; only a search that
			// finds nothing clears it here.
			isBlockerHinting = false;
			return;
		}
		else {
			isBlockerHinting = true;
		}
		
		for(int i=0; i<blockersToHint.Count; i++) {
			if(blockersToHint[i].Destroyed)    continue;
			
			Animation anim = blockersToHint[i].gameObject.GetComponent<Animation>();
			if(anim != null) {
				anim[HIGHLIGHT_OBSTACLE_ANIM].time = anim[HIGHLIGHT_OBSTACLE_ANIM].time;
				// Destroyed blockers and those without an Animation component are skipped.
				anim.Play(HIGHLIGHT_OBSTACLE_ANIM);
			}
		}
	}

	/// <summary>
	/// Repeats the hint search around a single element and hands the result to HideTouchHint, which
	/// clears the flag even when nothing is found.
	/// </summary>
	public static void UnhintBlockerToBeHit(GravityTouchElement touchedElements) {
		if(touchedElements == null)  return;
		// Get Distance check to verify if block is near
		GravityTouchElement element = touchedElements;
		TileData data = TileDataHandler.Instance.GetData(element.GravityTileType);
		float distanceToCheck = data.ConnectRadius * element.transform.root.localScale.x;
		// check the blockers found to see if it was already added to the list, also get only visible blockers
		List<GravityBlocker> blockersToHint = new List<GravityBlocker>();
		Vector3 touchedPosition = touchedElements.transform.position;
		Collider2D[] blockers = Physics2D.OverlapCircleAll(new Vector2(touchedPosition.x, touchedPosition.y), distanceToCheck);
		for(int j = 0; j<blockers.Length; j++) {
			GravityBlocker blocker = blockers[j].gameObject.GetComponent<GravityBlocker>();
			if(!blockersToHint.Contains(blocker) && blocker != null) {
				if(blocker.IsImpurity || blocker.Type == BlockerType.BRICK) continue;
				blockersToHint.Add(blocker);
			}
		}
		HideTouchHint(blockersToHint);
	}
	
	public static void HideTouchHint(List<GravityBlocker> hintedBlockers) {
		isBlockerHinting = false;
		foreach(GravityBlocker blocker in hintedBlockers) {
			if(blocker==null) continue;
			if(blocker.Destroyed)    continue;
			if(blocker.gameObject.animation!=null){
				// Rewinding to time 0, sampling and stopping applies the clip's first frame,
				// leaving the blocker in its unhighlighted pose.
				blocker.gameObject.animation[HIGHLIGHT_OBSTACLE_ANIM].time = 0;
				blocker.gameObject.animation.Rewind(HIGHLIGHT_OBSTACLE_ANIM);
				blocker.gameObject.animation.Sample();
				blocker.gameObject.animation.Stop();
				SpriteRenderer sr=blocker.gameObject.GetComponentInChildren<SpriteRenderer>();
				// Only the first child SpriteRenderer is reset, and not when its name contains
				// "darkened", so a tutorial darkened sprite keeps its look.
				if(sr!=null && !sr.name.Contains("darkened")){
					sr.color=Color.white;
				}
			}
		}
	}

	/// <summary>
	/// True as soon as one blocker in the area is a key blocker or AREA_DESTROYER, with
	/// LEVEL_DIVIDER and BOSS types never counting.
	/// </summary>
	public static bool HasRemainingBlockersInLevel(List<GravityBlocker> blockers, int areaId)
	{
		bool remainingBlockers = false;
		for(int i=0; i<blockers.Count; i++)
		{
			GravityBlocker blocker = blockers[i];
			if(blocker.AreaId == areaId)
			{
				if(blocker.AreaKeyBlocker || blocker.Type == BlockerType.AREA_DESTROYER)
				{
					if(blocker.Type != BlockerType.LEVEL_DIVIDER && blocker.Type != BlockerType.BOSS)
					{
						remainingBlockers = true;
						break;
					}
				}
			}
		}
		return remainingBlockers;
	}

	/// <summary>
	/// Returns the first LEVEL_DIVIDER in the area, or null when there is none or the list is null
	/// or empty.
	/// </summary>
	public static GravityBlocker GetAreaDividerInArea(List<GravityBlocker> blockers, int areaId)
	{
		if(blockers == null || blockers.Count <= 0)
		{
			return null;
		}
		for(int i=0; i<blockers.Count; i++)
		{
			GravityBlocker blocker = blockers[i];
			if(blocker.AreaId == areaId && blocker.Type == BlockerType.LEVEL_DIVIDER)
			{
				return blocker;
			}
		}
		return null;
	}

	/// <summary>
	/// With gravity pointing down the highest divider wins, otherwise the lowest; e.g. dividers at
	/// y 2, 5, 8 and gravity y -9.8 give the one at 8; null when none exist.
	/// </summary>
	public static GravityBlocker GetNearestLevelDivider()
	{
		List<GravityBlocker> blockers = GamePlayManager.Instance.GetBlockerHandler().GetBlockersOfType(BlockerType.LEVEL_DIVIDER);
		if(blockers != null && blockers.Count > 0)
		{
			GravityBlocker nearestBlocker = blockers[0];
			for(int i=1; i<blockers.Count; i++)
			{
				// when moving from bottom to top
				if(Physics2D.gravity.y < 0)
				{
					if(nearestBlocker.transform.position.y < blockers[i].transform.position.y)
					{
						nearestBlocker = blockers[i];
					}
				}
				// else moving from top to bottom
				else
				{
					if(nearestBlocker.transform.position.y > blockers[i].transform.position.y)
					{
						nearestBlocker = blockers[i];
					}
				}
			}
			return nearestBlocker;
		}
		else
		{
			return null;
		}
	}

	public static void RemoveLevelDividers()
	{
		List<GravityBlocker> blockers = GamePlayManager.Instance.GetBlockerHandler().GetBlockers();
		int currentArea = GravityInGame.GamePlayVariables.currentScrollArea;
		RemoveLevelDividers(blockers, currentArea);
	}

	public static void RemoveLevelDividers(List<GravityBlocker> blockers, int areaId)
	{
		if(blockers == null)
		{
			return;
		}
		int i = blockers.Count;
		// Walks from the last index down, so a removal at the current index during a step does not
		// make the loop skip the remaining entries.
		while(--i >= 0)
		{
			GravityBlocker blocker = blockers[i];
			if(blocker.AreaId == areaId && blocker.Type == BlockerType.LEVEL_DIVIDER)
			{
				// Check special particle destruction
				SoundManager.Instance.PlaySFX("area_divider_destroyed", 0f, 1f);
				// With several dividers in one area, the last one processed, the lowest index,
				// leaves its position here.
				GravityInGame.GamePlayVariables.lastDividerPosition = blocker.transform.position;
				ParticleHandler.Instance.PlayBlockerParticle(blocker.Type, blocker.gameObject.transform);
				// The particle is started at the divider's transform before the object is hidden
				// and destroyed.
				blocker.gameObject.SetActive(false);
				blocker.DestroyBlocker();
			}
		}
	}

	/// <summary>
	/// Every blocker in the area except impurities and bosses is removed with its particle effect.
	/// </summary>
	public static void RemoveBlockersInArea(List<GravityBlocker> blockers, int areaId)
	{
		int i = blockers.Count;
		while(--i >= 0)
		{
			GravityBlocker blocker = blockers[i];
			if(blocker.AreaId == areaId)
			{
				if(!blocker.IsImpurity && !blocker.IsBoss)
				{
					ParticleHandler.Instance.PlayBlockerParticle(blocker.Type, blocker.gameObject.transform);
					blocker.gameObject.SetActive(false);
					blocker.DestroyBlocker();
				}
			}
		}
	}

	public static void PreLevelScrollSetup(int targetAreaId = 1)
	{
		List<GravityBlocker> blockers = GamePlayManager.Instance.GetBlockerHandler().GetBlockers();
		if(blockers != null)
		{
			for(int i=0; i<blockers.Count; i++)
			{
				GravityBlocker blocker = blockers[i];
				
				// impurities are supposed to freeze on their own
				if(blocker.IsImpurity)
				{
					continue;
				}
				// Make the blockers that are not supposed to scroll or be destroyed kinematic
				blocker.PreScrollKinematic = blocker.Body.isKinematic;
				if(blocker.AreaId < targetAreaId)
				{
					continue;
				}
				blocker.Body.isKinematic = true;				
			}

		}
	}
	
	public static void PostLevelScrollSetup(int currentAreaId)
	{
		List<GravityBlocker> blockers = GamePlayManager.Instance.GetBlockerHandler().GetBlockers();
		if(blockers != null)
		{
			int i = blockers.Count;
			while(--i >= 0)
			{
				GravityBlocker blocker = blockers[i];
				// impurities are supposed to freeze on their own
				if(blocker.IsImpurity)
				{
					continue;
				}
				// return kinematic to its original form
				blocker.Body.isKinematic = blocker.PreScrollKinematic;
				
				// Boss blockers are taken care by the boss script for its own visuals
				if(blocker.IsBoss)
				{
					continue;
				}
				
				// Example: at currentAreaId 3, a kinematic non-key blocker from area 2 is
				// destroyed; at area 1 nothing is destroyed.
				if(blocker.Body.isKinematic)
				{	blocker.Body.velocity = Vector2.zero;
					// Destroy unnecessary blockers leftover from previous areas
					if(blocker.AreaId < currentAreaId && !blocker.AreaKeyBlocker && currentAreaId > 1)
					{
						blocker.DestroyBlocker();
					}
				}

			}
		}
	}
	
	
	/// <summary>
	/// Impurities are never paused here; UnFreezeAllBlockers resumes the same set.
	/// </summary>
	public static void FreezeAllBlockers()
	{
		List<GravityBlocker> blockers = GamePlayManager.Instance.GetBlockerHandler().GetBlockers();
		if(blockers != null)
		{
			for(int i=0; i<blockers.Count; i++)
			{
				GravityBlocker blocker = blockers[i];
				// impurities are supposed to freeze on their own
				if(blocker.IsImpurity)
				{
					continue;
				}		
				blocker.PausePhysics();
			}
		}
	} 

	public static void UnFreezeAllBlockers(bool forceUnfreeze = false)
	{
		// Does nothing before the game has started unless forceUnfreeze is true.
		if(!GravityBlockerHandler.gameStarted && !forceUnfreeze)
		{
			return;
		}
		List<GravityBlocker> blockers = GamePlayManager.Instance.GetBlockerHandler().GetBlockers();
		if(blockers != null)
		{
			for(int i=0; i<blockers.Count; i++)
			{
				GravityBlocker blocker = blockers[i];
				// impurities are supposed to freeze on their own
				if(blocker.IsImpurity)
				{
					continue;
				}					
				blocker.ResumePhysics();				
			}
		}
	}

	/// <summary>
	/// Leaves rotten meat running as well as impurities; UnFreezeForShake skips the same two so
	/// they are neither paused nor resumed.
	/// </summary>
	public static void FreezeForShake()
	{
		List<GravityBlocker> blockers = GamePlayManager.Instance.GetBlockerHandler().GetBlockers();
		if(blockers != null)
		{
			for(int i=0; i<blockers.Count; i++)
			{
				GravityBlocker blocker = blockers[i];
				// impurities are supposed to freeze on their own
				// Rotten meat is unaccounted for during shake.
				if(blocker.IsImpurity || blocker.Type == BlockerType.ROTTEN_MEAT)
				{
					continue;
				}		
				blocker.PausePhysics();
			}
		}
	}
	
	public static void UnFreezeForShake()
	{
		// Unlike UnFreezeAllBlockers there is no override, so nothing resumes before the game
		// starts.
		if(!GravityBlockerHandler.gameStarted)
		{
			return;
		}
		List<GravityBlocker> blockers = GamePlayManager.Instance.GetBlockerHandler().GetBlockers();
		if(blockers != null)
		{
			for(int i=0; i<blockers.Count; i++)
			{
				GravityBlocker blocker = blockers[i];
				// impurities are supposed to freeze on their own
				if(blocker.IsImpurity || blocker.Type == BlockerType.ROTTEN_MEAT)
				{
					continue;
				}

				blocker.ResumePhysics();
			}
		}
	}

	/// <summary>
	/// Returns the shake components found on blockers, or an empty list when the handler has no
	/// blocker list.
	/// </summary>
	public static List<GravityShakeElement> GetShakeElements()
	{
		List<GravityShakeElement> shakeElements = new List<GravityShakeElement>();
		List<GravityBlocker> blockers = GamePlayManager.Instance.GetBlockerHandler().GetBlockers();
		if(blockers != null)
		{
			for(int i=0; i<blockers.Count; i++)
			{
				GravityShakeElement sElem = blockers[i].GetComponent<GravityShakeElement>();
				if(sElem != null)
				{
					shakeElements.Add(sElem);
				}
			}
		}
		return shakeElements;
	}
}
