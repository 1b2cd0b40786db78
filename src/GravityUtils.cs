/*
 * Static helpers for the gravity board. They cover distance tests between objects, parenting and
 * sprite copying, destroying child objects in bulk, sorting detonated elements into bomb and tile
 * lists and destroying them, 2D impulse and explosion forces, swapping two objects' local
 * transforms, and linecasts that collect GravityElement colliders. The bomb helpers run as a
 * chain: TriggerBombs detonates each bomb, SplitGravityElementList files what each one caught into
 * the shared bomb and tile lists, and DestroyTiles and DestroyBombs then remove them and reset the
 * handlers' collect flags and the hint shuffle timer. GetCubeBetween builds on
 * GetLineCastGameElements, which builds on GetLineCastColliders.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// this class is used to contain useful methods
/// </summary>
public static class GravityUtils
{

    public static bool DistanceCheck(GameObject element1, GameObject element2, float limit)
    {
        // Full 3D distance, so a difference in z counts; the limit is inclusive.
        float distance = Vector3.Distance(element1.transform.position, element2.transform.position);
        return distance <= limit;
    }

    public static bool DistanceCheck2D(GameObject element1, GameObject element2, float limit)
    {
        // Both z values are zeroed so only the x/y separation counts; for example (0,0,5) and
        // (3,4,-2) are 5 apart, so a limit of 5 passes.
        Vector3 position1 = element1.transform.position;
        Vector3 position2 = element2.transform.position;
        position1.z = 0;
        position2.z = 0;
        float distance = Vector3.Distance(position1, position2);
        return distance <= limit;
    }

    public static void SetParent(GameObject child, GameObject parentObj)
    {
        // Snaps the child to the parent's origin with unit local scale, discarding its previous
        // local placement.
        child.transform.parent = parentObj.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
    }

    public static void CopySpriteRenderer(SpriteRenderer target, SpriteRenderer source)
    {
        target.sprite = source.sprite;
        // Only the sprite, local position and local scale are copied; rotation and other renderer
        // settings keep the target's values.
        target.transform.localPosition = source.transform.localPosition;
        target.transform.localScale = source.transform.localScale;
    }

    // destroy all children gameobject
    public static void DestroyChildren(GameObject gObj)
    {
        if (gObj == null)
            return;

        // Each DestroyImmediate removes the child at once, so index 0 is always the next remaining
        // child and the loop ends when childCount reaches 0.
        while (gObj.transform.childCount > 0)
        {
            GameObject.DestroyImmediate(gObj.transform.GetChild(0).gameObject, false);
        }
    }

    // destroy all active children
    public static void DestroyActiveChildren(GameObject gObj)
    {
        if (gObj == null)
            return;

        // Walks backwards because each immediate destroy shifts later children down; inactive
        // children are kept.
        for (int idx = gObj.transform.childCount - 1; idx >= 0; --idx)
        {
            Transform child = gObj.transform.GetChild(idx);
            if (child.gameObject.activeSelf)
            {
                GameObject.DestroyImmediate(gObj.transform.GetChild(idx).gameObject, false);
            }
        }
    }

    public static void TriggerBombs(ref List<GravityTouchElement> bombList, ref List<GravityTouchElement> tileList, GravityTouchElement sourceBomb = null)
    {
        // bomb detonation
        for (int i = 0; i < bombList.Count; i++)
        {
            // Every entry must be a GravityBomb, or the cast throws.
            var bomb = (GravityBomb)bombList[i];
            List<GravityTouchElement> detonatedElements = bomb.TriggerBomb(); // gather the elements destroyed
            // The source bomb is added to each detonation result so it is filed with the rest; a
            // null result skips this, and the split then does nothing.
            if (sourceBomb != null && detonatedElements != null)
            {
                detonatedElements.Add(sourceBomb);
            }
            SplitGravityElementList(ref detonatedElements, ref bombList, ref tileList);
        }
    }

    // distinguish the bomb and tile from total
    public static void SplitGravityElementList(ref List<GravityTouchElement> totalList, ref List<GravityTouchElement> bombList, ref List<GravityTouchElement> tileList)
    {
        if (totalList == null)
            return;

        // An element that reports both IsBomb and IsTile goes only to the bomb list; the Contains
        // checks keep both lists free of repeats.
        for (int i = 0; i < totalList.Count; i++)
        {
            GravityTouchElement element = totalList[i];
            if (element.IsBomb() && !bombList.Contains(element))
                bombList.Add(element);
            else if (element.IsTile() && !tileList.Contains(element))
                tileList.Add(element);
        }
    }

    // destroy all tiles in the list
    public static void DestroyTiles(List<GravityTouchElement> tilesToDestroy)
    {
        int elemCount = tilesToDestroy.Count;
        // Non-tile entries are skipped; the flag and timer reset after the loop runs even for an
        // empty list.
        for (int i = elemCount - 1; i >= 0; i--)
        {
            if (!tilesToDestroy[i].IsTile())
                continue;

            var tile = (GravityTile)tilesToDestroy[i];
            tile.DestroyTile();
        }
        GravityTileHandler.cubeCollect = false;
        GamePlayManager.Instance.GetHintHandler().ResetShuffleTimer();
    }

    // destroy all bombs in the list
    public static void DestroyBombs(List<GravityTouchElement> bombsToDestroy)
    {
        int elemCount = bombsToDestroy.Count;
        // Non-bomb entries are skipped; as with tiles, the collect flag and shuffle timer are
        // reset even when nothing was destroyed.
        for (int i = elemCount - 1; i >= 0; i--)
        {
            if (!bombsToDestroy[i].IsBomb())
                continue;

            var bomb = (GravityBomb)bombsToDestroy[i];
            bomb.DestroyBomb();
        }
        GravityBombHandler.bombCollect = false;
        GamePlayManager.Instance.GetHintHandler().ResetShuffleTimer();
    }

    #region Physics Stuffs
    public static void ApplyForce(GameObject launcher, GameObject projectile, float force)
    {
        Rigidbody2D rbody = projectile.transform.GetComponent<Rigidbody2D>();
        // Calculate the direction between the launcher and the ball
        if (rbody != null)
        {
            // The impulse points from launcher to projectile in the x/y plane, scaled to force. A
            // launcher at (0,0) and a projectile at (3,4) with force 10 give (6,8). If both share
            // a position, the normalized vector is zero and nothing moves.
            Vector3 initialPos = launcher.transform.position;
            Vector3 finalPos = (Vector3)rbody.transform.position;

            finalPos.z = initialPos.z;
            Vector3 direction = finalPos - initialPos;

            // Normalize the direction and multiply it with the power
            direction = direction.normalized * force;
            Vector2 linearVel = new Vector2(direction.x, direction.y);
            // Play the direction vel to the ball
            rbody.AddForce(linearVel, ForceMode2D.Impulse);
        }
    }

    public static void ApplyExplosionForce(GameObject source, float force, float radius)
    {
        // Returns without effect when physics effects are turned off in the gameplay variables.
        if (!GravityInGame.GamePlayVariables.AllowPhysicsEffects)
            return;

        Vector3 explosionPos = source.transform.position;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(explosionPos.x, explosionPos.y), radius);
        foreach (Collider2D hit in colliders)
        {
            // Skips the source itself and any collider whose tag does not contain the text
            // GravityElement; each remaining hit gets the same impulse wherever it lies inside the
            // radius.
            if (hit.gameObject != source.gameObject && hit.gameObject != null && hit.tag.Contains("GravityElement"))
                ApplyForce(source.gameObject, hit.gameObject, force);
        }
    }
    #endregion

    #region Position
    public static void SwitchPosition(GameObject obj1, GameObject obj2)
    {
        Vector3 position1 = obj1.transform.localPosition;
        Quaternion rotation1 = obj1.transform.localRotation;

        // obj2 is deactivated while its transform is rewritten and reactivated afterwards, so it
        // ends active even if it started inactive.
        obj2.SetActive(false);

        obj1.transform.localPosition = obj2.transform.localPosition;
        obj1.transform.localRotation = obj2.transform.localRotation;

        obj2.transform.localPosition = position1;
        obj2.transform.localRotation = rotation1;

        obj2.SetActive(true);

        // fix bug when switch and the gravity object still apply bug vector
        Rigidbody2D rBody1 = obj1.GetComponent<Rigidbody2D>();
        if (rBody1 != null)
            rBody1.velocity = Vector3.zero;

        Rigidbody2D rBody2 = obj2.GetComponent<Rigidbody2D>();
        if (rBody2 != null)
            rBody2.velocity = Vector3.zero;
    }
    // This method will find the a cube with a certain distance after casted a line
    public static GameObject GetCubeBetween(GameObject gObj, Vector3 position)
    {
        // Casts from gObj's position toward the given point; GetLineCastGameElements takes
        // Vector2, so z is dropped for the cast itself.
        Vector3 lockedPosition = gObj.transform.position;
        float distance = GravityInGame.GamePlayVariables.CubeConnectionDistance;
        // compare current draw position with the blocker's attached position
        GameObject attachedPurityObj = null;
        GravityBlocker blocker = gObj.GetComponent<GravityBlocker>();
        // For an impurity blocker, the object it is attached to is also ignored, so the cast does
        // not return its own host.
        if (blocker != null && blocker.IsImpurity)
        {
            attachedPurityObj = blocker.GetAttachedObject().gameObject;
        }

        List<GravityElement> gameElements = GetLineCastGameElements(lockedPosition, position);
        for (int index = 0; index < gameElements.Count; ++index)
        {
            if (gameElements[index].gameObject == gObj || gameElements[index].gameObject == attachedPurityObj)
                // ignore hitted gameobject itself
                continue;

            Vector3 elementPos = gameElements[index].gameObject.transform.position;
            // z is matched to the origin so only planar separation is compared with
            // CubeConnectionDistance. The first element within range, in cast order, is returned
            // and farther ones are passed over; null means none qualified.
            elementPos.z = lockedPosition.z;
            float dist = Vector3.Distance(lockedPosition, elementPos);
            if (dist <= distance)
            {
                return gameElements[index].gameObject;
            }
        }
        return null;
    }

    public static List<GravityElement> GetLineCastGameElements(Vector2 start, Vector2 end)
    {
        List<Collider2D> collider2DList = GetLineCastColliders(start, end);
        var gameElements = new List<GravityElement>();
        for (int idx = 0; idx < collider2DList.Count; ++idx)
        {
            // Colliders without a GravityElement component are dropped, so the result can be
            // shorter than the collider list.
            GravityElement gameElement = collider2DList[idx].gameObject.GetComponent<GravityElement>();
            if (gameElement != null)
                gameElements.Add(gameElement);
        }
        return gameElements;
    }

    public static List<Collider2D> GetLineCastColliders(Vector2 start, Vector2 end)
    {
        // Every collider crossing the segment is returned here. They are filtered by exact tag
        // equality, whereas ApplyExplosionForce accepts any tag containing that text.
        RaycastHit2D[] hit2D = Physics2D.LinecastAll(start, end);
        var collider2DList = new List<Collider2D>();
        for (int i = 0; i < hit2D.Length; i++)
        {
            var hit = hit2D[i];
            // Block cast if it's not gravity element, only needs check the collider tag
            if (hit.collider.gameObject.tag != "GravityElement")
                continue;
            collider2DList.Add(hit.collider);
        }

        return collider2DList;
    }
    #endregion
}
