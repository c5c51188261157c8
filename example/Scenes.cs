/*
 * Builds every scene of the build in code under the names and build indices the game loads them
 * by. Each builder creates objects whose names, parent paths and tags the game's scripts and the
 * driver look up, such as "Canvas/Slot 0/New". Within a builder, objects and components are added
 * in the order their Starts expect to find one another. The same class offers input helpers for
 * the driver: Click and Find work on object paths, PointAt, ClickAt and ClickTile turn world
 * points or tiles into mouse clicks, RunWhile advances frames under a cap, and Tiles reads the
 * level's tile looks. Set writes a field by reflection the way a scene file would.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RTS_Cam;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The build scenes, filled with the objects and components that the scripts look up by name and
/// tag, in the order their Starts need: what the engine's scene files would hold.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Seven timeline slot names. LevelScene gives slot i the icon "characterIcon" + (i + 1), so
    /// index 0 holds characterIcon1.
    /// </summary>
    public static readonly string[] Backgrounds =
    {
        "currentCharacterBackground", "firstNextCharacterBackground", "secondNextCharacterBackground",
        "thirdNextCharacterBackground", "forthNextCharacterBackground", "fifthNextCharacterBackground",
        "sixthNextCharacterBackground"
    };

    /// <summary>
    /// Build indices 0 to 9. MainMenu is index 0, Level 1 is index 1 and the teaser is index 2.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("MainMenu", 0, MainMenuScene);
        Engine.RegisterScene("Level 1", 1, LevelScene);
        Engine.RegisterScene("GameTeaser", 2, TeaserScene);
        // Each overlay is its own scene, with a canvas holding a ButtonHandler and its buttons.
        // The lambda names the handler method that each button calls.
        Engine.RegisterScene("TutorialPopUp", 3, () => Overlay(("Close", h => h.BackSceneOverlay())));
        Engine.RegisterScene("ConfirmDelete", 4, () => Overlay(("Yes", h => h.DeleteGame()), ("No", h => h.BackSceneOverlay())));
        Engine.RegisterScene("ConfirmBackToMainMenu", 5, () => Overlay(("Yes", h => h.MainMenuConfirmed()), ("No", h => h.BackSceneOverlay())));
        Engine.RegisterScene("WinningPopUp", 6, () => Overlay(("Main Menu", h => h.MainMenuConfirmed())));
        Engine.RegisterScene("LosingPopUp", 7, () => Overlay(("Main Menu", h => h.MainMenuConfirmed())));
        Engine.RegisterScene("Test Meldetec", 8, () => new GameObject("Test Meldetec"));
        Engine.RegisterScene("Quaberex test", 9, () => new GameObject("Quaberex test"));
    }

    /// <summary>Sets a public or [SerializeField] field, as the scene file would; another field throws.</summary>
    public static void Set(object target, string field, object value)
    {
        // Instance fields only, public or not. A name that matches no such field leaves info null,
        // so the next line throws a NullReferenceException rather than the ArgumentException.
        FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // Public fields and fields marked SerializeField are the ones Unity serializes, so only
        // those may be set.
        if (!info.IsPublic && !info.IsDefined(typeof(SerializeField))) throw new ArgumentException(field + " is not serialized");
        info.SetValue(target, value);
    }

    public static Transform Obj(string name, Transform parent)
    {
        GameObject o = new GameObject(name);
        // With worldPositionStays false the child keeps its local defaults, so it sits at its
        // parent's position.
        if (parent != null) o.transform.SetParent(parent, false);
        return o.transform;
    }

    public static Transform Ui(string name, Transform parent)
    {
        GameObject o = new GameObject(name, typeof(RectTransform));
        if (parent != null) o.transform.SetParent(parent, false);
        return o.transform;
    }

    public static T Ui<T>(string name, Transform parent) where T : Component => Ui(name, parent).gameObject.AddComponent<T>();

    /// <summary>A click on a button: its listeners run when it is interactable.</summary>
    public static void Click(string path)
    {
        Button button = GameObject.Find(path).GetComponent<Button>();
        // A click on a button that is not interactable does nothing and reports nothing, for
        // example Load on an empty slot.
        if (button.interactable) button.onClick.Invoke();
    }

    public static T Find<T>(string path) => GameObject.Find(path).GetComponent<T>();

    /// <summary>Puts the mouse over a world point, as seen by the main camera.</summary>
    public static void PointAt(Vector3 world)
    {
        // Camera.main is the camera tagged MainCamera, which in the level is the RTS_Camera
        // object.
        Engine.SetMousePosition(Camera.main.WorldToScreenPoint(world));
    }

    private static void MainMenuScene()
    {
        Transform canvas = Ui("Canvas", null);
        ButtonHandler handler = Ui<ButtonHandler>("ButtonHandler", canvas);
        Ui<Button>("Menu", canvas);
        Transform ui = Ui("MainMenuUI", canvas);
        ui.gameObject.SetActive(false);
        canvas.gameObject.AddComponent<MainMenu>().mainMenuUI = ui.gameObject;
        for (int i = 0; i < 3; i++)
        {
            // A copy per iteration is needed because the lambdas capture it. The for variable i is
            // shared across iterations, so every closure would otherwise see 3.
            int slot = i;
            Transform slotUi = Ui("Slot " + i, canvas);
            foreach ((string name, string tag, Action action) in new (string, string, Action)[]
                     {
                         ("New", "NewButton", () => handler.StartPlaying(slot)),
                         ("Load", "LoadButton", () => handler.StartPlaying(slot)),
                         ("Delete", "DeleteButton", () => handler.DeleteButton(slot))
                     })
            {
                Button button = Ui<Button>(name, slotUi);
                button.tag = tag;
                // The tuple holds a System.Action, while AddListener takes a UnityAction, so the
                // action is wrapped in a lambda.
                button.onClick.AddListener(() => action());
                NewLoadDeleteInteractability interactability = button.gameObject.AddComponent<NewLoadDeleteInteractability>();
                interactability.gameStateNumber = slot;
                interactability.button = button;
            }
        }
        Ui<Button>("Quit", canvas).onClick.AddListener(handler.Quit);
    }

    private static void TeaserScene()
    {
        Transform video = Obj("Video", null);
        // The 3-second length is the one Program waits out with 3.5 seconds of frames.
        video.gameObject.AddComponent<VideoPlayer>().length = 3;
        video.gameObject.AddComponent<LoadSceneAfterVideoEnded>();
        Button skip = Ui<Button>("Skip", null);
        skip.onClick.AddListener(skip.gameObject.AddComponent<SkipPlaying>().SkipScene);
    }

    /// <summary>
    /// Each overlay gets its own ButtonHandler, and every button's lambda is called with that
    /// scene's handler.
    /// </summary>
    private static void Overlay(params (string button, Action<ButtonHandler> action)[] buttons)
    {
        Transform canvas = Ui("Canvas", null);
        ButtonHandler handler = Ui<ButtonHandler>("ButtonHandler", canvas);
        foreach ((string name, Action<ButtonHandler> action) in buttons)
        {
            Ui<Button>(name, canvas).onClick.AddListener(() => action(handler));
        }
    }

    /// <summary>
    /// Level 1 on a 10 x 10 grid of 2-unit tiles: the heroes on the first row, two minions close
    /// by and the henchman in the far corner.
    /// </summary>
    private static void LevelScene()
    {
        // Arguments are world x and z. On the level's 2-unit grid from the origin, Grid.GetXZ puts
        // (3, 1) in tile (1, 0) and (17, 17) in tile (8, 8).
        Transform entities = Obj("Entities", Obj("Level 1", null));
        EntityObject(entities, "Igneos", "Igneos", 1, 1);
        EntityObject(entities, "Volta", "Volta", 3, 1);
        EntityObject(entities, "Kadal", "Kadal", 5, 1);
        EntityObject(entities, "Terbis", "Terbis", 7, 1);
        EntityObject(entities, "Minion 1", "Minion", 3, 5);
        EntityObject(entities, "Minion 2", "Minion", 7, 5);
        EntityObject(entities, "Henchman", "Henchman", 17, 17);

        // The box spans 0 to 20 on x and z with its top at y = 0, covering the 10 x 10 grid of
        // 2-unit tiles. Mouse rays that miss every entity land on it.
        BoxCollider ground = Obj("Ground", null).gameObject.AddComponent<BoxCollider>();
        ground.center = new Vector3(10, -0.5f, 10);
        ground.size = new Vector3(20, 1, 20);

        Transform cameraObject = Obj("RTS_Camera", null);
        cameraObject.gameObject.tag = "MainCamera";
        // The camera sits above the grid's centre (10, 10), pitched 90 degrees to look straight
        // down.
        cameraObject.SetPositionAndRotation(new Vector3(10, 20, 10), Quaternion.Euler(90, 0, 0));
        cameraObject.gameObject.AddComponent<Camera>().orthographicSize = 12;
        cameraObject.gameObject.AddComponent<RTS_Camera>().targetOffset = new Vector3(0, 20, 0);

        Transform canvas = Ui("Canvas", null);
        Window(canvas, "GamePad", CharacterWindow.WindowType.MAIN);
        Window(canvas, "MainWindow", CharacterWindow.WindowType.MAIN);
        Window(canvas, "SideWindow1", CharacterWindow.WindowType.SIDE1);
        Window(canvas, "SideWindow2", CharacterWindow.WindowType.SIDE2);
        Window(canvas, "SideWindow3", CharacterWindow.WindowType.SIDE3);
        Transform description = Ui("DescriptionWindow", canvas);
        Transform timeline = Ui("Timeline", description);
        // One background and icon per slot, seven in all, matching the seven names in Backgrounds.
        for (int i = 0; i < 7; i++)
        {
            Ui<Image>("characterIcon" + (i + 1), Ui(Backgrounds[i], timeline));
        }
        Ui<Text>("descriptionText", description);
        Ui<Text>("currentCharacterName", description);
        description.gameObject.AddComponent<DescriptionWindow>();

        Transform greyFilter = Ui("GreyFilter", canvas);
        greyFilter.gameObject.SetActive(false);
        ButtonHandler handler = Ui<ButtonHandler>("ButtonHandler", canvas);
        handler.mixer = new AudioMixer();
        handler.greyFilter = greyFilter.gameObject;
        Ui<Button>("Menu", canvas);

        // These two come last, once the entities and the UI they may look up already exist.
        Obj("GameHandler", null).gameObject.AddComponent<GameHandler>();
        Obj("LevelController", null).gameObject.AddComponent<LevelController>();
    }

    private static void EntityObject(Transform entities, string name, string tag, float x, float z)
    {
        GameObject o = Obj(name, entities).gameObject;
        o.tag = tag;
        o.transform.position = new Vector3(x, 0, z);
        o.AddComponent<Entity>();
        o.AddComponent<Animator>();
        o.AddComponent<EntityMovementAnimationController>();
        o.AddComponent<twoDimensionalAnimationStateController>();
        // Centre 1 with height 2 makes the box span y 0 to 2, standing on the ground box.
        BoxCollider box = o.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(1, 2, 1);
        o.AddComponent<AudioSource>();
        o.AddComponent<AnimationSounds>();
        Obj("DyingAudio", o.transform).gameObject.AddComponent<AudioSource>();
        Obj("HitAudio", o.transform).gameObject.AddComponent<AudioSource>();
        Transform bar = Ui("HealthBar", o.transform);
        // 2.5 units up places the bar above the top of the entity's 2-unit collider.
        bar.localPosition = new Vector3(0, 2.5f, 0);
        Image fill = Ui<Image>("bar", bar);
        Ui<Image>("background", bar);
        // Goes through Set, which accepts forgroundImage only if it is public or marked
        // SerializeField.
        Set(bar.gameObject.AddComponent<HealthBar>(), "forgroundImage", fill);
    }

    private static void Window(Transform canvas, string name, CharacterWindow.WindowType type)
    {
        Transform window = Ui(name, canvas);
        Ui<Image>("bar", Ui("playerHealthBar", window));
        Ui<Image>("bar", Ui("playerExperienceBar", window));
        // GamePad gets an icon under a clipping mask and two inventory slots. Every other window
        // gets a plain icon and a name text.
        if (name == "GamePad")
        {
            Ui<Image>("characterIconImage", Ui("clippingMask", Ui("characterIcon", window)));
            Transform inventory = Ui("inventory", window);
            Ui<Image>("item1Image", Ui("slot1Button", inventory));
            Ui<Image>("item2Image", Ui("slot2Button", inventory));
        }
        else
        {
            Ui<Image>("characterIcon", window);
            Ui<Text>("playerNameText", window);
        }
        window.gameObject.AddComponent<CharacterWindow>().windowType = type;
    }

    /// <summary>The level's tiles whose own look is the given one, as (x, y).</summary>
    public static List<Vector2> Tiles(Tilemap.TilemapObject.TilemapSprite look)
    {
        Grid<Tilemap.TilemapObject> grid = GameInit.gameController.levelController.level.tilemap.GetGrid();
        List<Vector2> tiles = new List<Vector2>();
        for (int x = 0; x < grid.GetWidth(); x++)
            for (int y = 0; y < grid.GetHeight(); y++)
                if (grid.GetGridObject(x, y).tempSprite == look) tiles.Add(new Vector2(x, y));
        return tiles;
    }

    /// <summary>A left click on the centre of a tile of the level's 2-unit grid, and the frame that reads it.</summary>
    public static void ClickTile(int x, int y)
    {
        // Tile (x, y) has its centre at x * 2 + 1, matching Grid.GetWorldPosition with cell size 2
        // and origin zero; tile (2, 3) gives (5, 0, 7).
        ClickAt(new Vector3(x * 2 + 1, 0, y * 2 + 1));
    }

    /// <summary>A left click on a world point, and the frame that reads it.</summary>
    public static void ClickAt(Vector3 world)
    {
        PointAt(world);
        // The press is made first so that the frame that follows can read it.
        Engine.Press(KeyCode.Mouse0);
        Engine.Frame();
    }

    /// <summary>Runs frames while the condition holds, for at most the given game seconds.</summary>
    public static void RunWhile(Func<bool> condition, float seconds)
    {
        // The condition is checked before every frame, so no frame runs if it is already false.
        // Each frame adds 1/60 of a second, so 10 seconds allows at most 600 frames.
        for (float t = 0; t < seconds && condition(); t += 1f / 60) Engine.Frame();
    }
}
