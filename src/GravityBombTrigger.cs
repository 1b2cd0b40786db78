using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Gravity.ObjectExtentions;

/// <summary>
/// Gravity bomb trigger.
/// Class is responsible for triggering bomb
/// </summary>
public class GravityBombTrigger : MonoBehaviour
{
	public const string ELEMENT_TAG = "GravityElement";/// ELEMENT_TAG

	//variable`s
	protected bool bombTriggered = false;//.. bool bombTriggered
 	protected int explodeCounter = 0;//.. int explodeCounter

 // Get / Set
 	public bool BombTriggered { get { return bombTriggered; } }//.. bool BombTriggered
	public int ExplodeCounter { get { return explodeCounter; } }//.. int ExplodeCounter

 
    /// <summary>
    /// Explodes at most once per trigger component. Later calls return null, so a second touch
    /// never re-runs the explosion.
    /// </summary>
    public virtual List<GravityTouchElement> TriggerBomb(GravityBomb bomb)
	{
		if(!BombTriggered)
		{
		    // Hints for this bomb are cleared before the flags change, so no hint stays pointing
		    // at a bomb that is already going off.
		    GamePlayManager.Instance.GetBombHandler().GetBombHintHandler().ClearHintsForBomb(bomb);
			//bomb isn`t triggered, so trigger it
			bombTriggered = true;
			// Turning touch off here stops this bomb being picked up again as a hit element,
			// because GetHitElements only keeps elements that still allow touch.
			bomb.AllowTouch = false;//prevent touch of bombs
			return Explode(bomb);
		}
		else
		{
			return null;//by returning null, the tile connected to this bomb disappears too
		}
	}

	//called when the special touch element is exploded
    public virtual List<GravityTouchElement> Explode(GravityBomb bomb)
	{
		//Count the number of explosions
		explodeCounter+=1;
		// The base class only counts. Subclasses override this to return the hit elements, so a
		// base trigger returns null like an already-triggered bomb.
		return null;
	}


    /// <summary>
    /// realExplosion false means a dry run, used to preview blockers, in which hit objects without
    /// a touch element get no hit message.
    /// </summary>
    public virtual List<GravityTouchElement> GetHitElements(GravityBomb bomb, bool realExplosion = true){ return null; }

    /// <summary>
    /// Removes colliders whose objects lie past the nearest level divider. The list is edited in
    /// place and kept in its original order.
    /// </summary>
    public void FilterHitColliders(ref List<Collider2D> hitColliders)
    {
        if(hitColliders.Count <= 0)
            return;
        
        List<GameObject> objects = new List<GameObject>();
        for(int i = 0; i < hitColliders.Count; i++)
            objects.Add(hitColliders[i].gameObject);

        FilterHitObjects(ref objects);

        // The remove pass runs only when the filter dropped something. It walks backwards so
        // RemoveAt does not shift entries not yet checked.
        if(objects.Count != hitColliders.Count)
        {
            for(int i = hitColliders.Count - 1; i >= 0; i--)
            {
                if(!objects.Contains(hitColliders[i].gameObject))
                    hitColliders.RemoveAt(i);
            }
        }
    }

    public void FilterHitTiles(ref List<GravityTile> hitTiles)
    {
        if(hitTiles.Count <= 0)
            return;
        
        List<GameObject> objects = new List<GameObject>();
        for(int i = 0; i < hitTiles.Count; i++)
            objects.Add(hitTiles[i].gameObject);

        FilterHitObjects(ref objects);

        if(objects.Count != hitTiles.Count)
        {
            for(int i = hitTiles.Count - 1; i >= 0; i--)
            {
                if(!objects.Contains(hitTiles[i].gameObject))
                    hitTiles.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Which side of the divider counts as "past" depends on the sign of gravity. With no divider
    /// the list is left as it is.
    /// </summary>
    public void FilterHitObjects(ref List<GameObject> hitObjects)
    {
        GravityBlocker nearestDivider = GravityBlockerUtils.GetNearestLevelDivider();
        if(nearestDivider != null)
        {
            float dividerY = nearestDivider.transform.position.y;
            int counter = hitObjects.Count;

            for(int i = counter - 1; i >= 0; i--)
            {
                // Under downward gravity, objects below the divider are dropped; otherwise objects
                // above it are. An object exactly on the divider line is always kept.
                if(Physics2D.gravity.y < 0)
                {
                    if(hitObjects[i].transform.position.y < dividerY)
                        hitObjects.RemoveAt(i);
                }
                else
                {
                    if(hitObjects[i].transform.position.y > dividerY)
                        hitObjects.RemoveAt(i);
                }
            }
        }
    }
}

/// <summary>
/// Line bomb trigger.
/// Class represents line bomb`s trigger behaviour
/// </summary>
public class LineBombTrigger : GravityBombTrigger
{
	//explode current line bomb
	public override List<GravityTouchElement> Explode(GravityBomb bomb)
	{
		//Count the number of explosions
		explodeCounter += 1;
		
		SoundManager.Instance.PlaySFX("firebreath");

		// The explosion effect takes the horizontal flag so its visual matches the direction used
		// by GetHitElements.
		GravityEffectsHandler.Instance.CreateBombExplosion(this.transform.position, bomb.GravityBombType, bomb.HorizontalBomb);

		//Get all the elements hit by this bomb
		List<GravityTouchElement> allBombsInLine = GetHitElements(bomb);
        
        // Force is applied after the hit list is gathered, so pushed objects do not change which
        // elements count as hit.
        if(bomb.UseExplosionForce)
		    GravityUtils.ApplyExplosionForce(gameObject, bomb.BombStrength, bomb.BlastRadius);
		
		// notify that bomb has blast because at end objective has a count mechanisim, if bomb called include objective we count number of bomb blast
		if (bomb.BombBelongsToObjectives ()) {
			// This is a static flag that the bomb handler reads. It is only ever set to true here.
			GravityBombHandler.bombCollect = true;
		}

		return allBombsInLine;
	}

	//Get all the elements hit by this bomb; 
	public override List<GravityTouchElement> GetHitElements(GravityBomb bomb, bool realExplosion = true)
	{
		List<GravityTouchElement> gravityTouchElements = new List<GravityTouchElement>();

        List<Collider2D> hitColliders = bomb.GetHitCollidersInLine(bomb.HorizontalBomb);
        FilterHitColliders(ref hitColliders);

        for(int i = 0; i < hitColliders.Count; i++)
        {
            Collider2D collider = hitColliders[i];

            // The bomb's own collider is excluded. Only objects whose tag contains the element tag
            // are considered.
            if (collider.gameObject != this.gameObject
                && collider.gameObject != null
                && collider.tag.Contains(ELEMENT_TAG)) 
            {
                GravityTouchElement element = collider.gameObject.GetComponent<GravityTouchElement>();

                if(element != null)
                {
                    // Duplicates are skipped because several of the line casts can return the same
                    // element.
                    if (!gravityTouchElements.Contains(element) && element.AllowTouch)
                        gravityTouchElements.Add(element);
                }
                else if(realExplosion)
                {
                    //send the hit bomb a message if this is an actual explosion
					collider.gameObject.SendMessage(GravityBomb.BOMB_HIT);
                }
            }
        }

		return gravityTouchElements;
	}
}
