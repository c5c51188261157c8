using System;
using UnityEngine;

/// <summary>
/// The look of every tile, kept as data: each tile shows tilemapSprite and falls back to its own
/// tempSprite when a highlight is removed. Cells outside the grid are ignored.
/// </summary>
public class Tilemap
{
    private Grid<TilemapObject> grid;

    public Tilemap(int width, int height, float cellSize, Vector3 origin)
    {
        grid = new Grid<TilemapObject>(width, height, cellSize, origin, (Grid<TilemapObject> g, int x, int y) => new TilemapObject());
    }

    public Grid<TilemapObject> GetGrid()
    {
        return grid;
    }

    /// <summary>
    /// Sets what the tile shows and its own look.
    /// </summary>
    public void SetTilemapSprite(int x, int y, TilemapObject.TilemapSprite tilemapSprite)
    {
        TilemapObject tilemapObject = grid.GetGridObject(x, y);
        if (tilemapObject != null)
        {
            tilemapObject.tilemapSprite = tilemapSprite;
            tilemapObject.tempSprite = tilemapSprite;
        }
    }

    public void SetAllTilemapSprite(TilemapObject.TilemapSprite tilemapSprite)
    {
        ForEachTile(tilemapObject =>
        {
            tilemapObject.tilemapSprite = tilemapSprite;
            tilemapObject.tempSprite = tilemapSprite;
        });
    }

    /// <summary>
    /// Shows the highlight and keeps the tile's own look for RemoveHighlightTile.
    /// </summary>
    public void HighlightTile(int x, int y)
    {
        TilemapObject tilemapObject = grid.GetGridObject(x, y);
        if (tilemapObject != null)
        {
            tilemapObject.tilemapSprite = TilemapObject.TilemapSprite.Highlight;
        }
    }

    public void RemoveHighlightTile(int x, int y)
    {
        TilemapObject tilemapObject = grid.GetGridObject(x, y);
        if (tilemapObject != null)
        {
            tilemapObject.tilemapSprite = tilemapObject.tempSprite;
        }
    }

    /// <summary>
    /// Makes what every tile shows now its own look.
    /// </summary>
    public void SetAllTempSprite()
    {
        ForEachTile(tilemapObject => tilemapObject.tempSprite = tilemapObject.tilemapSprite);
    }

    private void ForEachTile(Action<TilemapObject> action)
    {
        for (int x = 0; x < grid.GetWidth(); x++)
        {
            for (int y = 0; y < grid.GetHeight(); y++)
            {
                action(grid.GetGridObject(x, y));
            }
        }
    }

    public class TilemapObject
    {
        public enum TilemapSprite
        {
            None,
            Neutral,
            Move,
            Enemy,
            Invalid,
            PossibleAttack,
            Highlight
        }

        // what the tile shows now
        public TilemapSprite tilemapSprite;
        // the tile's own look, restored when a highlight is removed
        public TilemapSprite tempSprite;
    }
}
