using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine with the example's build scenes and a save folder of its own
/// under the temp folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveFolder = Directory.CreateTempSubdirectory("tactics-test").FullName;

    protected GameTest()
    {
        Engine.Reset();
        Engine.SetPersistentDataPath(saveFolder);
        Scenes.Register();
    }

    public void Dispose()
    {
        Directory.Delete(saveFolder, true);
    }

    /// <summary>The engine's start: GameInit.Main, then one frame that loads the teaser.</summary>
    protected static void StartGame()
    {
        Engine.Start(typeof(GameInit).Assembly);
        Engine.Frame();
    }

    /// <summary>Start, skip the teaser, New on slot 0, close the tutorial: the level at its first turn.</summary>
    protected static LevelController EnterLevel()
    {
        StartGame();
        Scenes.Click("Skip");
        Engine.Frame();
        Engine.Frame();
        Scenes.Click("Canvas/Slot 0/New");
        Engine.Frame();
        Engine.Frame();
        Scenes.Click("Canvas/Close");
        Engine.Frame();
        return GameInit.gameController.levelController;
    }
}
