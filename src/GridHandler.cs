/*
 * Builds a column-by-row lattice of Grid cells centred on the world origin and flood-fills it to
 * find which cube and bomb elements are reachable. GenerateGrid creates the cells, which classify
 * themselves against nearby blockers, and links each cell to its orthogonal neighbours.
 * SimulateFilling walks the passable neighbours breadth first from cell [0,7]. GetShuffleElements
 * chains the clear, build and fill steps and returns the elements inside the filled cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridHandler : MonoBehaviour
{
    private static GridHandler instance = null;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static GridHandler Instance{
        get{
            // A new GameObject is created only when no handler has registered through Awake.
            if(instance == null)
            {
                var gameObject = new GameObject("GridHandler");
                instance = gameObject.AddComponent<GridHandler>();
            }
            return instance;
        }
    }

    Grid[,] gridList;

    [SerializeField]
    private Vector2 gridSpacing;

    //Used to set how many column of grids to be created
    [SerializeField]
    private int column = 10;

    //Used to set how many row of grids to be created
    [SerializeField]
    private int row = 10;

    /// <summary>
    /// Set in Start, so a grid generated before Start has zero-sized cells all placed at one point.
    /// </summary>
    private float gridWidth;
    private float gridHeight;

    /// <summary>
    /// Implements open and close list to check for impassable blocks.
    /// </summary>
    private List<Grid> openList = new List<Grid>();
    private List<Grid> filledList= new List<Grid>();

    public int Column {
        get {
            return column;
        }
    }

    public int Row {
        get {
            return row;
        }
    }

    void Awake()
    {
        // The last handler to wake replaces any earlier or lazily created instance.
        instance = this;
    }

    void Start()
    {
        // gridSpacing is a half extent. With gridSpacing (5, 5) and 10 columns and 10 rows, each
        // cell is 10 / 10 = 1 unit wide and high.
        gridWidth = gridSpacing.x*2 /column;
        gridHeight = gridSpacing.y*2 /row ;
    }

    void Update()
    {
        // Debug keys: Space builds a grid without clearing, and F10 rebuilds and fills from
        // scratch.
        if(Input.GetKeyDown(KeyCode.Space))
        {
            GenerateGrid();
        }

        if(Input.GetKeyDown(KeyCode.F10))
        {
            ClearAll();
            GenerateGrid();
            SimulateFilling();
        }
    }

    /// <summary>
    /// Clears all data.
    /// </summary>
    private void ClearAll() {
        openList.Clear();
        filledList.Clear();
        gridList = new Grid[column, row];

        DeleteChildren();
    }

    /// <summary>
    /// Deletes the children of the gridHandler.
    /// </summary>
    private void DeleteChildren()
    {
         Transform[] childTransforms = GetComponentsInChildren<Transform>();
         foreach (Transform t in childTransforms)
         {
            // GetComponentsInChildren includes this object's own transform, which is skipped so
            // the handler survives.
            if(t != this.gameObject.transform)
            {
                Destroy(t.gameObject);
            } 
         }
    }

    /// <summary>
    /// Generates the grid.
    /// </summary>
    public void GenerateGrid()
    {
        gridList = new Grid[column, row];
        for (int i = 0; i < column; i++) {
            for (int j = 0; j < row; j++) {
                GameObject g = new GameObject();
                g.name = "Grid[" + i + "," + j + "]";
                g.layer = LayerMask.NameToLayer("GridSystemLayer");
                g.transform.parent = transform;
                // Example with gridSpacing (5, 5) and 1-unit cells: the offset is (4.5, 4.5), so
                // cell [0,0] sits at (-4.5, -4.5) and cell [9,9] at (4.5, 4.5).
                Vector2 halfVector2 = gridSpacing - new Vector2(gridWidth, gridHeight)/2;
                g.transform.position = new Vector2(i * gridWidth, j * gridHeight) - halfVector2;

                Grid grid = g.AddComponent<Grid>();

                if(grid != null)
                {
                    grid.SetupGrid(new Vector2(gridWidth,gridHeight), new Vector2(i, j));
                }

                gridList[i, j] = grid;
            }
        }

        // Linking waits until every cell exists, because neighbours at higher indices are created
        // later in the loop.
        SetAdjacentGrids();
    }

    /// <summary>
    /// Sets the adjacent grids.
    /// </summary>
    private void SetAdjacentGrids() {
        for (int i = 0; i < column; i++) {
            for (int j = 0; j < row; j++) {
                
                Grid grid = gridList[i, j];
                if(grid != null) {

                    // Corner cells get two neighbours, edge cells three, and inner cells four.
                    if(i - 1 >= 0) {
                        grid.SetAdjacentGrids(gridList[i-1, j]);
                    }

                    if(i + 1 < column) {
                        grid.SetAdjacentGrids(gridList[i+1, j]);
                    }

                    if(j-1 >= 0) {
                        grid.SetAdjacentGrids(gridList[i, j-1]);
                    }

                    if(j+1 < row) {
                        grid.SetAdjacentGrids(gridList[i, j+1]);
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Using "breadth first search" technique to check for any impassable path.
    /// </summary>
    private void SimulateFilling() {

        // The start cell is taken even if impassable, and row must be at least 8 or this index is
        // out of range.
        Grid g = gridList[0, 7];
        openList.Add(g);

        bool isDone = false;
        // openList acts as a FIFO queue. The loop ends when the queue empties, after 300 steps, or
        // at the first cell with no passable neighbours.
        for (int i = 300; !isDone && openList.Count > 0 && i > 0; i--) {

            Grid grid = openList[0];
            if(grid != null) {
                List<Grid> adjacentGrids = grid.GetPassableAdjacentGrids();
                if(adjacentGrids.Count > 0) {
                    foreach (Grid g1 in adjacentGrids) {
                        // Checking both lists keeps any cell from being queued twice.
                        if(!openList.Contains(g1) && !filledList.Contains(g1)) {
                            openList.Add(g1);
                        }
                    }
                } else {
                    isDone = true;
                }
            }

            int index = openList.IndexOf(grid);
            
            openList.RemoveAt(index);
            filledList.Add(grid);
        }

    }

    /// <summary>
    /// Using "breadth first search" technique, return the elements list
    /// that is fulfilling the criteria of searching for any impassable path.
    /// </summary>
    /// <returns>The shuffle elements.</returns>
    public List<GravityElement> GetShuffleElements() {

        // Rebuilding makes the cells reflect the current positions of blockers and elements.
        ClearAll();

        GenerateGrid();

        SimulateFilling();

        List<GravityElement> shuffleElementList = new List<GravityElement>();
        foreach (Grid grid in filledList) {
            List<GravityElement> eleList  = grid.GetElementList;
            foreach (GravityElement ele in eleList) {
                // An element can overlap several filled cells, so duplicates are skipped.
                if(!shuffleElementList.Contains(ele)) {
                    shuffleElementList.Add(ele);
                }
            }
        }

        return shuffleElementList;
    }
}
