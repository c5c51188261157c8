/*
 * Plays Level 1 from its first turn, reached through EnterLevel, and checks setup, the hero and
 * description windows, movement and pathfinding, attacks, enemy turns, skipping, winning and
 * losing, and the camera. The grid's cells are 2 world units wide: Cell maps a position to its
 * cell, Centre maps a cell back to its centre, and Steps counts cells between two points. Turns is
 * the full turn order, hero and enemy alike. Heroes is the hero rotation, whose first entry
 * follows the selected hero. Most tests drive the game through ButtonHandler and tile clicks, then
 * read state back from the LevelController and the Canvas.
 */
using System.Collections.Generic;
using System.Linq;
using RTS_Cam;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Look = Tilemap.TilemapObject.TilemapSprite;
using State = LevelController.CurrentlyWaitingFor;

public class LevelTests : GameTest
{
    private static LevelController Lc => GameInit.gameController.levelController;
    private static Level L => Lc.level;
    private static List<Entity> Turns => GameInit.gameController.GetGameRotation();
    private static List<Entity> Heroes => GameInit.gameController.GetCharacterRotation();
    private static ButtonHandler Buttons => Scenes.Find<ButtonHandler>("Canvas/ButtonHandler");

    private static Image Img(string path) => Scenes.Find<Image>("Canvas/" + path);

    private static string Txt(string path) => Scenes.Find<Text>("Canvas/" + path).text;

    /// <summary>
    /// Steps is the Manhattan distance in cells. From (1,0,1) to (5,0,3) the sum is 4 + 2 = 6, and
    /// 6 / 2 = 3. The cast to int comes before the integer division, so an odd sum such as 5 gives
    /// 2. Cell centres have odd coordinates, so their differences are always even.
    /// </summary>
    private static int Steps(Vector3 a, Vector3 b) => (int)(Mathf.Abs(a.x - b.x) + Mathf.Abs(a.z - b.z)) / 2;

    /// <summary>
    /// Each coordinate is halved and truncated: (5, 0, 3) is cell (2, 1).
    /// </summary>
    private static Vector2 Cell(Entity e) => new Vector2((int)(e.positionX / 2), (int)(e.positionZ / 2));

    /// <summary>
    /// This is the inverse of Cell for centres: cell (2, 1) maps to (5, 0, 3).
    /// </summary>
    private static Vector3 Centre(Vector2 t) => new Vector3(t.x * 2 + 1, 0, t.y * 2 + 1);

    private static Tilemap.TilemapObject TileAt(Vector2 t) => L.tilemap.GetGrid().GetGridObject((int)t.x, (int)t.y);

    /// <summary>
    /// Only living minions count. Ties in distance go to the one earlier in Turns, because OrderBy
    /// keeps the input order for equal keys.
    /// </summary>
    private static Entity NearestMinion(Entity hero) =>
        Turns.Where(e => e.tag == "Minion" && e.alive).OrderBy(m => Steps(m.GetPosition(), hero.GetPosition())).First();

    /// <summary>
    /// Runs for at most 20 s until a hero is selected and the level is waiting for button input.
    /// </summary>
    private static void NextHero() => Scenes.RunWhile(() => L.selectedCharacter.isEnemy || Lc.levelState != State.ButtonInput, 20);

    /// <summary>
    /// Clicks the tile under the entity.
    /// </summary>
    private static void ClickOn(Entity e) => Scenes.ClickTile((int)Cell(e).x, (int)Cell(e).y);

