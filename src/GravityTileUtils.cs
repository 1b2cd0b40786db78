/*
 * Static helpers that query and act on the tiles held by the game's tile handler. Each call reads
 * the board afresh through GamePlayManager.Instance.GetTileHandler().GetTileList(), and nothing is
 * cached between calls. Most queries filter that list by the same flags (Destroyed, AllowTouch,
 * IsAttachedToObstacle), then pick tiles at random, by type, by distance or by axis.
 * GetAllFreeTiles is the shared base for the free-tile picks and for freezing and unfreezing
 * physics. When new elements spawn, CubeDropSort lays them out in a grid and OverrideTileType
 * rerolls their tile data, through HasToChangeType, until tiles found by a Physics2D overlap stop
 * sharing a type. Other members draw debug lines, drive tutorial shading and hint animations,
 * choose sound names and pick shake candidates.
 */
using UnityEngine;

using UnityEngine.UI;


using System.Collections.Generic;



/// <summary>

/// Helper queries and actions on the gravity tiles in play.

/// Ex: UnTouchable tiles are not considered by most of these queries.

/// </summary>

public static class GravityTileUtils

{

    // Used for checking the Cubes Connection.

    const float CHECK_DISTANCE = 2.0f;

    const float CHECK_WIDTH = 0.7f;

    const float CHECK_HEIGHT = 0.7f;



    /// <summary>
    /// Returns a random tile that is touchable and not destroyed, or null when the board list is
    /// empty or no tile passes that filter.
    /// </summary>
    public static GravityTile GetRandomTileFromAll()

    {

        // Count is read straight off the handler's list, so the handler must hand back a list
        // rather than null.
        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();

        if (gameTileList.Count <= 0)

        {

            return null;

        }



        List<GravityTile> untouchedTiles = new List<GravityTile>();

        for(int i = 0;i < gameTileList.Count; i++){

            if(gameTileList[i].AllowTouch && !gameTileList[i].Destroyed){

                untouchedTiles.Add(gameTileList[i]);

            }

        }



        if (untouchedTiles.Count <= 0)

        {

            return null;

        }



        int randomIndex = UnityEngine.Random.Range(0, untouchedTiles.Count-1);

        return untouchedTiles[randomIndex];

    }

    /// <summary>
    /// Like GetRandomTileFromAll, but it also drops tiles attached to an obstacle and keeps only
    /// those whose local y is below 2.5. That y is measured in the parent's space, not in world
    /// space.
    /// </summary>
    public static GravityTile GetRandomTileFromResting()

    {

        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();

        if (gameTileList.Count <= 0)

        {

            return null;

        }



        List<GravityTile> restingTiles = new List<GravityTile>();

        for(int i = 0;i < gameTileList.Count; i++){

            GravityTile tile = gameTileList[i];

            if (tile.AllowTouch && !tile.IsAttachedToObstacle() && !tile.Destroyed) {

				if (tile.gameObject.transform.localPosition.y < 2.5f)

				{

					restingTiles.Add(tile);

				}

			}

        }



        if (restingTiles.Count <= 0)

        {

            return null;

        }



        int randomIndex = UnityEngine.Random.Range(0, restingTiles.Count-1);

        return restingTiles[randomIndex];

    }

    /// <summary>
    /// Draws from the whole tile list with no touch or destroyed filter. Only when the drawn tile
    /// is already among the touched elements does it switch to another type.
    /// </summary>
    public static GravityTile GetRandomUntouchedTile()

    {

        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();

        var touchedTiles = GamePlayManager.Instance.GetTileHandler().GetTouchedElements();



        if (gameTileList.Count <= 0)

        {

            return null;

        }



        int randomIndex = UnityEngine.Random.Range(0, gameTileList.Count-1);

        var unTouchedTile = gameTileList[randomIndex];



        if (touchedTiles.Contains(unTouchedTile))

        {

            // Steps to the next TileType in declaration order and wraps: with four names, a tile
            // of index 3 gives 4, which resets to 0. The wrap uses the count of names, so it lines
            // up with the enum only when its values run from zero without gaps.
            int typeIndex = (int)unTouchedTile.GravityTileType;

            typeIndex++;

            int length = System.Enum.GetNames(typeof(TileType)).Length;

            if (typeIndex >= length)

            {

                typeIndex = 0;

            }

            // The replacement comes from GetRandomTileOfType, so it can be null when no live,
            // touchable tile of that type exists. It is not checked against the touched list
            // again.
            unTouchedTile = GetRandomTileOfType((TileType)typeIndex);

        }



        return unTouchedTile;

    }



    /// <summary>
    /// Random pick among the GetTilesWithType results, or null when that list is empty.
    /// </summary>
    public static GravityTile GetRandomTileOfType(TileType type) {

        var filteredTiles = GetTilesWithType(type);

        if (filteredTiles.Count <= 0)

        {

            return null;

        }

        int randomIndex = UnityEngine.Random.Range(0, filteredTiles.Count-1);

        return filteredTiles[randomIndex];

    }



    /// <summary>
    /// Never returns null. An empty list means no live, touchable tile has the given type.
    /// </summary>
    public static List<GravityTile> GetTilesWithType(TileType type) {

        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();



        List<GravityTile> typeTiles = new List<GravityTile>();

        for (int i = 0; i < gameTileList.Count; i++){

            GravityTile tile = gameTileList[i];

            if (tile.Destroyed) {

                continue;

            }

            if (!tile.AllowTouch) {

                continue;

            }

            if (tile.GravityTileType == type) {

                typeTiles.Add(tile);

            }

        }

        return typeTiles;

    }



