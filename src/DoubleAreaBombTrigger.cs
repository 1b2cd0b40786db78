/*
 * An area bomb that can go off up to maxExplosions times. TriggerBomb replaces the base trigger:
 * it refuses once the count reaches the limit. After the first blast it also refuses while the
 * sibling GravityBombTimeTrigger is counting down. On the first explosion it starts that timer if
 * it is idle and switches the bomb to its second look. Otherwise, hitting and force work as in the
 * single area bomb.
 */
using UnityEngine;
using System.Collections.Generic;

using LandaRen;
using GravityBombs;

public class DoubleAreaBombTrigger : GravityBombTrigger {

    [SerializeField]
    private int maxExplosions = 2;

	/// <summary>
	/// Returns null when the trigger is refused, so callers must tell null apart from an empty hit
	/// list.
	/// </summary>
	public override List<GravityTouchElement> TriggerBomb(GravityBomb bomb) {

        // With maxExplosions 2, counts 0 and 1 explode and count 2 returns null.
        if( ExplodeCounter < maxExplosions ) {

            if( ExplodeCounter > 0 ) {
                GravityBombTimeTrigger bombTrigger = GetComponent<GravityBombTimeTrigger>();
                // A second explosion waits until the timer's countdown has finished.
                if (bombTrigger.CountdownActive)
                {
                    return null;
                }
            }

            GamePlayManager.Instance.GetBombHandler().GetBombHintHandler().ClearHintsForBomb(bomb);

            // Trigger bomb
            bombTriggered = true;

            // From here on the bomb is left out by the triggers that check AllowTouch.
            bomb.AllowTouch = false;

            return Explode(bomb);
        }

        return null;
    }

    public override List<GravityTouchElement> Explode(GravityBomb bomb) {
		explodeCounter++;

		SoundManager.Instance.PlaySFX("whirlwind_blast");

        GravityEffectsHandler.Instance.CreateBombExplosion(this.transform.position, bomb.GravityBombType);

        // The counter is raised just above, so a value of 1 here means this is the first
        // explosion.
        if (ExplodeCounter == 1)
        {
            GravityBombTimeTrigger bombTrigger = GetComponent<GravityBombTimeTrigger>();
            if (bombTrigger != null)
            {
                // A countdown that is already running is not restarted.
                if (!bombTrigger.CountdownActive)
                {
                    bombTrigger.StartTrigger( 0f );
                }
            }

            bomb.ShowState2();
        }

        List<GravityTouchElement> hitElements = GetHitElements(bomb);
        
        if( bomb.UseExplosionForce ) {
			float strength = bomb.BombStrength;
			float blastRadius = bomb.BlastRadius;
			if (LandaRen.TutorialHandler.Instance.IsTutorialActive())
			{
				strength = bomb.BombStrength / 3f;
				blastRadius = bomb.BlastRadius * 1.5f;
			}
			// In the tutorial, strength 30 and radius 2 become 10 and 3.
			GravityUtils.ApplyExplosionForce(this.gameObject, strength, blastRadius);
		}
		
		if( bomb.BombBelongsToObjectives() ) {
			GravityBombHandler.bombCollect = true;
		}
		
		ParticleHandler.Instance.PlayParticle("Cubes/YellowCircle", this.gameObject, false, 1f);
		
		return hitElements;
    }

    public override List<GravityTouchElement> GetHitElements(GravityBomb bomb, bool realExplosion=true) {
		List<GravityTouchElement> GOList = new List<GravityTouchElement>();

		Collider2D[] elements = bomb.GetNearbyColliders();

        List<Collider2D> cols = new List<Collider2D>(elements);

        FilterHitColliders(ref cols);

        for ( int i = 0; i < cols.Count; i++ ) {
			Collider2D collider = cols[i];
			if( collider.gameObject != this.gameObject && collider.gameObject != null ) {
				
				if( collider.tag.Contains(ELEMENT_TAG) ) {
					GravityTouchElement element = collider.gameObject.GetComponent<GravityTouchElement>();
					
					// If element can be touchable add to list
					if( element != null ) {
                        if ( element.AllowTouch ) {
                            GOList.Add(element);
						}
					}
					else {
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
