using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One cell of the overlay grid: records the blockers and pieces found under it and its four
/// neighbours, and whether a flood may pass through it.
/// </summary>
public class Grid : MonoBehaviour {

    [SerializeField]
    private GridType gridType;

    [SerializeField]
    private List<GravityElement> blockerList = new List<GravityElement>();
    [SerializeField]
    private List<GravityElement> cubeList = new List<GravityElement>();

    [SerializeField]
    private List<Grid> adjacentGridList = new List<Grid>();

    private Vector2 gridIndex;

    /// <summary>
    /// A destroyable blocker whose centre is closer than this to the cell centre makes the cell
    /// impassable, before any rectangle test.
    /// </summary>
    private float distanceToImpassable = 0.6f;

    /// <summary>
    /// Gets the type of the grid.
    /// </summary>
    /// <value>The type of the grid.</value>
    public GridType GetGridType 
    {
        get {
            return gridType;
        }
        set 
        {
            gridType = value;    
        }
    }

    /// <summary>
    /// Gets the element list.
    /// </summary>
    /// <value>The element list.</value>
    public List<GravityElement> GetElementList
    {
        get {
            return cubeList;
        }
    }

    /// <summary>
    /// Gets the index of the grid.
    /// </summary>
    /// <value>The index of the grid.</value>
    public Vector2 GridIndex
    {
        get {
            return gridIndex;
        }
    }

    void Start() {
    }

    /// <summary>
    /// Setup the grid.
    /// </summary>
    /// <param name="colliderSize">Collider size.</param>
    /// <param name="gridIndex">Grid index.</param>
    public void SetupGrid(Vector2 colliderSize, Vector2 gridIndex) {

        // Reuses an existing box collider if one is present, so calling setup twice does not stack
        // colliders.
        BoxCollider b = collider as BoxCollider;
        if (b == null) {
            b = gameObject.AddComponent<BoxCollider>();
        }
         
        b.size = colliderSize;
        this.gridIndex = gridIndex;

        // The search radius is 40% of the cell width, e.g. a width of 1 gives a radius of 0.4, so
        // only colliders near the centre are counted.
        GetElementsInside(b.size.x/2.5f);
        // Must run after the element scan, because the impassable test reads the blocker list it
        // fills.
        CheckIfGridImpassable();
    }

    /// <summary>
    /// Sets the adjacent grids.
    /// </summary>
    /// <param name="grid">Grid.</param>
    public void SetAdjacentGrids(Grid grid) {
        adjacentGridList.Add(grid);
    }

    /// <summary>
    /// Gets the passable adjacent grids.
    /// </summary>
    /// <returns>The passable adjacent grids.</returns>
    public List<Grid> GetPassableAdjacentGrids()
    {
        // Only the cell's type is checked here; a neighbour being already visited is handled by
        // the caller.
        return adjacentGridList.FindAll((grid)=>{
            return grid.GetGridType == GridType.PASSABLE;
        });
    }

    /// <summary>
    /// Gets the elements inside.
    /// </summary>
    /// <param name="radius">Radius.</param>
    private void GetElementsInside(float radius) {

        Collider2D[] list = Physics2D.OverlapCircleAll(transform.position, radius);
        foreach (Collider2D c in list) {
            GravityElement ele = c.GetComponent<GravityElement>();
            if (ele != null) {
                switch (ele.ElementType) {
                    //Get all blocker
                    case GravityElementType.BLOCKER:
                    case GravityElementType.IMPURITY:
                        GravityBlocker blocker = (GravityBlocker)ele;
                        // Blockers that cannot be destroyed are never recorded, so they never make
                        // a cell impassable.
                        if (blocker.destroyable) {
                            blockerList.Add(blocker);
                        } 
                    break;
                    //Get all cubes
                    case GravityElementType.CUBE:                
                    case GravityElementType.BOMB:
                        cubeList.Add(ele);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Checks if grid impassable; if so, set the gridType to impassable.
    /// </summary>
    private void CheckIfGridImpassable() {

        BoxCollider boxCollider = gameObject.collider as BoxCollider;
        Vector3 boxColliderSize = boxCollider.size;
        // The rectangle is built at the origin first and then recentred, since a Rect is defined
        // by its corner and not its centre.
        Rect gridRect = new Rect(0, 0, boxColliderSize.x * transform.localScale.x, boxColliderSize.y * transform.localScale.y);
        gridRect.center =  transform.position;

        foreach (GravityBlocker blocker in blockerList) {
            float distance = Vector2.Distance(transform.position, blocker.transform.position);
            // The first blocker that is near or overlapping ends the loop; one hit is enough to
            // close the cell.
            if (distance < distanceToImpassable) {
                gridType = GridType.IMPASSABLE;
                break;
            }
            else {
                BoxCollider2D blockerCollider =  blocker.GetComponent<BoxCollider2D>();
                if(blockerCollider != null) {
                    Vector3 blockerColliderScale = blocker.transform.localScale;
                    Vector2 blockerBoxSize = blockerCollider.size;
                    Rect blockerRect = new Rect(0, 0, blockerBoxSize.x * blockerColliderScale.x, blockerBoxSize.y * blockerColliderScale.y);
                    blockerRect.center = blocker.transform.position;
                
                    if(RectsIntersect(gridRect, blockerRect)) {
                        gridType = GridType.IMPASSABLE;
                        break;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Check if two rect intersects.
    /// </summary>
    /// <returns><c>true</c>, if rects intersect, <c>false</c> otherwise.</returns>
    /// <param name="r1">First rectangle</param>
    /// <param name="r2">Second rectangle</param>
    private bool RectsIntersect(Rect r1, Rect r2) {

        // Each axis overlaps when one rectangle's corner coordinate lies inside the other's span;
        // the X and Y results are combined below.
        bool overlapX = PointInRange(r1.x, r2.xMin, r2.xMax) || PointInRange(r2.x, r1.xMin, r1.xMax);
        bool overlapY = PointInRange(r1.y, r2.yMin, r2.yMax) || PointInRange(r2.y, r1.yMin, r1.yMax);

        return overlapX && overlapY;
    }


    /// <summary>
    /// Check if the point is within the min and max specified in the 2 point.
    /// </summary>
    /// <returns><c>true</c>, if in range was pointed, <c>false</c> otherwise.</returns>
    /// <param name="p1">P1.</param>
    /// <param name="min">Minimum.</param>
    /// <param name="max">Max.</param>
    private bool PointInRange(float p1, float min, float max){
        // Both ends are inclusive, so rectangles that only touch at an edge count as overlapping.
        return min <= p1 && p1 <= max;
    }
}