    /// <summary>
    /// Adds IsInGameArea to the usual filters. While a scroll area exists, it also keeps only tiles
    /// whose world y is above currentScrollY: with currentScrollY at 4, a tile at y 4 is dropped
    /// and one at y 4.1 is kept.
    /// </summary>
    public static List<GravityTouchElement> GetElementsInArea(TileType type)

    {

		// Both scroll values are read once before the loop, so every tile in one call is compared
		// against the same threshold.
		float yPos = GravityInGame.GamePlayVariables.currentScrollY;

		bool hasArea = GravityInGame.GamePlayVariables.HasScrollArea;



        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();



        List<GravityTouchElement> typeTiles = new List<GravityTouchElement>();

        for (int i = 0; i < gameTileList.Count; i++)

		{

            GravityTile tile = gameTileList[i];

            if (tile.Destroyed) {

                continue;

            }

            if (!tile.AllowTouch) {

                continue;

            }

            if (!tile.IsInGameArea()) {

                continue;

            }

            if (tile.GravityTileType == type)

            {

                GravityTouchElement tElement = tile as GravityTouchElement;



				if (hasArea)

				{

					if (tElement.transform.position.y > yPos)

					{

						typeTiles.Add(tElement);

					}

				}

                else

                {

					typeTiles.Add(tElement);

                }

            }

        }

        return typeTiles;

    }



    /// <summary>
    /// A free tile is live, touchable, not attached to an obstacle and not among the touched
    /// elements. Returns null only when the board list itself is empty; if tiles exist but none is
    /// free, the result is an empty list, so callers check for both.
    /// </summary>
    public static List<GravityTile> GetAllFreeTiles()

    {

        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();

        var touchedElements = GamePlayManager.Instance.GetTileHandler().GetTouchedElements();



        if (gameTileList.Count <= 0)

        {

            return null;

        }



        List<GravityTile> linkedTiles = new List<GravityTile>();

        // The touched tiles are gathered only when the handler returned a list, and the same flag
        // then guards the Contains check below.
        bool isTouchedNull = touchedElements != null;

        if(isTouchedNull){

            for(int i = 0;i < touchedElements.Count; i++){

                // Touched elements are mapped to their GravityTile component so they can be
                // matched by reference against the board list.
                linkedTiles.Add(touchedElements[i].GetComponent<GravityTile>());

            }

        }

        List<GravityTile> freeTiles = new List<GravityTile>();

        for(int i = 0;i < gameTileList.Count; i++){

            GravityTile tile = gameTileList[i];

            if (tile.IsAttachedToObstacle()) {

                continue;

            }

            if (isTouchedNull && linkedTiles.Contains(tile)) {

                continue;

            }



            if (tile.AllowTouch && !tile.Destroyed)

            {

                freeTiles.Add(tile);

            }

        }



        return freeTiles;

    }



    /// <summary>
    /// Picks one free tile after trimming the tiles that lie past the nearest level divider, and
    /// returns null when nothing is left.
    /// </summary>
    public static GravityTile GetRandomFreeTile(){

        List<GravityTile> freeTiles = GetAllFreeTiles();

        // Only keep tiles on the active side of the nearest level divider

        GravityBlocker divider = GravityBlockerUtils.GetNearestLevelDivider();

        if (divider != null && freeTiles != null) {

            // The gravity sign decides which side is dropped. With gravity pointing down (y below
            // 0) and a divider at y 10, a tile at y 8 is removed; with zero or upward gravity,
            // tiles above the divider are removed instead.
            bool isGravityDown = UnityEngine.Physics2D.gravity.y < 0;

            float dividerY = divider.transform.position.y;

            int count = freeTiles.Count;

            // Walking from the end means RemoveAt only shifts entries already visited, so no tile
            // is skipped.
            for (int i = count - 1; i >= 0; i--) {

                bool shouldRemove = false;

                if (isGravityDown) {

                    if (freeTiles[i].transform.position.y < dividerY) {

                        shouldRemove = true;

                    }

                }

                else {

                    if (freeTiles[i].transform.position.y > dividerY) {

                        shouldRemove = true;

                    }

                }

                if (shouldRemove) {

                    freeTiles.RemoveAt(i);

                }

            }

            

        }



        if (freeTiles != null && freeTiles.Count > 0) {

            int index = UnityEngine.Random.Range(0, freeTiles.Count-1);

            return freeTiles[index];

        }else return null;

    }



    /// <summary>
    /// Draws up to amount distinct tiles by removing each pick from the working list; that list is
    /// built fresh by GetAllFreeTiles, so the removals leave the board alone. Returns null when
    /// GetAllFreeTiles is null; otherwise the result may hold fewer than amount tiles.
    /// </summary>
    public static List<GravityTile> GetRandomFreeTiles(int amount){

        List<GravityTile> freeTiles = GetAllFreeTiles();

        if (freeTiles != null) {

            List<GravityTile> returnedTiles = new List<GravityTile>();

            for (int i = 0; i < amount; i++) {



                int randomIndex = UnityEngine.Random.Range(0, freeTiles.Count-1);

                // If the drawn index does not fall inside the remaining list, the loop ends and
                // whatever was gathered is returned.
                if (randomIndex < freeTiles.Count) {

                    returnedTiles.Add(freeTiles[randomIndex]);

                    freeTiles.RemoveAt(randomIndex);

                }else{

                    break;

                }



            }



            return returnedTiles;

        }else return null;

    }



