using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The three grids of one level, all of one size (one tile is a 2-unit square), and the current
/// turn's entity.
/// </summary>
public class Level
{
    private const int width = 10;
    private const int height = 10;
    private const float cellSize = 2f;

    public Entity selectedCharacter;
    public Grid<ValidPosition> validPositions;
    public Pathfinding pathfinding;
    public Tilemap tilemap;

    /// <summary>
    /// Applies the saved walkability (all tiles stay walkable without a saved grid), puts every
    /// living entity of the turn order on its tile and selects the first entity of that order.
    /// </summary>
    public Level(LevelController levelController)
    {
        Vector3 origin = Vector3.zero;
        validPositions = new Grid<ValidPosition>(width, height, cellSize, origin, (Grid<ValidPosition> g, int x, int y) => new ValidPosition(g, x, y));
        pathfinding = new Pathfinding(width, height, cellSize, origin);
        tilemap = new Tilemap(width, height, cellSize, origin);

        PathNodeSaveObject[] grid = GameInit.gameController.GetGrid();
        if (grid != null && grid.Length > 0)
        {
            foreach (PathNodeSaveObject node in grid)
            {
                pathfinding.GetNode(node.x, node.y).SetIsWalkable(node.isWalkable);
            }
        }

        List<Entity> gameRotation = GameInit.gameController.GetGameRotation();
        foreach (Entity entity in gameRotation)
        {
            if (entity.alive)
            {
                validPositions.GetGridObject(entity.GetPosition()).SetEntity(entity);
            }
        }

        selectedCharacter = gameRotation[0];
    }

    /// <summary>
    /// Turns the order on to the next living entity (stopping after one full round) and selects it;
    /// for a hero the character windows are rotated to it as well.
    /// </summary>
    public void NextEntity()
    {
        GameController gameController = GameInit.gameController;
        int count = gameController.GetGameRotation().Count;
        for (int i = 0; i < count; i++)
        {
            gameController.RotateGameRotation();
            if (gameController.GetGameRotation()[0].alive)
            {
                break;
            }
        }
        selectedCharacter = gameController.GetGameRotation()[0];

        if (!selectedCharacter.isEnemy)
        {
            for (int i = 0; i < 4 && gameController.GetCharacterRotation()[0] != selectedCharacter; i++)
            {
                gameController.gameHandler.Rotate();
            }
        }
    }

    public bool CharactersDead()
    {
        foreach (Entity character in GameInit.gameController.GetCharacterRotation())
        {
            if (character.alive)
            {
                return false;
            }
        }
        return true;
    }

    public bool EnemiesDead()
    {
        foreach (Entity entity in GameInit.gameController.GetGameRotation())
        {
            if (entity.isEnemy && entity.alive)
            {
                return false;
            }
        }
        return true;
    }
}
