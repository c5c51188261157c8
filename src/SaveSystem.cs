using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the three save slots and the settings, stored as JSON files under
/// Application.persistentDataPath: one GameState and one LevelData file per slot, one settings file.
/// </summary>
public static class SaveSystem
{
    public static GameState[] gameStates;
    public static LevelData[] levelsData;
    public static int selectedGameState;
    public static Settings settings;

    private const int SlotCount = 3;

    /// <summary>
    /// Loads every slot from its files, or starts it fresh when there is no file, and loads the
    /// settings.
    /// </summary>
    public static void Init()
    {
        gameStates = new GameState[SlotCount];
        levelsData = new LevelData[SlotCount];
        for (int i = 0; i < SlotCount; i++)
        {
            gameStates[i] = ReadOrNull<GameState>(GetPath("gamestate" + i)) ?? new GameState { gameStateIndex = i };

            levelsData[i] = ReadOrNull<LevelData>(GetPath("leveldata" + i)) ?? new LevelData();
        }

        settings = LoadSettings();
    }

    /// <summary>
    /// Marks the selected slot as used, captures the running level if one is started, and writes
    /// both files of the slot.
    /// </summary>
    public static void SaveGameState()
    {
        GameState gameState = gameStates[selectedGameState];
        LevelData levelData = levelsData[selectedGameState];
        gameState.gameStateInitialized = true;

        if (gameState.levelStarted)
        {
            GameInit.gameController.SaveCharacterRotation();
            GameInit.gameController.SaveGameRotation();
            gameState.ConvertToSaveData();

            Grid<PathNode> grid = GameInit.gameController.levelController.level.pathfinding.GetGrid();
            PathNodeSaveObject[] nodes = new PathNodeSaveObject[grid.GetWidth() * grid.GetHeight()];
            for (int x = 0; x < grid.GetWidth(); x++)
            {
                for (int y = 0; y < grid.GetHeight(); y++)
                {
                    PathNode node = grid.GetGridObject(x, y);
                    nodes[x * grid.GetHeight() + y] = new PathNodeSaveObject { x = node.x, y = node.y, isWalkable = node.isWalkable };
                }
            }
            levelData.grid = nodes;
        }

        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(GetPath("gamestate" + selectedGameState), JsonUtility.ToJson(gameState));
        File.WriteAllText(GetPath("leveldata" + selectedGameState), JsonUtility.ToJson(levelData));
    }

    /// <summary>
    /// Resets the selected slot to a fresh GameState and LevelData and removes its files.
    /// </summary>
    public static void DeleteGameState()
    {
        gameStates[selectedGameState] = new GameState { gameStateIndex = selectedGameState };
        levelsData[selectedGameState] = new LevelData();
        File.Delete(GetPath("gamestate" + selectedGameState));
        File.Delete(GetPath("leveldata" + selectedGameState));
    }

    /// <summary>
    /// Returns the stored settings, or defaults (full volumes, toggles off, language 0) when there
    /// is no file.
    /// </summary>
    public static Settings LoadSettings()
    {
        return ReadOrNull<Settings>(GetPath("settings")) ?? new Settings { music = 1f, sfx = 1f };
    }

    public static void SaveSettings(Settings settingsToSave)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(GetPath("settings"), JsonUtility.ToJson(settingsToSave));
    }

    // Listeners of the settings menu: each sets one value and stores the settings at once.
    public static void ChangeMusicValue(float value)
    {
        settings.music = value;
        SaveSettings(settings);
    }

    public static void ChangeSFXValue(float value)
    {
        settings.sfx = value;
        SaveSettings(settings);
    }

    public static void ChangeAValue(bool value)
    {
        settings.a = value;
        SaveSettings(settings);
    }

    public static void ChangeBValue(bool value)
    {
        settings.b = value;
        SaveSettings(settings);
    }

    public static void ChangeCValue(bool value)
    {
        settings.c = value;
        SaveSettings(settings);
    }

    public static void ChangeLanguageValue(int value)
    {
        settings.language = value;
        SaveSettings(settings);
    }

    private static string GetPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".json");
    }

    private static T ReadOrNull<T>(string path) where T : class
    {
        return File.Exists(path) ? JsonUtility.FromJson<T>(File.ReadAllText(path)) : null;
    }
}