    /// <summary>
    /// Scans the free tiles for the smallest full 3D distance to position. On a tie the earlier
    /// tile in list order wins, and the result is null when there are no free tiles.
    /// </summary>
    public static GravityTile GetTileClosestTo(Vector3 position){

        List<GravityTile> freeTiles = GetAllFreeTiles();

        if(freeTiles != null)

        {

            float closestDistance = 999999;

            int closestIndex = -1;

            for(int i = 0; i < freeTiles.Count; i++)

            {

                float dist = Vector3.Distance(freeTiles[i].gameObject.transform.position, position);

                if (dist < closestDistance) {

                    closestDistance = dist;

                    closestIndex = i;

                }

            }



            if (closestIndex >= 0) {

                return freeTiles[closestIndex];

            }

        }

        return null;

    }



    /// <summary>
    /// The search radius is twice the ConnectRadius of the first free tile, and every tile is
    /// measured against that one value: a ConnectRadius of 0.5 gives a radius of 1.
    /// </summary>
    public static List<GravityTile> GetTilesCloseTo(Vector3 position){

        List<GravityTile> freeTiles = GetAllFreeTiles();

        float radius = 1;

        List<GravityTile> closeTiles = new List<GravityTile>();



        if (freeTiles != null && freeTiles.Count > 0) {

            radius = 2.0f * freeTiles[0].ConnectRadius;



            for (int i = 0; i < freeTiles.Count; i++) {

                Vector3 tilePos = freeTiles[i].transform.position;

                // Copying the query's z onto the tile position makes the distance a pure XY-plane
                // measure.
                tilePos.z = position.z;

                float dis = Vector3.Distance(tilePos, position);



                if (dis <= radius) {

                    closeTiles.Add(freeTiles[i]);

                }

            }

        }

        // Returns an empty list, never null.
        return closeTiles;

    }



    /// <summary>
    /// Passes horizontal as true, which compares x coordinates only; GetVerticalTiles passes false
    /// and compares y only.
    /// </summary>
    public static List<GravityTile> GetHorizontalTiles(Vector3 basePosition, float allowableDistance)

    {

        return GetAlignedTiles(basePosition, allowableDistance, true);

    }



    public static List<GravityTile> GetVerticalTiles(Vector3 basePosition, float allowableDistance)

    {

        return GetAlignedTiles(basePosition, allowableDistance, false);

    }



    /// <summary>
    /// On top of the usual filters, a tile must pass HasNoDelayDestroy. Only one axis is compared:
    /// with horizontal true, a base x of 2 and allowableDistance of 0.5, a tile at x 2.4 is kept at
    /// any y.
    /// </summary>
    public static List<GravityTile> GetAlignedTiles(Vector3 position, float allowableDistance, bool horizontal)

    {

        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();

        List<GravityTile> alignedTiles = new List<GravityTile>();

        for (int i = 0; i < gameTileList.Count; i++) {

            GravityTile tile = gameTileList[i];

            if (!tile.Destroyed && !tile.IsAttachedToObstacle() && tile.HasNoDelayDestroy() && tile.AllowTouch  &&

                IsTileWithinRange(position, tile.transform.position, allowableDistance, horizontal))

            {

                alignedTiles.Add(tile);

            }

        }

        return alignedTiles;

    }



    /// <summary>
    /// Finds colliders that overlap a circle of the given radius around the object's XY position
    /// and takes the GravityTile on each hit object. Tiles that are untouchable, attached,
    /// destroyed or have a kinematic body are skipped. The base object's own tile can appear in the
    /// result, which is why HasToChangeType and GetCrossedTiles exclude it themselves.
    /// </summary>
    public static List<GravityTile> GetTilesNearOjbect(GameObject baseObject, float radius) {

        Vector3 basePos = baseObject.transform.position;

        Collider2D[] cols = Physics2D.OverlapCircleAll(new Vector2(basePos.x, basePos.y), radius);



        List<GravityTile> retTiles = new List<GravityTile>();

        for (int i = 0; i < cols.Length; i++) {

            GravityTile tile = cols[i].gameObject.GetComponent<GravityTile>();

            if (tile != null)

            {

                if (tile.AllowTouch && !tile.IsAttachedToObstacle() && !tile.Body.isKinematic && !tile.Destroyed) {

                    retTiles.Add(tile);

                }

            }

        }



        return retTiles;

    }



	/// <summary>
	/// Compares one axis only and is inclusive at the edge: horizontal tests whether the absolute x
	/// difference is at most offset, otherwise the y difference is tested.
	/// </summary>
	public static bool IsTileWithinRange(Vector3 basePos, Vector3 tilePos, float offset, bool horizontal) {

		var diff = basePos - tilePos;

        if (horizontal)

        {

            return Mathf.Abs(diff.x) <= offset;

        }



		return Mathf.Abs(diff.y) <= offset;

	}



    /// <summary>
    /// Walks the touched chain in order and returns the index of the first element too far from the
    /// one before it. Returns -1 when the chain has fewer than two elements or every pair passes.
    /// For two elements with ConnectRadius 0.5 each, the distance handed to
    /// GravityUtils.DistanceCheck2D is 1.0.
    /// </summary>
    public static int CheckTilesConnected(List<GravityTouchElement> touchedElements)

    {

        if (touchedElements.Count <= 1)

        {

            return -1;

        }



        for (int i = 1; i < touchedElements.Count; i++)

        {

            GravityTouchElement current = touchedElements[i];

            GravityTouchElement previous = touchedElements[i - 1];

            var connectionDistance = current.ConnectRadius + previous.ConnectRadius;



            if (!GravityUtils.DistanceCheck2D(current.gameObject, previous.gameObject, connectionDistance))

            {

                // A return of i means the chain breaks between elements i-1 and i, so everything
                // from i onward lies past the break.
                return i;

            }

        }



        return -1;

    }