    /// <summary>
    /// Each entity under Level 1/Entities has a type equal to its tag, and current and max health
    /// set by that tag. The turn order is expected to be hero, minion, hero, minion, hero, hero,
    /// henchman. The heroes fill slots 0, 2, 4 and 5 in their rotation order, and the four heroes
    /// are compared only as a sorted set.
    /// </summary>
    [Fact]
    public void SetUpGivesStatsByTagAndInterleavesShuffledHeroesWithEnemies()
    {
        EnterLevel();
        Dictionary<string, int> health = new Dictionary<string, int>
        {
            ["Igneos"] = 160, ["Volta"] = 120, ["Kadal"] = 100, ["Terbis"] = 180, ["Minion"] = 80, ["Henchman"] = 200
        };
        Transform entities = GameObject.Find("Level 1/Entities").transform;
        for (int i = 0; i < entities.childCount; i++)
        {
            Entity e = entities.GetChild(i).GetComponent<Entity>();
            Assert.Equal(e.tag, e.type.ToString());
            Assert.Equal(health[e.tag], e.currentHealth);
            Assert.Equal(health[e.tag], e.maxHealth);
            Assert.Equal(e.transform.position, e.GetPosition());
        }
        Assert.Equal(new[] { "Igneos", "Kadal", "Terbis", "Volta" }, Heroes.Select(h => h.tag).OrderBy(n => n));
        Assert.Equal(new[] { Heroes[0], Turns[1], Heroes[1], Turns[3], Heroes[2], Heroes[3], Turns[6] }, Turns);
        Assert.Equal(new[] { "Minion", "Minion", "Henchman" }, new[] { Turns[1].tag, Turns[3].tag, Turns[6].tag });
        Assert.True(SaveSystem.gameStates[0].levelStarted);

        // The level loaded again with its saved minions gone: they stay out of play and of the save
        Buttons.SaveGame();
        // The first save holds 7 entities. Filtering out the 2 minions leaves 5, and the resave at
        // the end must keep it at 5.
        GameState saved = SaveSystem.gameStates[0];
        saved.savedEntities = saved.savedEntities.Where(e => e.type != Entity.EntityType.Minion).ToArray();
        saved.gameRotation = saved.gameRotation.Where(e => e.type != Entity.EntityType.Minion).ToArray();
        Buttons.StartPlaying(0);
        Engine.Frame();
        Engine.Frame();
        // Loading a save with fewer entities must not log anything from GameHandler.OnSceneLoaded.
        Assert.DoesNotContain(Engine.log, line => line.Contains("GameHandler.OnSceneLoaded"));
        Assert.Null(GameObject.Find("Level 1/Entities/Minion 1"));
        Assert.DoesNotContain(Turns, e => e.tag == "Minion");
        Buttons.SaveGame();
        Assert.Equal(5, saved.savedEntities.Length);
    }

    /// <summary>
    /// Removing 40 health must show up as the current/max fraction on the health bar. After
    /// ChangeMana(-15), playerExperienceBar is expected at 0.4. Side windows 1 to 3 show Heroes[1]
    /// to Heroes[3]. After Rotate the list shifts by one: the next hero takes the main window and
    /// the former one moves to SideWindow3.
    /// </summary>
    [Fact]
    public void HeroWindowsShowTheCurrentHeroAndRotateToTheNext()
    {
        EnterLevel();
        Entity hero = Heroes[0], next = Heroes[1];
        hero.ChangeHealth(-40);
        hero.ChangeMana(-15);
        Engine.Frame();
        Assert.Equal((float)hero.currentHealth / hero.maxHealth, Img("GamePad/playerHealthBar/bar").fillAmount);
        Assert.Equal(0.4f, Img("GamePad/playerExperienceBar/bar").fillAmount);
        Assert.Equal(hero.tag, Img("GamePad/characterIcon/clippingMask/characterIconImage").sprite.name);
        Assert.Equal("EMPTY", Img("GamePad/inventory/slot1Button/item1Image").sprite.name);
        Assert.Equal("EMPTY", Img("GamePad/inventory/slot2Button/item2Image").sprite.name);
        Assert.Equal(hero.tag, Txt("MainWindow/playerNameText"));
        for (int i = 1; i < 4; i++)
        {
            Assert.Equal(Heroes[i].tag, Txt("SideWindow" + i + "/playerNameText"));
        }
        GameInit.gameController.gameHandler.Rotate();
        Engine.Frame();
        Assert.Equal(next.tag, Img("GamePad/characterIcon/clippingMask/characterIconImage").sprite.name);
        Assert.Equal(next.tag, Txt("MainWindow/playerNameText"));
        Assert.Equal(hero.tag, Txt("SideWindow3/playerNameText"));
    }

    /// <summary>
    /// Pointing at the first minion fills the description with its name, description, health 80 and
    /// attack damage 25. The timeline has one icon per turn, seven in all, each under its
    /// Scenes.Backgrounds entry. An important message replaces the text until it is cleared with
    /// "". After that, hovering a collider tagged AttackButton or MoveButton shows that button's
    /// description.
    /// </summary>
    [Fact]
    public void DescriptionWindowDescribesWhatIsHoveredAndShowsTheTimeline()
    {
        EnterLevel();
        Entity minion = Turns[1];
        Scenes.PointAt(minion.transform.position);
        Engine.Frame();
        string text = Txt("DescriptionWindow/descriptionText");
        Assert.Contains("Minion " + minion.description, text);
        Assert.Contains("Current Health: 80", text);
        Assert.Contains("Attack Damage: 25", text);
        for (int i = 0; i < 7; i++)
        {
            Assert.Equal(Turns[i].tag, Img("DescriptionWindow/Timeline/" + Scenes.Backgrounds[i] + "/characterIcon" + (i + 1)).sprite.name);
        }
        Assert.Equal(Turns[0].tag, Txt("DescriptionWindow/currentCharacterName"));

        DescriptionWindow window = Scenes.Find<DescriptionWindow>("Canvas/DescriptionWindow");
        window.SetImportantMessage("Watch out");
        Engine.Frame();
        Assert.Equal("Watch out", Txt("DescriptionWindow/descriptionText"));
        window.SetImportantMessage("");
        GameObject button = new GameObject("Button");
        button.AddComponent<BoxCollider>();
        button.transform.position = new Vector3(11, 5, 11);
        foreach (string name in new[] { "Attack", "Move" })
        {
            button.tag = name + "Button";
            Scenes.PointAt(button.transform.position);
            Engine.Frame();
            Assert.StartsWith("Description: \n" + name + ": Press this button", Txt("DescriptionWindow/descriptionText"));
        }
    }

