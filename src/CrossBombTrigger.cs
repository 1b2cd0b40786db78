/*
 * Sets off a cross bomb along both lines through its position. Explode plays two line-bomb
 * effects, gathers hits and applies explosion force at full strength with no tutorial scaling. It
 * then marks the bomb collected when it counts toward objectives. GetHitElements joins the
 * colliders from the bomb's own line direction with those from the perpendicular one and filters
 * them. It then keeps touchable elements once each and notifies other tagged objects.
 */
using UnityEngine;
using System.Collections.Generic;

using LandaRen;

public class CrossBombTrigger : GravityBombTrigger {

	public override List<GravityTouchElement> Explode(GravityBomb bomb) {
		Debug.Log("LineBombTrigger - Explode()");
		explodeCounter++;

		SoundManager.Instance.PlaySFX("firebreath");

		int lineTypeIndex = bomb.HorizontalBomb ? 0 : 1;

		GravityEffectsHandler.Instance.CreateBombExplosion(this.transform.position, BombType.LINE_BOMB);
		// The second effect differs from the first only by the extra true argument.
		GravityEffectsHandler.Instance.CreateBombExplosion(this.transform.position, BombType.LINE_BOMB, true);

		
		List<GravityTouchElement> hitElements = GetHitElements(bomb);
		
		if( bomb.UseExplosionForce ) {
			GravityUtils.ApplyExplosionForce(this.gameObject, bomb.BombStrength, bomb.BlastRadius);
		}
		
		if( bomb.BombBelongsToObjectives() ) {
			GravityBombHandler.bombCollect = true;
		}

		return hitElements;
    }
	
	public override List<GravityTouchElement> GetHitElements(GravityBomb bomb, bool realExplosion=true) {
		List<GravityTouchElement> GOList = new List<GravityTouchElement>();

		List<Collider2D> elements = bomb.GetHitCollidersInLine(bomb.HorizontalBomb);
		// The perpendicular line is appended to the first, so a collider returned by both queries
		// appears twice in this list.
		elements.AddRange( bomb.GetHitCollidersInLine(!bomb.HorizontalBomb) );
		
		FilterHitColliders(ref elements);

		int elementsCounter = 0;

		for( int i = 0; i < elements.Count; i++ ) {
			var elem = elements[i];
			if( elem.gameObject != this.gameObject && elem.gameObject != null ) {

				if( elem.tag.Contains(ELEMENT_TAG) ) {
					elementsCounter++;

					// Add to list independently of match
					GravityTouchElement element = elem.gameObject.GetComponent<GravityTouchElement>();

					// Add element to list to be processed
					if( element != null ) {
						// A duplicate entry from the two joined lines is added only once.
						if( !GOList.Contains(element) ) {
                            if (element.AllowTouch) {
                                GOList.Add(element);
							}
						}
					}
					else {
						if( realExplosion ) {
							// Tagged objects without a GravityTouchElement get HitByBomb only on a
							// real explosion.
							elem.gameObject.SendMessage("HitByBomb");
						}
                    }
				}
			}
		}

		return GOList;
	}
}