    public static List<GravityElement> GetUnConfinedElements(List<GravityElement> elementsAtStart)

    {

        return GridHandler.Instance.GetShuffleElements();
    }



    /// <summary>
    /// For each non-null element that is not a blocker, draws debug lines reaching 2 units up,
    /// down, right and left. Each arm is a centre line flanked by two lines offset by 0.35, making
    /// a 0.7-wide band. These figures equal CHECK_WIDTH and CHECK_DISTANCE, but the constants are
    /// not read here.
    /// </summary>
    public static void DrawConfinedLines(List<GravityElement> elementsAtStart)

    {

        for (int i = 0; i < elementsAtStart.Count; i++)

        {

            GravityElement element = elementsAtStart[i];



            if (element == null)

            {

                continue;

            }



            Vector2 elementPosition2D = element.transform.position;

            if (element.ElementType != GravityElementType.BLOCKER)

            {

                Vector3 position = element.gameObject.transform.position;

                Vector3 leftTop = new Vector2(position.x - 0.35f, position.y);

                Vector3 rightTop = new Vector2(position.x + 0.35f, position.y);



                Debug.DrawLine(position, new Vector2(elementPosition2D.x, elementPosition2D.y + 2 * 1));

                Debug.DrawLine(leftTop, new Vector2(elementPosition2D.x - 0.35f, elementPosition2D.y + 2 * 1));

                Debug.DrawLine(rightTop, new Vector2(elementPosition2D.x + 0.35f, elementPosition2D.y + 2 * 1));



                Debug.DrawLine(position, new Vector2(elementPosition2D.x, elementPosition2D.y - 2 * 1));

                Debug.DrawLine(leftTop, new Vector2(elementPosition2D.x - 0.35f, elementPosition2D.y - 2 * 1));

                Debug.DrawLine(rightTop, new Vector2(elementPosition2D.x + 0.35f, elementPosition2D.y - 2 * 1));



                // For the right and left arms, the two flank start points are reused and moved to
                // a vertical offset from the centre.
                leftTop = new Vector2(position.x, position.y - 0.35f);

                rightTop = new Vector2(position.x, position.y + 0.35f);



                Debug.DrawLine(position, new Vector2(elementPosition2D.x + 2 * 1, elementPosition2D.y));

                Debug.DrawLine(leftTop, new Vector2(elementPosition2D.x + 2 * 1, elementPosition2D.y - 0.35f));

                Debug.DrawLine(rightTop, new Vector2(elementPosition2D.x + 2 * 1, elementPosition2D.y + 0.35f));



                Debug.DrawLine(position, new Vector2(elementPosition2D.x - 2 * 1, elementPosition2D.y));

                Debug.DrawLine(leftTop, new Vector2(elementPosition2D.x - 2 * 1, elementPosition2D.y - 0.35f));

                Debug.DrawLine(rightTop, new Vector2(elementPosition2D.x - 2 * 1, elementPosition2D.y + 0.35f));

            }

        }

    }



    /// <summary>
    /// Darkens every tile on the board except tutorial tiles tagged HINT_COLLIDER, which stay lit.
    /// ResetDarkenedTutorialCubes below restores the shade on all tiles with no tag check.
    /// </summary>
    public static void DarkenCubesForTutorial()

    {

        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();



        for (int i = 0; i < gameTileList.Count; i++)

        {

            GravityTile tile = gameTileList[i];

            if (tile.isTutorialObject && tile.tutorialTag == (int)CubeTutorialTag.HINT_COLLIDER)

            {

                continue;

            }



            tile.DarkenTile();

        }

    }



    public static void ResetDarkenedTutorialCubes()

    {

        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();



        for (int i = 0; i < gameTileList.Count; i++)

        {

            GravityTile tile = gameTileList[i];

            tile.ResetTileShade();

        }

    }



    /// <summary>
    /// Acts only on tiles flagged isTutorialObject. The tile's own hint animation is stopped, and a
    /// child GravityTileAnimation, when present, is reset before it is stopped.
    /// </summary>
    public static void ResetHintedTutorialCubes()

    {

        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();



        for (int i = 0; i < gameTileList.Count; i++) {

            GravityTile tile = gameTileList[i];

            GravityTileAnimation anim = tile.GetComponentInChildren<GravityTileAnimation>();



            if (tile.isTutorialObject)

            {

                tile.StopTouchHintAnimation();



                if (anim != null) {

                    anim.ResetTouchHintAnimation();

                    anim.StopTouchHintAnimation();

                }

            }



        }

    }



    /// <summary>
    /// Collects the tiles with the given tutorialTag and a tutorialHandIndex above zero. Returns
    /// their GameObjects ordered by that index, or an empty list when none match.
    /// </summary>
    public static List<GameObject> GetTutorialTiles(int tutorialTag)

