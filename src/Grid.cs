using System;
using UnityEngine;

/// <summary>
/// A width x height field of equal square cells on the x-z plane, starting at originPosition, with
/// one object per cell.
/// </summary>
public class Grid<T>
{
    private int width;
    private int height;
    private float cellSize;
    private Vector3 originPosition;
    private T[,] gridArray;

    public Grid(int width, int height, float cellSize, Vector3 originPosition, Func<Grid<T>, int, int, T> createGridObject)
    {
        this.width = width;
        this.height = height;
        this.cellSize = cellSize;
        this.originPosition = originPosition;

        gridArray = new T[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                gridArray[x, z] = createGridObject(this, x, z);
            }
        }
    }

    public int GetWidth()
    {
        return width;
    }

    public int GetHeight()
    {
        return height;
    }

    /// <summary>
    /// The centre of the cell, at the height of the origin.
    /// </summary>
    public Vector3 GetWorldPosition(int x, int z)
    {
        return originPosition + new Vector3((x + 0.5f) * cellSize, 0, (z + 0.5f) * cellSize);
    }

    /// <summary>
    /// The cell containing worldPosition; the indices may lie outside the grid.
    /// </summary>
    public void GetXZ(Vector3 worldPosition, out int x, out int z)
    {
        x = (int)Math.Floor((worldPosition.x - originPosition.x) / cellSize);
        z = (int)Math.Floor((worldPosition.z - originPosition.z) / cellSize);
    }

    /// <summary>
    /// Returns default(T) for indices outside the grid.
    /// </summary>
    public T GetGridObject(int x, int z)
    {
        if (x >= 0 && z >= 0 && x < width && z < height)
        {
            return gridArray[x, z];
        }
        return default(T);
    }

    public T GetGridObject(Vector3 worldPosition)
    {
        GetXZ(worldPosition, out int x, out int z);
        return GetGridObject(x, z);
    }
}
