/// <summary>
/// Plain serializable copy of a PathNode's coordinates and walkability.
/// </summary>
[System.Serializable]
public class PathNodeSaveObject
{
    public int x;
    public int y;
    public bool isWalkable;
}