    {

        var tutorialTiles = new List<GravityTile>();

        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();



        for (int i = 0; i < gameTileList.Count; i++)

        {

            GravityTile tile = gameTileList[i];

            if (tile.tutorialTag == tutorialTag && tile.tutorialHandIndex > 0)

            {

                tutorialTiles.Add(tile);

            }

        }



        List<GameObject> retList = new List<GameObject>();

        if (tutorialTiles.Count > 0) {



            // The double loop compares every ordered pair and swaps when the earlier slot holds
            // the smaller index, which leaves the list in ascending order. With indices 3, 1, 2,
            // pass i=1 swaps with slot 0 to give 1, 3, 2, and pass i=2 swaps with slot 1 to give
            // 1, 2, 3.
            for (int i = 0; i < tutorialTiles.Count; i++)

            {

                for (int j = 0; j < tutorialTiles.Count; j++)

                {

                    if (i != j)

                    {

                        if (tutorialTiles[i].tutorialHandIndex < tutorialTiles[j].tutorialHandIndex)

                        {

                            var tempTile = tutorialTiles[j];

                            tutorialTiles[j] = tutorialTiles[i];

                            tutorialTiles[i] = tempTile;

                        }

                    }

                }

            }





            for (int i = 0; i < tutorialTiles.Count; i++)

            {

                retList.Add(tutorialTiles[i].gameObject);

            }

        }



        return retList;

    }



    /// <summary>
    /// Restarts falling on every third tile by list position, starting at index 0: with seven
    /// tiles, indices 0, 3 and 6 are chosen. A chosen tile that is attached to an obstacle is
    /// skipped, and no other tile takes its place.
    /// </summary>
    public static void TriggerFlyingAnimationsToNextArea()

    {

        var gameTileList = GamePlayManager.Instance.GetTileHandler().GetTileList();



        if(gameTileList.Count <= 0)

        {

            return;

        }



        Debug.Log("TriggerFlyingAnimationsToNextArea");



        for(int i=0;i<gameTileList.Count;i++)

        {

            if(i%3 == 0)

            {

                GravityTile tile = gameTileList[i];

                if(!tile.IsAttachedToObstacle())

                {

					// The original position is stored and the gravity scale randomized first.
					// hasLanded is then cleared before the falling play starts.
					tile.SetOriginalPosition();

                    tile.AssignRandomGravityScale();

                    tile.hasLanded = false;

                    tile.PlayFalling();

                }

            }

        }

    }



    public static List<GravityElement> DetermineCandidatesForShuffle(List<GravityElement> elementsAtStart, int areaId = 0)

    {

        var allElements = GravityElementHandler.Instance.Elements;



        var unConfinedElements = GetUnConfinedElements(allElements);



        return unConfinedElements;

    }



    /// <summary>
    /// Maps a tile number to a sound name. 0 gives the excited clip and 1 to 8 give the matching
    /// numbered connect clip; any other value, negatives included, picks one of four clips at
    /// random.
    /// </summary>
    public static string GetTileSound(int tileNumber)

    {

        string arabicSound = "cube_connect_1";

        switch (tileNumber)

        {

            case 0: // Excited Version

                arabicSound = "CubeExcited";

                break;

            case 1:

                arabicSound = "cube_connect_1";

                break;

            case 2:

                arabicSound = "cube_connect_2";

                break;

            case 3:

                arabicSound = "cube_connect_3";

                break;

            case 4:

                arabicSound = "cube_connect_4";

                break;

            case 5:

                arabicSound = "cube_connect_5";

                break;

            case 6:

                arabicSound = "cube_connect_6";

                break;

            case 7:

                arabicSound = "cube_connect_7";

                break;

            case 8:

                arabicSound = "cube_connect_8";

                break;

            default:

                // The integer overload of Random.Range excludes its maximum, so this yields 0 to 3
                // and each of the four cases can occur.
                int random = UnityEngine.Random.Range(0, 4);

                switch (random)

                {

                    case 0:

                        arabicSound = "CubeHPY01";

                        break;

                    case 1:

                        arabicSound = "CubeHPY02";

                        break;

                    case 2:

                        arabicSound = "CubeHPY03";

                        break;

                    case 3:

                        arabicSound = "CubeHPY04";

                        break;

                }

                break;

        }

        return arabicSound;

    }



    /// <summary>
    /// Lays out the new non-blocker elements on a grid starting at the spawn point's MinPosition
    /// and optionally rerolls their tile data. It then runs OverrideTileType on all of them,
    /// whatever overrideTileType says, and finally lifts each one by a random factor. Returns at
    /// once when either argument is null.
    /// </summary>
    public static void CubeDropSort(SpawnPoint spawnPoint, List<GravityElement> newTiles, bool overrideTileType = true)

