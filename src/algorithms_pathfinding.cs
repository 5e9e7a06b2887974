/*
 * Finds a shortest route across a grid of cell transforms with Dijkstra's algorithm, where each
 * step costs 1 and cells of type 1 are left out, and can tint that route. FindPath fills tables
 * keyed by cell (distance, predecessor, grid position) through InitDijkstra, repeatedly takes the
 * closest open cell with Extract_Min, relaxes what GetNeighbors returns, and builds the route with
 * ReducePath. A cell's rotation picks which of six tile entries gives its type.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class algorithms_pathfinding : MonoBehaviour
{
    /// <summary>
    /// grid is indexed grid[x][y]. An end of type 1 is never queued, so Q drains and an empty path
    /// comes back.
    /// </summary>
    public Array FindPath(Array grid, int startx, int starty, int endx, int endy)
    {
        Hashtable dist = new Hashtable();
        Hashtable prev = new Hashtable();
        Hashtable pos = new Hashtable();

        Array Q = new Array();
        Transform start = (Transform)((Array)grid[startx])[starty];
        Transform end = (Transform)((Array)grid[endx])[endy];

        this.InitDijkstra(grid, dist, prev, pos, Q);
        // Set only after InitDijkstra, which would otherwise overwrite it with 100000.
        dist[start] = 0; 

        while (Q.length > 0)
        {
            Transform u = this.Extract_Min(Q, dist);
            // An unreached cell still holds 100000, so alt is 100001 and the strict test below
            // never lowers a neighbour from it.
            int alt = (int)dist[u] + 1; 	//there would be code here to determine specific weight

            // The route is built as soon as end is extracted, because its distance is final at
            // that point. An end still at 100000 was never reached.
            if (u == end)
            { 
                return (int)dist[u] < 100000 ? this.ReducePath(prev, end) : new Array(); 
            }

            // GetNeighbors yields only in-bounds cells not of type 1, the same cells InitDijkstra
            // put in dist, so the lookup always finds an entry.
            foreach (Transform p in this.GetNeighbors(grid, (Vector2)pos[u]))
            {

                // Strict comparison keeps the first predecessor on equal distances; a cell at
                // distance 2 gives open neighbours 3.
                if ((int)dist[p] > alt)
                {
                    dist[p] = alt;
                    prev[p] = u;
                }
            }
        }

        //return empty path
        return new Array();
    }

    /// <summary>
    /// Expects start-to-end order: the start ends up blue, the end black, the cells between yellow.
    /// </summary>
    public void ColorPath(Array path)
    {
        if (path.length == 0) { return; }

        foreach (Transform p in path)
        {
            p.renderer.material.color = Color.yellow;
        }

        Color allyCol = Color.blue;

        ((Transform)path[0]).renderer.material.color = allyCol;

        Color enemyCol = Color.black;
        ((Transform)path[path.length - 1]).renderer.material.color = enemyCol;
    }

    /// <summary>
    /// Returns -1 for no cell and 0 when the rounded angles match none of the six cases; x 90 with
    /// z 0, for example, reads tile2.
    /// </summary>
    public int GetCellType(Transform cellToCheck)
    {
        //This method checks to see what type the cell that is currently being examined is
        if (cellToCheck == null)					//If the cell is not on the grid
        {
            return -1;
        }

        tiles_attributes tileAttributes = cellToCheck.gameObject.GetComponent<tiles_attributes>(); //Defines tileAttributes as the attient script of the cell that is being checked

        if (Mathf.Round(cellToCheck.eulerAngles.x) == 0 && Mathf.Round(cellToCheck.eulerAngles.z) == 0)					//Depending on the rotation of the cell, the type should be different
        {
            return (int)tileAttributes.tile1.tileType;
        }
        else if (Mathf.Round(cellToCheck.eulerAngles.x) == 90 && Mathf.Round(cellToCheck.eulerAngles.z) == 0)
        {
            return (int)tileAttributes.tile2.tileType;
        }
        else if (Mathf.Round(cellToCheck.eulerAngles.x) == 0 && Mathf.Round(cellToCheck.eulerAngles.z) == 90)				//Depending on the rotation of the cell, the type should be different
        {
            return (int)tileAttributes.tile3.tileType;
        }
        else if (Mathf.Round(cellToCheck.eulerAngles.x) == 0 && Mathf.Round(cellToCheck.eulerAngles.z) == 270)
        {
            return (int)tileAttributes.tile4.tileType;
        }
        else if (Mathf.Round(cellToCheck.eulerAngles.x) == 270 && Mathf.Round(cellToCheck.eulerAngles.z) == 0)
        {
            return (int)tileAttributes.tile5.tileType;
        }
        else if (Mathf.Round(cellToCheck.eulerAngles.x) == 0 && Mathf.Round(cellToCheck.eulerAngles.z) == 180)
        {
            return (int)tileAttributes.tile6.tileType;
        }


        return 0;
    }
    /// <summary>
    /// The six conditions exclude each other, so at most one entry changes, and 0 comes back even
    /// when none matched.
    /// </summary>
    public int SetCellType(Transform cellToCheck, int cellType)
    {
        //See "GetCellType" for a similar description
        if (cellToCheck == null)
        {
            return -1;
        }

        tiles_attributes tileAttributes = cellToCheck.gameObject.GetComponent<tiles_attributes>();

        if (Mathf.Round(cellToCheck.eulerAngles.x) == 0 && Mathf.Round(cellToCheck.eulerAngles.z) == 0)
        {
            tileAttributes.tile1.tileType = (tileTypes)cellType;
        }
        if (Mathf.Round(cellToCheck.eulerAngles.x) == 90 && Mathf.Round(cellToCheck.eulerAngles.z) == 0)
        {
            tileAttributes.tile2.tileType = (tileTypes)cellType;
        }
        if (Mathf.Round(cellToCheck.eulerAngles.x) == 0 && Mathf.Round(cellToCheck.eulerAngles.z) == 90)
        {
            tileAttributes.tile3.tileType = (tileTypes)cellType;
        }
        if (Mathf.Round(cellToCheck.eulerAngles.x) == 0 && Mathf.Round(cellToCheck.eulerAngles.z) == 270)
        {
            tileAttributes.tile4.tileType = (tileTypes)cellType;
        }
        if (Mathf.Round(cellToCheck.eulerAngles.x) == 270 && Mathf.Round(cellToCheck.eulerAngles.z) == 0)
        {
            tileAttributes.tile5.tileType = (tileTypes)cellType;
        }
        if (Mathf.Round(cellToCheck.eulerAngles.x) == 0 && Mathf.Round(cellToCheck.eulerAngles.z) == 180)
        {
            tileAttributes.tile6.tileType = (tileTypes)cellType;
        }

        return 0;
    }

    /// <summary>
    /// Queues every cell not of type 1 as unreached (100000), with no predecessor and its (i, j)
    /// position for GetNeighbors.
    /// </summary>
    private void InitDijkstra(Array grid, object dist, object previous, object pos, object Q)
    {
        for (int i = 0; i < grid.length; i++)
        {
            Array row = (Array)grid[i];

            for (int j = 0; j < row.length; j++)
            {
                Transform cell = (Transform)row[j];

                if (this.GetCellType(cell) == 1)
                {
                    continue;
                }

                ((Array)Q).Add(cell);
                ((Hashtable)dist)[cell] = 100000;
                ((Hashtable)previous)[cell] = null;
                ((Hashtable)pos)[cell] = new Vector2(i, j);
            }

        }

    }

    /// <summary>
    /// Q must not be empty. Ties keep the earliest queued cell, and the linear scan makes the
    /// search quadratic in cell count.
    /// </summary>
    private Transform Extract_Min(Array Q, object dist)
    {
        Transform min = (Transform)Q[0];
        int index = 0;
        int current = (int)((Hashtable)dist)[min];

        for (int i = 1; i < Q.length; i++)
        {
            Transform node = (Transform)Q[i];
            int newdist = (int)((Hashtable)dist)[node];

            if (current > newdist)
            {
                min = node;
                current = newdist;
                index = i;
            }

        }

        Q.RemoveAt(index);
        return min;
    }

    /// <summary>
    /// pos.x is the row and pos.y the column, so left/right move along the column index; off-grid
    /// or type 1 cells come back null and are dropped.
    /// </summary>
    private Array GetNeighbors(Array grid, Vector2 pos)
    {
        Array neighbors = new Array();

        Transform left = this.GetCell(grid, (int)pos.x, (int)(pos.y - 1));
        Transform right = this.GetCell(grid, (int)pos.x, (int)(pos.y + 1));

        Transform up = this.GetCell(grid, (int)(pos.x + 1), (int)pos.y);
        Transform down = this.GetCell(grid, (int)(pos.x - 1), (int)pos.y);

        if (left)
        {
            neighbors.Add(left);
        }

        if (right)
        {
            neighbors.Add(right);
        }

        if (up)
        {
            neighbors.Add(up);
        }

        if (down)
        {
            neighbors.Add(down);
        }

        return neighbors;
    }

    /// <summary>
    /// Walks predecessors from end until the start, which has none, then reverses so index 0 is the
    /// start; when start equals end the path is that one cell.
    /// </summary>
    private Array ReducePath(object previous, object end)
    {
        Array path = new Array();

        Transform u = (Transform)((Hashtable)previous)[end];

        path.Add(end); //Add end node to path

        while (u)
        {
            path.Add(u);
            u = (Transform)((Hashtable)previous)[u];
        }

        return path.Reverse();
    }

    /// <summary>
    /// Bounds use each row's own length, so rows may differ in size.
    /// </summary>
    private Transform GetCell(Array grid, int x, int y)
    {
        if (x < 0 || x >= grid.length || y < 0 || y >= ((Array)grid[x]).length)
        {
            return null;
        }

        Transform cell = (Transform)((Array)grid[x])[y];

        if (this.GetCellType(cell) == 1)
        {
            return null;
        }

        return cell;
    }
}
