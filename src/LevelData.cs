/// <summary>
/// Serializable container for a level's saved path-node grid.
/// </summary>
[System.Serializable]
public class LevelData
{
    public PathNodeSaveObject[] grid;
}
