/*
 * Sets off a color bomb that hits every tile sharing the bomb's tile type, not tiles within a
 * radius. Explode gathers the hits and may apply explosion force, cut to a fifth in the tutorial.
 * It passes every hit position to the effects handler and records whether anything was hit.
 * GetHitElements takes the non-destroyed tiles of that type and skips those whose attached blocker
 * belongs to a scroll area past the player's current one. It then adds every other live bomb of
 * the same tile type.
 */
using UnityEngine;
using System.Collections.Generic;

using LandaRen;

public class ColorBombTrigger : GravityBombTrigger {

	public override List<GravityTouchElement> Explode(GravityBomb bomb) {
		explodeCounter++;

		SoundManager.Instance.PlaySFX("magic_dust");

		List<GravityTouchElement> hitElements = GetHitElements(bomb);
		
		if( bomb.UseExplosionForce ) {
			float strength = bomb.BombStrength;
			if (LandaRen.TutorialHandler.Instance.IsTutorialActive())
			{
				// In the tutorial, strength 50 becomes 10, while the blast radius stays unchanged.
				strength = bomb.BombStrength / 5f;
			}
			GravityUtils.ApplyExplosionForce(this.gameObject, strength, bomb.BlastRadius);
		}

		// Effects
		List<Vector3> positions = new List<Vector3>();
		// Positions include the other bombs added by GetHitElements, so the effect reaches them
		// too.
		for( int i = 0; i < hitElements.Count; i++ ) {
			positions.Add( hitElements[i].transform.position );
		}
		GravityEffectsHandler.Instance.CreateBombExplosion(this.transform.position, bomb.GravityBombType, false, positions);

        // True only when at least one tile or bomb was hit, and false otherwise, overwriting any
        // earlier value.
        GravityInGame.GamePlayVariables.BombColorExploded = hitElements.Count > 0;

        if ( bomb.BombBelongsToObjectives() ) {
			GravityBombHandler.bombCollect = true;
		}

		return hitElements;
    }

    public override List<GravityTouchElement> GetHitElements(GravityBomb bomb, bool realExplosion=true) {
		List<GravityTouchElement> GOList = new List<GravityTouchElement>();

		// Tiles and bombs are both looked up by the bomb's tile type, so a color bomb reaches
		// across the whole board.
		List<GravityTile> tiles = GravityTileUtils.GetTilesWithType(bomb.GravityTileType);
		List<GravityBomb> newBombs = GamePlayManager.Instance.GetBombsWithTileType(bomb.GravityTileType);

		FilterHitTiles(ref tiles);

		int elementsCounter = 0;
        
        int playerScrollAreaId = GravityInGame.GamePlayVariables.currentScrollArea;
        bool playerHasArea = GravityInGame.GamePlayVariables.HasScrollArea;

		for( int i = 0; i < tiles.Count; i++ ) {
			GravityTile tile = tiles[i];

            if (tile.Destroyed) continue;

			// The area check only applies when the player has a scroll area.
			if( tile.IsAttachedToObstacle() && playerHasArea ) {

				GravityBlocker blocker = tile.GetAttachedObject().GetComponent<GravityBlocker>();

				// Check which area gets smashed
				if( blocker != null && blocker.AreaId > playerScrollAreaId ) {
					// With the player in area 2, a tile whose blocker has AreaId 3 is skipped,
					// while AreaId 2 or lower keeps the tile. A missing GravityBlocker also keeps
					// it.
					continue;
				}
			}

			Collider2D collider = tile.transform.GetComponent<Collider2D>();

			elementsCounter++;

			GravityTouchElement element = collider.gameObject.GetComponent<GravityTouchElement>();
			
			// If element can be touchable add to list
			if( element != null ) {
				// Unlike the area and cross bombs, tiles are added without checking AllowTouch.
				GOList.Add(element);
				if( element.ElementType == GravityElementType.CUBE ) {
					GravityTile gTile = collider.gameObject.GetComponent<GravityTile>();

					// A hit cube keeps its place in the list and also passes HitByBomb to its
					// attached obstacle, but only on a real explosion.
					if( gTile != null && gTile.IsAttachedToObstacle() && realExplosion ) {
						gTile.GetAttachedObject().SendMessage("HitByBomb");
					}
				}
			}
		}

		// Add other bombs
		for( int i = 0; i < newBombs.Count; i++ ) {
			GravityBomb newBomb = newBombs[i];
			// Leaves out the triggering bomb and destroyed bombs. Other bombs are added without an
			// AllowTouch check.
			if( newBomb != bomb && !newBomb.Destroyed ) {
				GOList.Add( newBomb );
			}
		}

		return GOList;
	}
}