    /// <summary>
    /// Cell (5, 1) is blocked before Move and must be drawn as None. Every cell of the 10×10 grid
    /// is checked: it is marked Move exactly when FindPath's cost is within maxMoveDistance and no
    /// entity stands on it. The nearest minion's cell is drawn Invalid. Clicking (9, 9), which is
    /// not a Move tile, leaves the hero in place and the state at MoveInput.
    /// </summary>
    [Fact]
    public void MoveMarksReachableTilesAndWalksTheHeroAlongThePath()
    {
        EnterLevel();
        Entity hero = L.selectedCharacter;
        Vector2 start = Cell(hero);
        L.pathfinding.GetNode(5, 1).SetIsWalkable(false);
        Buttons.Move();
        Engine.Frame();
        List<Vector2> moves = Scenes.Tiles(Look.Move);
        for (int x = 0; x < 10; x++)
        {
            for (int y = 0; y < 10; y++)
            {
                L.pathfinding.FindPath((int)start.x, (int)start.y, x, y, out _, out int cost);
                bool free = L.validPositions.GetGridObject(x, y).GetEntity() == null;
                Assert.Equal(cost <= hero.maxMoveDistance && free, moves.Contains(new Vector2(x, y)));
            }
        }
        Assert.Contains(Cell(NearestMinion(hero)), Scenes.Tiles(Look.Invalid));
        Assert.Contains(new Vector2(5, 1), Scenes.Tiles(Look.None));

        Scenes.ClickTile(9, 9);
        Assert.Equal(State.MoveInput, Lc.levelState);
        Assert.Equal(Centre(start), hero.transform.position);

        // The target is the reachable tile farthest from the hero. path[0] is the starting centre,
        // as the pathfinding test shows. After 0.3 s the distances to path[0] and path[1] add up
        // to 2, one cell's length, so the hero lies between the two. Its distance from path[0]
        // (0.5 to 1.5) shows it moves gradually rather than jumping. Once it arrives, it occupies
        // the target cell and the turn passes to the minion in Turns[1].
        Vector2 target = moves.OrderByDescending(t => Steps(Centre(t), hero.GetPosition())).First();
        L.pathfinding.FindPath(hero.GetPosition(), Centre(target), out List<Vector3> path, out _);
        Scenes.ClickTile((int)target.x, (int)target.y);
        Engine.Run(0.3f);
        Vector3 at = hero.transform.position;
        Assert.InRange(Vector3.Distance(at, path[0]) + Vector3.Distance(at, path[1]), 1.999f, 2.001f);
        Assert.InRange(Vector3.Distance(at, path[0]), 0.5f, 1.5f);
        Scenes.RunWhile(() => Lc.levelState == State.Moving, 10);
        Assert.Equal(Centre(target), hero.transform.position);
        Assert.Equal(hero, L.validPositions.GetGridObject(Centre(target)).GetEntity());
        Assert.NotEqual(hero, L.selectedCharacter);
        Assert.Equal(State.EnemyAction, Lc.levelState);
    }