    {

        if (spawnPoint == null || newTiles == null)

        {

            return;

        }



        var newTilesList = new List<GravityElement>();

        for (int i = 0; i < newTiles.Count; i++)

        {

            // Elements carrying a GravityBlocker stay where they are and take no part in the
            // layout or the type checks.
            var blocker = newTiles[i].GetComponent<GravityBlocker>();

            if (blocker != null)

            {

                continue;

            }

            newTilesList.Add(newTiles[i]);

        }



        Debug.Log("CubeDropSort");

        Vector3 minPos = spawnPoint.MinPosition;

        Vector3 maxPos = spawnPoint.MaxPosition;



        Vector3 currentPos = Vector3.zero;

        currentPos = minPos;

        float offset = 0.9f;



        if (newTilesList.Count > 0)

        {

            for (int j = 0; j < newTilesList.Count; j++)

            {

                // Making the body kinematic keeps physics from moving the element while it is
                // placed and while later neighbour queries read its position.
                newTilesList[j].Body.isKinematic = true;



                Vector3 pos = newTilesList[j].transform.position;

                pos = currentPos;



                newTilesList[j].transform.position = pos;

                // Columns step by 0.9 until x reaches MaxPosition.x, then x resets and a new row
                // starts 0.9 higher. The check runs before the step, so with min x 0 and max x 1.5
                // a row gets x 0, 0.9 and 1.8, the last column sitting under one step past the
                // maximum.
                if (currentPos.x < maxPos.x)

                {

                    currentPos.x = currentPos.x + offset;

                }

                else

                {

                    currentPos.x = minPos.x;

                    currentPos.y = currentPos.y + offset;

                }



                if (overrideTileType)

                {

                    var tile = newTilesList[j].GetComponent<GravityTile>();



                    if (tile != null)

                    {

                        tile.Data = TileDataHandler.Instance.GetRandomData();

                        tile.InitializeGravityElement();



                        var tileHandler = GamePlayManager.Instance.GetTileHandler();

                        // We are doing this since tile is set a new GravityTileType(from InitializeGravityElement())

                        tileHandler.AddTile(tile);

                    }

                }

            }



            // Comment function call below to see unmodified position of cubes

            OverrideTileType(newTilesList, 1.0f);



            for (int i = 0; i < newTilesList.Count; i++)

            {

                Vector3 pos = newTilesList[i].transform.position;

                // Runs after OverrideTileType, so the neighbour checks saw the compact grid.
                // Scaling y by a factor from 1.2 to 2.0 spreads the heights with distance from the
                // world origin: a tile at y 5 ends between y 6 and 10, and one at y 0 stays put.
                pos.y *= 1.0f + UnityEngine.Random.Range(0.2f, 1.0f);



                newTilesList[i].transform.position = pos;

            }

        }

    }



    /// <summary>
    /// For each element, finds nearby tiles once with GetTilesNearOjbect, then rerolls the
    /// element's tile data for as long as HasToChangeType reports a shared type. The neighbour list
    /// is not gathered again inside the loop; only the types are reread on each check.
    /// </summary>
    public static void OverrideTileType(List<GravityElement> tiles, float radius = 1.0f)

    {

        for (int i = 0; i < tiles.Count; i++)

        {

            var nearCubesXY = GetTilesNearOjbect(tiles[i].gameObject, radius);



            // The element must carry a GravityTile; its GravityTouchElement supplies the type
            // compared in the max-type pass below.
            var nearTile = tiles[i].GetComponent<GravityTile>();

            var touchElement = nearTile.GetComponent<GravityTouchElement>();



            bool isMaxType = false;

            while (HasToChangeType(tiles[i], nearCubesXY, out isMaxType))

            {

                nearTile.Data = TileDataHandler.Instance.GetRandomData();

                nearTile.InitializeGravityElement();



                var tileHandler = GamePlayManager.Instance.GetTileHandler();

                // We are doing this since tile is set a new GravityTileType(from InitializeGravityElement())

                tileHandler.AddTile(nearTile);

            }



            // When the neighbours already show GetMaxData distinct types, the general check gives
            // up and only the orthogonal neighbours from GetCrossedTiles are compared. Each one
            // that shares the element's type triggers one more random reroll, and the new type is
            // not checked again.
            if (isMaxType)

            {

                var nearCrossed = GetCrossedTiles(tiles[i]);



                for (int j = 0; j < nearCrossed.Count; j++)

                {

                    var nearTouch = nearCrossed[j].GetComponent<GravityTouchElement>();

                    if (nearTouch.GravityTileType.Equals(touchElement.GravityTileType))

                    {

                        nearTile.Data = TileDataHandler.Instance.GetRandomData();

                        nearTile.InitializeGravityElement();



                        var tileHandler = GamePlayManager.Instance.GetTileHandler();

                        // We are doing this since tile is set a new GravityTileType(from InitializeGravityElement())

                        tileHandler.AddTile(nearTile);

                    }

                }

            }

        }

    }



    /// <summary>
    /// Gathers the distinct types among neighbours other than the element itself. If there are at
    /// least GetMaxData of them, it sets reachedMaxType and returns false; otherwise it returns
    /// true when any neighbour shares the element's type. With a max of 5 and neighbour types A and
    /// B, an element of type A gives true and one of type C gives false; an empty list gives false,
    /// false.
    /// </summary>
    public static bool HasToChangeType(GravityElement element, List<GravityTile> tiles, out bool reachedMaxType)

    {

        var touchElement = element.GetComponent<GravityTouchElement>();

        var currentTile = element.GetComponent<GravityTile>();



        List<TileType> existingTypes = new List<TileType>();

        var maxTileType = TileDataHandler.Instance.GetMaxData();



        if (tiles.Count > 0) {

            for (int i = 0; i < tiles.Count; i++)

            {

                if (currentTile.Equals(tiles[i]))

                {

                    continue;

                }

                var tElem = tiles[i].GetComponent<GravityTouchElement>();

                if (tElem != null)

                {

                    if (!existingTypes.Contains(tElem.GravityTileType))

                    {

                        existingTypes.Add(tElem.GravityTileType);

                    }

                }

            }



            // This test runs before the match test, so a crowded neighbourhood returns false even
            // when a neighbour shares the element's type.
            if (existingTypes.Count >= maxTileType)

            {

                reachedMaxType = true;

                return false;

            }



            for (int i = 0; i < tiles.Count; i++)

            {

                if (currentTile.Equals(tiles[i]))

                {

                    continue;

                }

                var tElem = tiles[i].GetComponent<GravityTouchElement>();

                if (tElem != null)

                {

                    if (tElem.GravityTileType.Equals(touchElement.GravityTileType))

                    {

                        reachedMaxType = false;

                        return true;

                    }

                }

            }

        }



        reachedMaxType = false;

        return false;

    }



