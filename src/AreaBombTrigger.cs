/*
 * Sets off an area bomb. Explode raises the inherited explosion count, plays a sound and the
 * explosion effect, and gathers hit elements from the colliders around the bomb. It can push
 * nearby bodies with an explosion force, which is weaker and wider during the tutorial. It then
 * marks the bomb as collected when it counts toward objectives and plays a particle.
 * GetHitElements can also run with realExplosion false, which gathers the same elements without
 * sending HitByBomb to anything.
 */
using UnityEngine;
using System.Collections.Generic;

using LandaRen;

public class AreaBombTrigger : GravityBombTrigger {

	public override List<GravityTouchElement> Explode(GravityBomb bomb) {
		explodeCounter++;

		SoundManager.Instance.PlaySFX("whirlwind_blast");

		GravityEffectsHandler.Instance.CreateBombExplosion(this.transform.position, bomb.GravityBombType);
		
		// Hit elements are gathered before any explosion force is applied.
		List<GravityTouchElement> hitElements = GetHitElements(bomb);

		if( bomb.UseExplosionForce ) {
			float strength = bomb.BombStrength;
			float blastRadius = bomb.BlastRadius;
			// In the tutorial, strength 30 and radius 2 become 10 and 3.
			if (LandaRen.TutorialHandler.Instance.IsTutorialActive())
			{
				strength = bomb.BombStrength / 3f;
				blastRadius = bomb.BlastRadius * 1.5f;
			}
			GravityUtils.ApplyExplosionForce(this.gameObject, strength, blastRadius);
		}
		
		if( bomb.BombBelongsToObjectives() ) {
			// Static flag shared by every bomb handler user, set only here and never cleared by
			// this class.
			GravityBombHandler.bombCollect = true;
		}
		
		ParticleHandler.Instance.PlayParticle("Cubes/YellowCircle", this.gameObject, false, 1f);

		return hitElements;
    }

    public override List<GravityTouchElement> GetHitElements(GravityBomb bomb, bool realExplosion=true) {
		List<GravityTouchElement> GOList = new List<GravityTouchElement>();

		Collider2D[] elements = bomb.GetNearbyColliders();
		
		List<Collider2D> cols = new List<Collider2D>(elements);
		// The inherited filter gets the list by reference and may remove entries before the loop
		// reads it.
		FilterHitColliders(ref cols);
		
		for( int i = 0; i < cols.Count; i++ ) {
			Collider2D collider = cols[i];
			// Skips the bomb's own collider.
			if( collider.gameObject != this.gameObject && collider.gameObject != null ) {
				
				// Matches any tag that contains ELEMENT_TAG as a substring, not only an exact tag.
				if( collider.tag.Contains(ELEMENT_TAG) ) {
					GravityTouchElement element = collider.gameObject.GetComponent<GravityTouchElement>();
					
					// If element can be touchable add to list
					if( element != null ) {
						if ( element.AllowTouch ) {
							// Elements with AllowTouch false are left out. There is no duplicate
							// check here, because each collider from the overlap query appears
							// once.
							GOList.Add(element);
						}
					}
					else {
						// Tagged objects without a GravityTouchElement are only sent HitByBomb on
						// a real explosion, so preview calls leave them alone.
						if( realExplosion ) {
							collider.gameObject.SendMessage("HitByBomb");
						}
					}
				}
			}
		}
		
		elements = null;

		return GOList;
	}
}