    /// <summary>
    /// The minion loses exactly normalAttack from its 80 health, the hero is left with 10 mana, and
    /// the hero turns to face the minion within 1°. The turn passes between 6.9 and 7.1 s after the
    /// click. Later, after one skipped turn, another hero hits a minion set to 1 health. The minion
    /// must die, free its cell and set isNotAlive.
    /// </summary>
    [Fact]
    public void AttackDamagesAnEnemyInRangeAndKillsAWeakOne()
    {
        EnterLevel();
        Entity hero = L.selectedCharacter, minion = NearestMinion(hero);
        Buttons.Attack();
        Engine.Frame();
        ClickOn(minion);
        Assert.Equal(80 - hero.normalAttack, minion.currentHealth);
        Assert.Equal(10, hero.currentMana);
        Assert.InRange(Vector3.Angle(hero.transform.forward, minion.transform.position - hero.transform.position), 0f, 1f);
        Engine.Run(6.9f);
        Assert.Equal(hero, L.selectedCharacter);
        Engine.Run(0.2f);
        Assert.NotEqual(hero, L.selectedCharacter);

        NextHero();
        Buttons.Rotate();
        Engine.Frame();
        NextHero();
        hero = L.selectedCharacter;
        minion = NearestMinion(hero);
        minion.currentHealth = 1;
        Buttons.Attack();
        Engine.Frame();
        ClickOn(minion);
        Engine.Frame();
        Assert.False(minion.alive);
        Assert.Null(L.validPositions.GetGridObject(minion.GetPosition()).GetEntity());
        Assert.True(minion.GetComponent<Animator>().GetBool(Animator.StringToHash("isNotAlive")));
    }

    /// <summary>
    /// Rotate hands the turn to the first minion. No hero is hurt at 1.9 s, and by 2.1 s exactly
    /// one is, by normalAttack. That hero is at the smallest Steps among all heroes (ties allowed),
    /// and the minion ends with 0 mana. With every minion dead, the henchman is the only enemy
    /// left. It moves exactly maxMoveDistance cells and ends that many cells closer to the nearest
    /// hero.
    /// </summary>
    [Fact]
    public void EnemyAttacksTheNearestHeroInRangeOrWalksTowardIt()
    {
        EnterLevel();
        List<Entity> heroes = Heroes;
        Buttons.Rotate();
        Engine.Frame();
        Entity minion = L.selectedCharacter;
        Engine.Run(1.9f);
        Assert.All(heroes, h => Assert.Equal(h.maxHealth, h.currentHealth));
        Engine.Run(0.2f);
        Entity hit = heroes.Single(h => h.currentHealth < h.maxHealth);
        Assert.Equal(hit.maxHealth - minion.normalAttack, hit.currentHealth);
        Assert.Equal(heroes.Min(h => Steps(h.GetPosition(), minion.GetPosition())), Steps(hit.GetPosition(), minion.GetPosition()));
        Assert.Equal(0, minion.currentMana);

        foreach (Entity m in Turns.Where(e => e.tag == "Minion"))
        {
            m.alive = false;
        }
        Engine.Run(7.1f);
        // Each Rotate gives up one hero's turn, and dead minions are passed over, so the loop
        // stops at the henchman.
        while (!L.selectedCharacter.isEnemy)
        {
            Buttons.Rotate();
            Engine.Frame();
        }
        Entity henchman = L.selectedCharacter;
        Vector3 from = henchman.GetPosition();
        Entity nearest = heroes.OrderBy(h => Steps(h.GetPosition(), from)).First();
        Scenes.RunWhile(() => L.selectedCharacter == henchman, 10);
        Assert.Equal(henchman.maxMoveDistance, Steps(from, henchman.transform.position));
        Assert.Equal(Steps(from, nearest.GetPosition()) - henchman.maxMoveDistance, Steps(henchman.GetPosition(), nearest.GetPosition()));
    }

    /// <summary>
    /// With Turns[1] dead, skipping from Turns[0] lands on the hero at Turns[2] and waits for
    /// buttons. The next skip reaches the minion at Turns[3], which starts an enemy action.
    /// </summary>
    [Fact]
    public void SkipPassesTheTurnToTheNextLivingEntity()
    {
        EnterLevel();
        Entity next = Turns[2];
        Turns[1].alive = false;
        Buttons.Rotate();
        Engine.Frame();
        Assert.Equal(next, L.selectedCharacter);
        Assert.Equal(State.ButtonInput, Lc.levelState);
        Buttons.Rotate();
        Engine.Frame();
        Assert.Equal("Minion", L.selectedCharacter.tag);
        Assert.Equal(State.EnemyAction, Lc.levelState);
    }

    /// <summary>
    /// When every entity on one side is dead, the next Rotate ends the level. It loads only that
    /// side's pop-up and sets Win or Lose.
    /// </summary>
    [Theory]
    [InlineData(true, "WinningPopUp", "LosingPopUp")]
    [InlineData(false, "LosingPopUp", "WinningPopUp")]
    public void NextTurnWithOneSideDeadShowsItsPopUp(bool enemiesDie, string shown, string notShown)
    {
        EnterLevel();
        foreach (Entity e in Turns.Where(e => e.isEnemy == enemiesDie))
        {
            e.alive = false;
        }
        Buttons.Rotate();
        Engine.Frame();
        Assert.True(SceneManager.GetSceneByName(shown).isLoaded);
        Assert.False(SceneManager.GetSceneByName(notShown).isLoaded);
        Assert.Equal(enemiesDie ? State.Win : State.Lose, Lc.levelState);
    }

