/*
 * Checks game startup: settings saved beforehand are loaded back, vsync is off with a 300 frames
 * per second target, a fresh id generator and a controller exist, three save slots are prepared,
 * and the teaser scene finishes loading.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void GameStartSetsUpControllerSavesAndLoadsTheTeaser()
    {
        SaveSystem.SaveSettings(new Settings { music = 0.3f });
        StartGame();

        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(300, Application.targetFrameRate);
        Assert.Equal(0, GameInit.idGen.GenerateId());
        Assert.NotNull(GameInit.gameController);
        Assert.Equal(3, SaveSystem.gameStates.Length);
        Assert.Equal(0.3f, SaveSystem.settings.music);
        Assert.Equal("GameTeaser", GameInit.gameController.GetCurrentScene().name);
        Assert.True(GameInit.gameController.GetCurrentScene().isLoaded);
    }
}
