/*
 * Drives the menus and the save system: teaser to main menu, slot buttons, a new game, save and
 * reload after a full engine reset, delete, going back to the main menu, overlays that freeze
 * time, stored settings with mixer levels, and the pause menu. Each test starts from GameTest's
 * fresh engine and either plays the path from the start or builds the components it needs.
 * Persistent state lives in SaveSystem and in saveFolder, so only disk carries data across the
 * reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Looked up on each use, so it finds whichever Canvas/ButtonHandler the currently loaded
    /// scenes hold.
    /// </summary>
    private static ButtonHandler Handler => Scenes.Find<ButtonHandler>("Canvas/ButtonHandler");

    private static GameController Gc => GameInit.gameController;

    private static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    /// <summary>
    /// Skip makes MainMenu load within one frame, as the teaser test shows. A second frame follows
    /// before the menu is used.
    /// </summary>
    private static void ToMainMenu()
    {
        StartGame();
        Scenes.Click("Skip");
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Skipping loads MainMenu after one frame; without it the menu is not loaded yet. Either way,
    /// after 3 more seconds MainMenu is the current scene and the teaser is unloaded.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TeaserEndOrSkipLoadsMainMenu(bool skip)
    {
        StartGame();
        if (skip) Scenes.Click("Skip");
        Engine.Frame();
        Assert.Equal(skip, Loaded("MainMenu"));
        Engine.Run(3f);

        Assert.Equal("MainMenu", Gc.GetCurrentScene().name);
        Assert.True(Loaded("MainMenu"));
        Assert.False(Loaded("GameTeaser"));
    }

    /// <summary>
    /// QuitGame must set Engine.quit. StartGame must load "Test Meldetec" within one frame.
    /// </summary>
    [Fact]
    public void MainMenuShowsUiStartsLevelAndQuits()
    {
        ToMainMenu();
        Assert.NotNull(GameObject.Find("Canvas/MainMenuUI"));

        MainMenu menu = Scenes.Find<MainMenu>("Canvas");
        menu.QuitGame();
        Assert.True(Engine.quit);
        menu.StartGame();
        Engine.Frame();
        Assert.True(Loaded("Test Meldetec"));
    }

    /// <summary>
    /// Once slot 1 is marked initialized, a frame later New is enabled only on the empty slots, and
    /// Load and Delete only on the saved one.
    /// </summary>
    [Fact]
    public void SlotButtonsFollowTheSavedState()
    {
        ToMainMenu();
        SaveSystem.gameStates[1].gameStateInitialized = true;
        Engine.Frame();

        for (int slot = 0; slot < 2; slot++)
        {
            bool saved = slot == 1;
            Assert.Equal(!saved, Scenes.Find<Button>("Canvas/Slot " + slot + "/New").interactable);
            Assert.Equal(saved, Scenes.Find<Button>("Canvas/Slot " + slot + "/Load").interactable);
            Assert.Equal(saved, Scenes.Find<Button>("Canvas/Slot " + slot + "/Delete").interactable);
        }
    }

    /// <summary>
    /// Time is frozen first, to check that starting a new game sets timeScale back to 1. Slot 2
    /// becomes the selected state, the main scene has build index 1, and the tutorial pop-up is the
    /// current scene over Level 1.
    /// </summary>
    [Fact]
    public void NewGameLoadsLevelWithTutorialAndRunsTime()
    {
        ToMainMenu();
        Time.timeScale = 0;
        Scenes.Click("Canvas/Slot 2/New");
        Engine.Frame();

        Assert.Equal(2, SaveSystem.selectedGameState);
        Assert.Equal(1, Gc.GetMainScene().buildIndex);
        Assert.True(Loaded("Level 1"));
        Assert.Equal("TutorialPopUp", Gc.GetCurrentScene().name);
        Assert.True(Gc.GetCurrentScene().isLoaded);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// After the save, the engine is reset and pointed at the same saveFolder, as the GameTest
    /// constructor does, so nothing survives except the files. The slot must hold 7 entities, 7
    /// turns and 4 heroes, with a 100-cell level grid (10×10). Loading must restore the moved
    /// hero's position and health, both rotations, the first turn's entity as selected, the
    /// minion's enemy flag and the move distance.
    /// </summary>
    [Fact]
    public void SavedGameLoadsBackAfterRestart()
    {
        LevelController level = EnterLevel();
        Entity hero = level.level.selectedCharacter;
        Handler.Move();
        Engine.Frame();
        // The last Move tile is taken as the destination.
        Vector2 tile = Scenes.Tiles(Tilemap.TilemapObject.TilemapSprite.Move).Last();
        Scenes.ClickTile((int)tile.x, (int)tile.y);
        Scenes.RunWhile(() => level.levelState == LevelController.CurrentlyWaitingFor.Moving, 10);
        hero.ChangeHealth(-7);
        Vector3 position = hero.transform.position;
        int health = hero.currentHealth;
        List<string> order = Gc.GetCharacterRotation().Select(e => e.name).ToList();
        List<int> turns = Gc.GetGameRotation().Select(e => e.id).ToList();
        Handler.SaveGame();

        Engine.Reset();
        Engine.SetPersistentDataPath(saveFolder);
        Scenes.Register();
        ToMainMenu();
        Assert.True(SaveSystem.gameStates[0].gameStateInitialized);
        Assert.Equal(7, SaveSystem.gameStates[0].savedEntities.Length);
        Assert.Equal(7, SaveSystem.gameStates[0].gameRotation.Length);
        Assert.Equal(4, SaveSystem.gameStates[0].characterRotation.Length);
        Assert.Equal(100, SaveSystem.levelsData[0].grid.Length);
        Scenes.Click("Canvas/Slot 0/Load");
        Engine.Frame();
        Engine.Frame();

        Entity loaded = Scenes.Find<Entity>("Level 1/Entities/" + hero.name);
        Assert.Equal(health, loaded.currentHealth);
        Assert.Equal(position, loaded.transform.position);
        Assert.Equal(order, Gc.GetCharacterRotation().Select(e => e.name));
        Assert.Equal(turns, Gc.GetGameRotation().Select(e => e.id));
        Assert.Equal(turns[0], Gc.levelController.level.selectedCharacter.id);
        Assert.True(Scenes.Find<Entity>("Level 1/Entities/Minion 1").isEnemy);
        Assert.Equal(hero.maxMoveDistance, loaded.maxMoveDistance);
    }

    /// <summary>
    /// Slot 1 is saved first so a file exists to delete. The Menu button is disabled by hand so
    /// that Yes can be seen re-enabling it. After SaveSystem.Init, the slot must read as empty, and
    /// no file in saveFolder may end in 1.json.
    /// </summary>
    [Fact]
    public void DeleteEmptiesSlotAndClosesOverlay()
    {
        ToMainMenu();
        SaveSystem.selectedGameState = 1;
        SaveSystem.SaveGameState();
        Handler.DeleteButton(1);
        Engine.Frame();
        Assert.Equal("ConfirmDelete", Gc.GetCurrentScene().name);
        Assert.True(Loaded("ConfirmDelete"));
        Scenes.Find<Button>("Canvas/Menu").interactable = false;

        Scenes.Click("Canvas/Yes");
        Engine.Frame();
        Assert.False(Loaded("ConfirmDelete"));
        Assert.True(Scenes.Find<Button>("Canvas/Menu").interactable);
        SaveSystem.Init();
        Assert.False(SaveSystem.gameStates[1].gameStateInitialized);
        Assert.Empty(Directory.GetFiles(saveFolder, "*1.json"));
    }

    /// <summary>
    /// EnterLevel leaves slot 0 with levelStarted set. Confirming with Yes returns to MainMenu and
    /// unloads Level 1, after which the slot reads levelStarted false again.
    /// </summary>
    [Fact]
    public void BackToMainMenuReloadsSlotsFromDisk()
    {
        EnterLevel();
        Assert.True(SaveSystem.gameStates[0].levelStarted);
        Handler.BackToMainMenu();
        Engine.Frame();
        Assert.Equal("ConfirmBackToMainMenu", Gc.GetCurrentScene().name);

        Scenes.Click("Canvas/Yes");
        Engine.Frame();
        Assert.Equal("MainMenu", Gc.GetCurrentScene().name);
        Assert.True(Loaded("MainMenu"));
        Assert.False(Loaded("Level 1"));
        Assert.False(SaveSystem.gameStates[0].levelStarted);
    }

    /// <summary>
    /// In the main menu an overlay disables the Menu button but leaves timeScale at 1. Inside the
    /// level, both a panel overlay and a scene overlay set timeScale to 0, show greyFilter and
    /// disable Menu, and Back or Close undoes all three. Close unloads TutorialPopUp within the
    /// same call, with no frame in between.
    /// </summary>
    [Fact]
    public void OverlaysFreezeTimeOnlyOutsideMainMenu()
    {
        ToMainMenu();
        Handler.ActivateOverlayAsScene("ConfirmDelete");
        Engine.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Scenes.Find<Button>("Canvas/Menu").interactable);
        Scenes.Click("Canvas/No");

        Scenes.Click("Canvas/Slot 0/New");
        Engine.Frame();
        Engine.Frame();
        Scenes.Click("Canvas/Close");
        Engine.Frame();
        ButtonHandler handler = Handler;
        GameObject panel = new GameObject("Panel");
        panel.SetActive(false);
        void Check(bool open)
        {
            Assert.Equal(open ? 0f : 1f, Time.timeScale);
            Assert.Equal(open, handler.greyFilter.activeSelf);
            Assert.Equal(!open, Scenes.Find<Button>("Canvas/Menu").interactable);
        }

        handler.ActivateOverlay(panel);
        Assert.True(panel.activeSelf);
        Check(true);
        handler.Back(panel);
        Assert.False(panel.activeSelf);
        Check(false);

        handler.ActivateOverlayAsScene("TutorialPopUp");
        Engine.Frame();
        Assert.True(Loaded("TutorialPopUp"));
        Check(true);
        Scenes.Click("Canvas/Close");
        Assert.False(Loaded("TutorialPopUp"));
        Check(false);
    }

    /// <summary>
    /// The object's name is how the option is registered, as "Slider Music", "Slider SFX", "Toggle
    /// x" or "Dropdown Language". "Slider Volume" is expected to throw ArgumentException.
    /// </summary>
    private static T Option<T>(ButtonHandler handler, string name) where T : Component
    {
        T option = new GameObject(name).AddComponent<T>();
        handler.RegisterSettingsOption(option);
        return option;
    }

    /// <summary>
    /// Options start at music 1 and toggles off. Values changed on the controls carry over
    /// SaveSystem.Init into freshly registered options. A toggle set through SaveSystem.settings.c
    /// and SaveSettings shows up on a new "Toggle c". The mixer gets 20·log10(level) dB: 0.1 gives
    /// -20 and 0.5 about -6.02.
    /// </summary>
    [Fact]
    public void SettingsShowAndStoreValuesAndSetMixer()
    {
        StartGame();
        ButtonHandler handler = new GameObject("Settings").AddComponent<ButtonHandler>();
        handler.mixer = new AudioMixer();
        Slider music = Option<Slider>(handler, "Slider Music");
        Slider sfx = Option<Slider>(handler, "Slider SFX");
        Toggle a = Option<Toggle>(handler, "Toggle a");
        Toggle b = Option<Toggle>(handler, "Toggle b");
        TMP_Dropdown language = Option<TMP_Dropdown>(handler, "Dropdown Language");
        Assert.Equal(1f, music.value);
        Assert.False(a.isOn);

        music.value = 0.5f;
        sfx.value = 0.1f;
        b.isOn = true;
        language.value = 2;
        SaveSystem.Init();
        Assert.Equal(0.5f, Option<Slider>(handler, "Slider Music").value);
        Assert.Equal(0.1f, Option<Slider>(handler, "Slider SFX").value);
        Assert.False(Option<Toggle>(handler, "Toggle a").isOn);
        Assert.True(Option<Toggle>(handler, "Toggle b").isOn);
        Assert.Equal(2, Option<TMP_Dropdown>(handler, "Dropdown Language").value);

        SaveSystem.settings.c = true;
        handler.SaveSettings();
        SaveSystem.Init();
        Assert.True(Option<Toggle>(handler, "Toggle c").isOn);

        handler.SetMusicLevel(0.1f);
        handler.SetSFXLevel(0.5f);
        handler.mixer.GetFloat("MusicVol", out float musicDb);
        handler.mixer.GetFloat("SFXVol", out float sfxDb);
        Assert.Equal(-20f, musicDb, 3);
        Assert.Equal(20 * Math.Log10(0.5), sfxDb, 3);
        Assert.Throws<ArgumentException>(() => Option<Slider>(handler, "Slider Volume"));
    }

    /// <summary>
    /// The pause UI is hidden after the first frame. Each Escape toggles it, setting timeScale to 0
    /// when shown and 1 when hidden. loadMenu, called while paused, loads "Quaberex test" and puts
    /// timeScale back to 1.
    /// </summary>
    [Fact]
    public void PauseMenuTogglesWithEscapeAndLoadsMenu()
    {
        GameObject ui = new GameObject("PauseMenuUI");
        PauseMenu pause = new GameObject("Pause").AddComponent<PauseMenu>();
        pause.pauseMenuUI = ui;
        Engine.Frame();
        Assert.False(ui.activeSelf);

        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.True(ui.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.False(ui.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        pause.loadMenu();
        Engine.Frame();
        Assert.True(Loaded("Quaberex test"));
        Assert.Equal(1f, Time.timeScale);
    }
}
