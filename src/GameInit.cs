/*
 * Runs once at load: turns off vsync, targets 300 fps, creates the shared id generator and
 * controller, initialises saves, then loads GameTeaser.
 */
using UnityEngine;

public class GameInit
{
    public static GameController gameController;

    public static IDGenerator idGen;

    [RuntimeInitializeOnLoadMethod]
    private static void Main()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 300;
        idGen = new IDGenerator();
        gameController = new GameController();
        SaveSystem.Init();
        gameController.SwitchSceneSingle("GameTeaser");
    }
}
