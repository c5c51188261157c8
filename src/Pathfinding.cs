/*
 * Finds shortest four-way paths on its own grid of PathNodes, which matches the level's size, cell
 * size and origin. The grid keeps only each cell's walkability. Each FindPath call builds fresh
 * cost, predecessor and closed arrays, so searches share no state. The search uses Manhattan
 * distance as its estimate and a cost of 1 per step. It returns the world centres of the cells
 * along the path and the number of steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* over the walkable cells of a Grid&lt;PathNode&gt;, four neighbours per cell at cost 1 per
/// step, so a path's cost is the number of tiles walked.
/// </summary>
public class Pathfinding
{
    /// <summary>
    /// Paired by index, these are the offsets right, left, +y and -y.
    /// </summary>
    private static readonly int[] neighbourX = { 1, -1, 0, 0 };
    private static readonly int[] neighbourY = { 0, 0, 1, -1 };

    private Grid<PathNode> grid;

    public Pathfinding(int width, int height, float cellSize, Vector3 origin)
    {
        grid = new Grid<PathNode>(width, height, cellSize, origin, (Grid<PathNode> g, int x, int y) => new PathNode(g, x, y));
    }

    public Grid<PathNode> GetGrid()
    {
        return grid;
    }

    /// <summary>
    /// Outside the grid this returns a new node that is not walkable and belongs to no grid.
    /// </summary>
    public PathNode GetNode(int x, int y)
    {
        // Outside the grid GetGridObject returns default(T), which is null for PathNode.
        PathNode node = grid.GetGridObject(x, y);
        if (node == null)
        {
            node = new PathNode(grid, x, y);
            node.SetIsWalkable(false);
        }
        return node;
    }

    public bool IsWalkable(int x, int y)
    {
        PathNode node = grid.GetGridObject(x, y);
        return node != null && node.isWalkable;
    }

    public void FindPath(Vector3 startWorldPosition, Vector3 endWorldPosition, out List<Vector3> path, out int cost)
    {
        // Both world points are floored into cells. Indices that fall outside the grid make the
        // overload below report that there is no path.
        grid.GetXZ(startWorldPosition, out int startX, out int startY);
        grid.GetXZ(endWorldPosition, out int endX, out int endY);
        FindPath(startX, startY, endX, endY, out path, out cost);
    }

    /// <summary>
    /// path holds the cell centres from start to end, both included; with no path it is null and
    /// cost is int.MaxValue.
    /// </summary>
    public void FindPath(int startX, int startY, int endX, int endY, out List<Vector3> path, out int cost)
    {
        path = null;
        cost = int.MaxValue;

        PathNode startNode = grid.GetGridObject(startX, startY);
        PathNode endNode = grid.GetGridObject(endX, endY);
        // Only the end must be walkable; the start cell's own walkability is never checked.
        if (startNode == null || endNode == null || !endNode.isWalkable)
        {
            return;
        }

        int width = grid.GetWidth();
        int height = grid.GetHeight();
        // These arrays are per call and indexed by cell; int.MaxValue in gCost means the cell has
        // not been reached yet.
        int[,] gCost = new int[width, height];
        PathNode[,] cameFrom = new PathNode[width, height];
        bool[,] closed = new bool[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                gCost[x, y] = int.MaxValue;
            }
        }

        // When start equals end, the first pass picks the start as the end, giving cost 0 and a
        // one-point path.
        gCost[startX, startY] = 0;
        List<PathNode> openList = new List<PathNode> { startNode };

        while (openList.Count > 0)
        {
            // lowest f = g + Manhattan distance to the end
            PathNode current = openList[0];
            // A linear scan of the open list. Only a strictly lower f replaces the current pick,
            // so ties keep the node added earliest.
            int currentF = gCost[current.x, current.y] + Math.Abs(current.x - endX) + Math.Abs(current.y - endY);
            foreach (PathNode node in openList)
            {
                int f = gCost[node.x, node.y] + Math.Abs(node.x - endX) + Math.Abs(node.y - endY);
                if (f < currentF)
                {
                    current = node;
                    currentF = f;
                }
            }

            // The end counts as reached when it is picked from the open list, not when it is first
            // discovered.
            if (current == endNode)
            {
                cost = gCost[endX, endY];
                path = new List<Vector3>();
                // The walk back stops at the start, whose cameFrom entry was never set. On an open
                // grid, (0,0) to (2,1) gives cost 3 and four centres, from (1,0,1) to (5,0,3).
                for (PathNode node = endNode; node != null; node = cameFrom[node.x, node.y])
                {
                    path.Add(grid.GetWorldPosition(node.x, node.y));
                }
                path.Reverse();
                return;
            }

            openList.Remove(current);
            closed[current.x, current.y] = true;

            for (int i = 0; i < neighbourX.Length; i++)
            {
                int nx = current.x + neighbourX[i];
                int ny = current.y + neighbourY[i];
                // IsWalkable rejects out-of-grid cells first, and the || short-circuit relies on
                // that, since closed[nx, ny] would otherwise throw on such an index.
                if (!IsWalkable(nx, ny) || closed[nx, ny])
                {
                    continue;
                }

                // current was reached from the start, so its gCost is finite and adding 1 cannot
                // overflow.
                int tentativeG = gCost[current.x, current.y] + 1;
                if (tentativeG < gCost[nx, ny])
                {
                    PathNode neighbour = grid.GetGridObject(nx, ny);
                    gCost[nx, ny] = tentativeG;
                    cameFrom[nx, ny] = current;
                    // Contains is a linear scan, so a neighbour whose cost improves stays in the
                    // list only once.
                    if (!openList.Contains(neighbour))
                    {
                        openList.Add(neighbour);
                    }
                }
            }
        }
    }
}