    /// <summary>
    /// Counts the other tiles of the dropped tile's type with world x above 0 and compares them
    /// with all others of that type. It then moves the dropped tile's x to a random point in one
    /// half of the spawn span. Returns without moving when GetAllGravityElementsOfType gives null
    /// or an empty list.
    /// </summary>
    public static void DropCubePercentage(GameObject tile, SpawnPoint spawnPoint)

    {

        var tElement = tile.GetComponent<GravityTouchElement>();

        var allTiles = GamePlayManager.Instance.GetAllGravityElementsOfType(tElement.GravityTileType);

        if (allTiles == null || allTiles.Count <= 0)

        {

            return;

        }



        int leftCount = 0;

        int total = 0;



        for (int i = 0; i < allTiles.Count; i++)

        {

            if (allTiles[i].gameObject.Equals(tile))

            {

                continue;

            }



            Vector3 pos = allTiles[i].transform.position;

            if (pos.x > 0)

            {

                leftCount++;

            }

            total++;

        }



        float leftPercent = ((float) leftCount / (float) total) * 100.0f;



        Vector3 pos1 = tile.transform.position;

        float middle = (spawnPoint.MinPosition.x + spawnPoint.MaxPosition.x) / 2.0f;

        // With 3 of 4 others at x above 0 the share is 75, so x is drawn between MinPosition.x and
        // the middle. At exactly 50 or below, x is drawn between the middle and MaxPosition.x; y
        // and z keep their values.
        if (leftPercent > 50)

        {

            pos1.x = UnityEngine.Random.Range(spawnPoint.MinPosition.x, middle);

        }

        else

        {

            pos1.x = UnityEngine.Random.Range(middle, spawnPoint.MaxPosition.x);

        }



        tile.transform.position = pos1;

    }



    /// <summary>
    /// Steps the tile along x, away from the nearer spawn edge, while CheckSurroundingTypes counts
    /// more than one same-type tile. Afterwards the position is set to tilePos, which holds that
    /// nearer edge's x and the starting y and z.
    /// </summary>
    public static void CubeAdjustPosition(GameObject tile, SpawnPoint spawnPoint)

    {

        int surrounds = CheckSurroundingTypes(tile, 3.0f);



        var min = spawnPoint.MinPosition;

        var max = spawnPoint.MaxPosition;



        float rDist = max.x - tile.transform.position.x;

        float lDist = min.x - tile.transform.position.x;

        rDist = Mathf.Abs(rDist);

        lDist = Mathf.Abs(lDist);



        Vector3 tilePos = tile.transform.position;

        // Each step moves at most speed times Time.deltaTime; with a delta of 0.02 that is 0.1
        // units per step.
        float speed = 5f;



        float checkRadius = 3.0f;

        int desiredCount = 1;



        if (lDist < rDist)

        {

            tilePos.x = min.x;

            // This loop runs within a single frame. It ends when the raycast neighbourhood
            // holds at most one same-type tile, or the tile reaches the far edge of the spawn span.
            while (surrounds > desiredCount && tile.transform.position.x < max.x)

            {

                tile.transform.position = Vector3.MoveTowards(tile.transform.position, tile.transform.position + Vector3.right, speed * Time.deltaTime);

                surrounds = CheckSurroundingTypes(tile, checkRadius);

            }

        }

        else

        {

            tilePos.x = max.x;

            while (surrounds > desiredCount && tile.transform.position.x > min.x)

            {

                tile.transform.position = Vector3.MoveTowards(tile.transform.position, tile.transform.position - Vector3.right, speed * Time.deltaTime);

                surrounds = CheckSurroundingTypes(tile, checkRadius);

            }

        }



        tile.transform.position = tilePos;

    }



    /// <summary>
    /// Casts a ray downward from below the tile and counts the tiles near the first object it hits
    /// that share this tile's type. The count is zero when the ray hits nothing or hits the tile
    /// itself.
    /// </summary>
    public static int CheckSurroundingTypes(GameObject tile, float radius = 2)

    {

        var nearCubes = GetTilesOnHit(tile, -Vector3.up, radius);

        var element = tile.GetComponent<GravityTouchElement>();



        int found = 0;

        if(nearCubes != null)

        {

            for (int i = 0; i < nearCubes.Count; i++)

            {

                var tElement = nearCubes[i].GetComponent<GravityTouchElement>();

                if (element.GravityTileType.Equals(tElement.GravityTileType))

                {

                    found++;

                }

            }

        }



        return found;

    }



    /// <summary>
    /// The ray starts one unit along direction from the tile's centre and has no length limit. When
    /// the first hit is not the tile, that object becomes the centre for GetTilesNearOjbect with
    /// the given radius; otherwise an empty list is returned.
    /// </summary>
    public static List<GravityTile> GetTilesOnHit(GameObject tile, Vector3 direction, float radius = 2)

    {

        RaycastHit2D hit = Physics2D.Raycast(tile.transform.position + direction, direction);

        var allCubes = new List<GravityTile>();

        if (hit.transform != null && !hit.transform.Equals(tile.transform))

        {

            allCubes = GetTilesNearOjbect(hit.transform.gameObject, radius);

        }



        return allCubes;

    }



    /// <summary>
    /// Keeps the neighbours within radius that lie straight left, right, below or above the
    /// element. The offset is normalized and its x and y rounded: (0.9, 0.1) becomes about (0.99,
    /// 0.11) and rounds to (1, 0), so it counts, while a diagonal (0.7, 0.7) rounds to (1, 1) and
    /// is dropped.
    /// </summary>
    public static List<GravityTile> GetCrossedTiles(GravityElement tElement, float radius = 1.0f)

