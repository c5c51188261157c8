/*
 * Plays one short scripted session of the game from start to quit and prints what the game's own
 * state shows at each step. It points saves at a new temporary folder, registers the scenes built
 * in code, starts the game and waits out the teaser. It then opens a new game in slot 0, moves a
 * hero, lets an enemy take its turn, attacks, saves, goes back to the main menu and quits. Each
 * step acts through the same buttons, handlers and mouse clicks a player would use, then advances
 * frames before reading GameInit.gameController, its level controller or SaveSystem. The temporary
 * folder is removed at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part: registers the build scenes, calls the game's start method, runs frames
/// and feeds input for one short session, printing what the game's own state shows.
/// </summary>
public static class Program
{
    /// <summary>
    /// An expression-bodied property, so each use reads the controller the game holds at that
    /// moment rather than one captured earlier.
    /// </summary>
    private static LevelController Level => GameInit.gameController.levelController;

    public static void Main()
    {
        // The folder is created new for this run, so it starts with no slot or settings files in
        // it.
        string saveFolder = Directory.CreateTempSubdirectory("tactics-saves").FullName;
        Engine.SetPersistentDataPath(saveFolder);
        Scenes.Register();
        Engine.Start(typeof(GameInit).Assembly);
        Engine.Frame();
        Say("Start: scene " + GameInit.gameController.GetCurrentScene().name + " loaded, target frame rate " + Application.targetFrameRate);

        // 3.5 game seconds is longer than the 3-second length that Scenes.TeaserScene gives the
        // teaser's VideoPlayer.
        Engine.Run(3.5f);
        Say("Teaser ended: scene " + SceneManager.GetSceneByName("MainMenu").name + " loaded: " + SceneManager.GetSceneByName("MainMenu").isLoaded);

        Engine.Frame();
        // Scenes.MainMenuScene wires this button to handler.StartPlaying(0). Scenes.Click invokes
        // it only while the button is interactable.
        Scenes.Click("Canvas/Slot 0/New");
        Engine.Run(0.1f);
        Say("New game in slot 0: scene " + GameInit.gameController.GetMainScene().name + " with " + GameInit.gameController.GetCurrentScene().name + " on top");
        Say("Turn order: " + string.Join(", ", GameInit.gameController.GetGameRotation()));
        PrintEntities();
        Scenes.Click("Canvas/Close");
        Engine.Frame();

        // The hero is captured before moving because the selection passes to the next entity once
        // the move ends. The report below still needs this same entity.
        Entity hero = Level.level.selectedCharacter;
        Scenes.Find<ButtonHandler>("Canvas/ButtonHandler").Move();
        Engine.Frame();
        List<Vector2> moveTiles = Scenes.Tiles(Tilemap.TilemapObject.TilemapSprite.Move);
        Say(hero + " may move to " + moveTiles.Count + " tiles: " + string.Join(" ", moveTiles.Select(t => "(" + t.x + "," + t.y + ")")));
        // Picks the move tile with the highest y, breaking ties by the lowest x; for example (0,2)
        // wins over (1,2) and (3,1). First throws if the hero has no move tile at all.
        Vector2 target = moveTiles.OrderByDescending(t => t.y).ThenBy(t => t.x).First();
        Scenes.ClickTile((int)target.x, (int)target.y);
        // Waits at most 10 game seconds, which RunWhile turns into 600 frames of 1/60 s.
        Scenes.RunWhile(() => Level.levelState == LevelController.CurrentlyWaitingFor.Moving, 10);
        Say(hero + " walked to " + hero.transform.position + "; now it is " + Level.level.selectedCharacter + "'s turn (" + Level.levelState + ")");

        Entity enemy = Level.level.selectedCharacter;
        // Enemy turns run on their own frames until the level waits for button input again, that
        // is, a hero's turn. The wait is capped at 15 seconds.
        Scenes.RunWhile(() => Level.levelState != LevelController.CurrentlyWaitingFor.ButtonInput, 15);
        Say("Enemy turn of " + enemy + " done: it stands at " + enemy.transform.position + " with mana " + enemy.currentMana);
        PrintEntities();

        hero = Level.level.selectedCharacter;
        Scenes.Find<ButtonHandler>("Canvas/ButtonHandler").Attack();
        Engine.Frame();
        List<Vector2> targets = Scenes.Tiles(Tilemap.TilemapObject.TilemapSprite.PossibleAttack);
        if (targets.Count > 0)
        {
            // The victim is read from the tile before the click, so its health can be reported
            // after the attack lands.
            Entity victim = Level.level.validPositions.GetGridObject((int)targets[0].x, (int)targets[0].y).GetEntity();
            Scenes.ClickTile((int)targets[0].x, (int)targets[0].y);
            Say(hero + " attacks " + victim + ": its health is now " + victim.currentHealth + ", " + hero + "'s mana " + hero.currentMana);
            Scenes.RunWhile(() => Level.levelState == LevelController.CurrentlyWaitingFor.Attacking, 10);
        }
        else
        {
            Say(hero + " has no enemy in range");
        }
        Say("Next turn: " + Level.level.selectedCharacter + " (" + Level.levelState + ")");

        Scenes.Find<ButtonHandler>("Canvas/ButtonHandler").SaveGame();
        // File names are sorted so the printed list does not depend on the order the file system
        // returns them in.
        Say("Saved slot 0: initialized " + SaveSystem.gameStates[0].gameStateInitialized + ", " + SaveSystem.gameStates[0].savedEntities.Length
            + " entities, files: " + string.Join(", ", Directory.GetFiles(Application.persistentDataPath).Select(Path.GetFileName).OrderBy(f => f)));

        Scenes.Find<ButtonHandler>("Canvas/ButtonHandler").BackToMainMenu();
        Engine.Frame();
        // In the confirmation overlay, Yes is wired to MainMenuConfirmed by Scenes.Register.
        Scenes.Click("Canvas/Yes");
        Engine.Frame();
        Say("Back to the main menu: scene " + GameInit.gameController.GetCurrentScene().name + "; slot 0 can be loaded: "
            + GameObject.Find("Canvas/Slot 0/Load").GetComponent<UnityEngine.UI.Button>().interactable);

        Scenes.Click("Canvas/Quit");
        while (!Engine.quit) Engine.Frame();
        Say("Quit");
        // The true argument deletes the folder together with the save files written into it.
        Directory.Delete(saveFolder, true);
    }

    private static void Say(string line)
    {
        Console.WriteLine("== " + line);
    }

    private static void PrintEntities()
    {
        foreach (Entity e in GameInit.gameController.GetGameRotation())
        {
            Say("  " + e + " at " + e.transform.position + ", health " + e.currentHealth + "/" + e.maxHealth + ", mana " + e.currentMana + ", alive " + e.alive);
        }
    }
}