    /// <summary>
    /// The hovered Move tile turns to Highlight and goes back to Move once the pointer leaves.
    /// After Rotate the camera sits at the new entity's position plus targetOffset. The middle
    /// mouse button drops the follow target, and Space points it back at the selected character.
    /// </summary>
    [Fact]
    public void HoveredTileIsHighlightedAndTheCameraFollowsTheTurn()
    {
        EnterLevel();
        Buttons.Move();
        Engine.Frame();
        Vector2 move = Scenes.Tiles(Look.Move)[0];
        Scenes.PointAt(Centre(move));
        Engine.Frame();
        Assert.Equal(Look.Highlight, TileAt(move).tilemapSprite);
        Scenes.PointAt(Centre(new Vector2(9, 9)));
        Engine.Frame();
        Assert.Equal(Look.Move, TileAt(move).tilemapSprite);
        Assert.Equal(Look.Highlight, TileAt(new Vector2(9, 9)).tilemapSprite);

        RTS_Camera camera = Scenes.Find<RTS_Camera>("RTS_Camera");
        Buttons.Rotate();
        Engine.Frame();
        Assert.Equal(L.selectedCharacter.transform.position + camera.targetOffset, camera.transform.position);
        Engine.Press(KeyCode.Mouse2);
        Engine.Frame();
        Assert.Null(camera.targetFollow);
        Engine.Press(KeyCode.Space);
        Engine.Frame();
        Assert.Equal(L.selectedCharacter.transform, camera.targetFollow);
    }

    /// <summary>
    /// The grid is 5×5 cells of size 2 at the origin. With (1,0) and (1,1) blocked, the way from
    /// (0,0) to (2,0) runs up to row 2 and back down: 7 nodes, cost 6. Centres run from (1,0,1) to
    /// (5,0,1), and the path avoids the column-1 centres at x = 3. Blocking (3,4) and (4,3) walls
    /// in (4,4), so the result is null with cost int.MaxValue. Cells outside the grid are
    /// unwalkable. The world point (11,0,1) falls in cell (5,0), outside, so no path is found.
    /// </summary>
    [Fact]
    public void PathfindingGoesAroundBlocksAndFindsNothingWalledInOrOutside()
    {
        Pathfinding p = new Pathfinding(5, 5, 2, Vector3.zero);
        p.GetNode(1, 0).SetIsWalkable(false);
        p.GetNode(1, 1).SetIsWalkable(false);
        p.FindPath(0, 0, 2, 0, out List<Vector3> path, out int cost);
        Assert.Equal(6, cost);
        Assert.Equal(7, path.Count);
        Assert.Equal(new Vector3(1, 0, 1), path[0]);
        Assert.Equal(new Vector3(5, 0, 1), path[6]);
        Assert.DoesNotContain(new Vector3(3, 0, 1), path);
        Assert.DoesNotContain(new Vector3(3, 0, 3), path);

        p.GetNode(3, 4).SetIsWalkable(false);
        p.GetNode(4, 3).SetIsWalkable(false);
        p.FindPath(0, 0, 4, 4, out path, out cost);
        Assert.Null(path);
        Assert.Equal(int.MaxValue, cost);

        Assert.False(p.IsWalkable(-1, 0));
        Assert.False(p.IsWalkable(5, 5));
        Assert.False(p.GetNode(5, 5).isWalkable);
        p.FindPath(Vector3.zero, new Vector3(11, 0, 1), out path, out _);
        Assert.Null(path);
    }

    /// <summary>
    /// With Turns[1] and Turns[2] dead, repeated NextEntity calls visit the living in turn order
    /// and wrap back to the first. Whenever a hero is selected, it is also Heroes[0].
    /// </summary>
    [Fact]
    public void NextEntitySkipsTheDeadAndKeepsTheHeroWindowsOnTheSelectedHero()
    {
        EnterLevel();
        Turns[1].alive = false;
        Turns[2].alive = false;
        List<Entity> living = Turns.Where(e => e.alive).ToList();
        foreach (Entity expected in living.Skip(1).Append(living[0]))
        {
            L.NextEntity();
            Assert.Equal(expected, L.selectedCharacter);
            if (!expected.isEnemy)
            {
                Assert.Equal(expected, Heroes[0]);
            }
        }
    }
}