    {

        var nearCubes = GetTilesNearOjbect(tElement.gameObject, radius);



        var returnList = new List<GravityTile>(4);

        for (int i = 0; i < nearCubes.Count; i++)

        {

            var element = nearCubes[i].GetComponent<GravityElement>();

            if (element != null && element.Equals(tElement))

            {

                continue;

            }



            Vector3 dir = (nearCubes[i].transform.position - tElement.transform.position).normalized;

            dir.x = Mathf.Round(dir.x);

            dir.y = Mathf.Round(dir.y);



            // z is not rounded, so a neighbour counts only when it shares the element's z closely
            // enough for Vector3 equality.
            bool isInLine = (dir == -Vector3.right) || (dir == Vector3.right) || (dir == -Vector3.up) || (dir == Vector3.up);

            if (isInLine)

            {

                returnList.Add(nearCubes[i]);

            }

        }



        return returnList;

    }



    /// <summary>
    /// Returns the shake components of live tiles that are either free of obstacles or attached to
    /// a blocker whose body is not kinematic. Tiles without a GravityShakeElement are left out.
    /// </summary>
    public static List<GravityShakeElement> GetShakeElements()

    {

        var allTiles = GamePlayManager.Instance.GetTileHandler().GetTileList();



        var mainTiles = new List<GravityTile>();

        for(int i = 0; i < allTiles.Count; i++) {

            var tile = allTiles[i];

            if (!tile.Destroyed) {

                // If it is not attached to an object , add to collection

                if (!tile.IsAttachedToObstacle())

                {

                    mainTiles.Add(tile);

                }

                else {

                    // Only add it if it is movable object

                    var blocker = tile.GetAttachedObject().GetComponent<GravityBlocker>();

                    if (!blocker.Body.isKinematic)

                    {

                        mainTiles.Add(tile);

                    }

                } 

            }

        }



        var shakeElements = new List<GravityShakeElement>();

        for(int i = 0; i < mainTiles.Count; i++){

            GravityShakeElement tile = mainTiles[i].GetComponent<GravityShakeElement>();

            if(tile != null){

                shakeElements.Add(tile);

            }

        }



        return shakeElements;

    }



    /// <summary>
    /// Pauses physics on each free tile through a copy of GetAllFreeTiles, and does nothing when
    /// there are none. Tiles outside that set, such as touched or attached ones, keep running.
    /// </summary>
    public static void FreezeAllTiles(){

        List<GravityTile> freeTiles = GetAllFreeTiles();

        if (freeTiles == null) {

            return;

        }



        List<GravityTile> tempTiles = new List<GravityTile>();

        tempTiles.AddRange(freeTiles);



        if(tempTiles.Count<=0){

            return;

        }



        for (int i = 0; i < tempTiles.Count; i++) {

            var elem = tempTiles[i].GetComponent<GravityElement>();

            if(elem != null)

            {

                elem.PausePhysics();

            }

        }

    }



    /// <summary>
    /// Resumes physics on the free tiles and stores their original position. Tiles not yet landed
    /// also restart their falling play, and elements flagged Kinematic get a non-kinematic body so
    /// that gravity acts on them again.
    /// </summary>
    public static void UnFreezeAllTiles(){

        List<GravityTile> freeTiles = GetAllFreeTiles();



        if (freeTiles == null) {

            return;

        }



        List<GravityTile> tempTiles = new List<GravityTile>();

        tempTiles.AddRange(freeTiles);





        if(tempTiles.Count<=0){

            return;

        }



        for (int i = 0; i < tempTiles.Count; i++) {

            GravityTile tile = tempTiles[i];



            var elem = tempTiles[i].GetComponent<GravityElement>();

            if(elem != null)

            {

                elem.ResumePhysics();

                tile.SetOriginalPosition();

                if (!tile.hasLanded)

                {

					tile.SetOriginalPosition();

                    tile.hasLanded = false;

                    tile.PlayFalling();

                }



                if (elem.Kinematic)

                {

                    elem.Body.isKinematic = false;

                }

            }

        }

    }



	/// <summary>
	/// When a scroll area exists, tiles on the far side of the last divider are removed, based on
	/// the 2D gravity like the rest of the board. The list is changed in place.
	/// </summary>
	public static void FilterAreaTiles(ref List<GravityTile> freeTiles)

	{

		// With no scroll area the list is left as it is; when a scroll area exists, freeTiles must
		// not be null.
		if(GravityInGame.GamePlayVariables.HasScrollArea)

		{

			Vector3 dividerPosition = GravityInGame.GamePlayVariables.lastDividerPosition;

			// With gravity pointing down and a lastDividerPosition y of 10, a tile at y 8 is
			// removed; with zero or upward gravity, a tile at y 12 is removed instead. Both loops
			// walk backwards so RemoveAt skips no entry.
			if(Physics2D.gravity.y < 0)

			{

				float dividerY = dividerPosition.y;

				int count = freeTiles.Count;

				for (int i = count - 1; i >= 0; i--)

				{

					if(freeTiles[i].transform.position.y < dividerY)

					{

						freeTiles.RemoveAt(i);

					}

				}

			}	

			else

			{

				float dividerY = dividerPosition.y;

				int count = freeTiles.Count;

				for (int i = count - 1; i >= 0; i--)

				{

					if(freeTiles[i].transform.position.y > dividerY)

					{

						freeTiles.RemoveAt(i);

					}

				}	

			}	

		}

	}

}
