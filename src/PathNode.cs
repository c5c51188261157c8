/// <summary>
/// One cell of the pathfinding grid; only its walkability is kept, the A* bookkeeping lives in
/// Pathfinding.FindPath.
/// </summary>
public class PathNode
{
    public int x;
    public int y;
    public bool isWalkable;

    public PathNode(Grid<PathNode> grid, int x, int y)
    {
        this.x = x;
        this.y = y;
        isWalkable = true;
    }

    public void SetIsWalkable(bool isWalkable)
    {
        this.isWalkable = isWalkable;
    }
}
