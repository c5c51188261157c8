/*
 * Exercises gameplay and UI components in isolation. Each test builds bare GameObjects, fills the
 * fields each component reads, and drives simulated input, clicks and time through the shared test
 * helpers. It then checks positions, text and stats. The private helpers at the top build a
 * downward-facing camera, collider boxes, preset character stats and HUD bars, and compare vectors
 * and rotations with a tolerance, so the tests reuse them instead of repeating that setup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using RTS_Cam;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;

public class WidgetTests : GameTest
{
    /// <summary>
    /// Places the camera 20 units above the origin, pitched 90 degrees so it looks straight down at
    /// the ground the tests click on; the MainCamera tag is what lets Camera.main find it.
    /// </summary>
    private static Camera MainCamera()
    {
        GameObject o = new GameObject("Main Camera");
        o.tag = "MainCamera";
        o.transform.SetPositionAndRotation(new Vector3(0, 20, 0), Quaternion.Euler(90, 0, 0));
        return o.AddComponent<Camera>();
    }

    /// <summary>
    /// Creates an object whose only component is a box collider, giving clicks a surface to hit;
    /// the position is the box centre, so a ground at y -0.5 with height 1 has its top at y 0.
    /// </summary>
    private static GameObject Box(string name, Vector3 at, Vector3 size)
    {
        GameObject o = new GameObject(name);
        o.transform.position = at;
        o.AddComponent<BoxCollider>().size = size;
        return o;
    }

    /// <summary>
    /// Accepts vectors within 0.001 units, since movement over simulated time builds up float
    /// error; on failure the message shows both vectors.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
    }

    /// <summary>
    /// Compares rotations by where they send the forward and up axes rather than by components, so
    /// q and -q, which are the same rotation, count as equal.
    /// </summary>
    private static void Near(Quaternion expected, Quaternion actual)
    {
        Near(expected * Vector3.forward, actual * Vector3.forward);
        Near(expected * Vector3.up, actual * Vector3.up);
    }

    /// <summary>
    /// Health is 30 of 40 and XP is 9 of 10 at level 1, so a single experience point is enough to
    /// reach the next level.
    /// </summary>
    private static CharacterStats Stats(string name)
    {
        CharacterStats s = new GameObject(name).AddComponent<CharacterStats>();
        s.currentHealth = 30;
        s.maxHealth = 40;
        s.currentXP = 9;
        s.maxXP = 10;
        s.currentLevel = 1;
        return s;
    }

    private static UI_Bar Bar(CharacterStats stats, EnumScript.StatType type)
    {
        // The bar is created with a RectTransform up front so the cast below succeeds; its width
        // of 200 is the full-bar width that the later expected widths are fractions of.
        UI_Bar bar = new GameObject(type + "Bar", typeof(RectTransform)).AddComponent<UI_Bar>();
        ((RectTransform)bar.transform).sizeDelta = new Vector2(200, 20);
        bar.barType = type;
        bar.connectedCharacter = stats.gameObject;
        // The fill image and the text label are bare objects that the bar writes its width and
        // text into; Shown and Width read those values back.
        bar.visualBarPart = new GameObject("Fill").AddComponent<Image>().gameObject;
        bar.visualTextPart = new GameObject("Text").AddComponent<TextMeshProUGUI>().gameObject;
        return bar;
    }

    private static string Shown(UI_Bar bar) => bar.visualTextPart.GetComponent<TextMeshProUGUI>().text;

    private static float Width(UI_Bar bar) => bar.visualBarPart.GetComponent<RectTransform>().sizeDelta.x;

    [Fact]
    public void WidgetPlayerMovementWalksToGridPointOrLogsObstacleAndOutOfBound()
    {
        MainCamera();
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(12, 1, 12));
        GameObject player = new GameObject("Player");
        player.transform.position = new Vector3(0, 1, 0);
        player.AddComponent<PlayerMovement>();

        // The click at (4.2, 0, 1.1) is expected to resolve to the point (4, 1, 2), keeping the
        // player's height of 1; the straight-line distance from the start is sqrt(16 + 4), about
        // 4.47.
        Scenes.ClickAt(new Vector3(4.2f, 0, 1.1f));
        Engine.Run(0.1f);
        // After 0.1 seconds the player has covered 1.5 units toward the target, a speed of 15
        // units per second, so the next 0.5 seconds (7.5 more units) is enough to arrive exactly.
        Near(new Vector3(0, 1, 0) + new Vector3(4, 0, 2).normalized * 1.5f, player.transform.position);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(4, 1, 2), player.transform.position);

        // A thin rock is placed near the route to the first click, which is expected to be refused
        // with an obstacle message. The second click at x 8 lies outside the ground, which spans
        // -6 to 6 on x and z, and is refused as out of bound.
        Box("Rock", new Vector3(4.45f, 1, -1), new Vector3(0.2f, 2, 0.2f));
        Scenes.ClickAt(new Vector3(4, 0, -4));
        Scenes.ClickAt(new Vector3(8, 0, 0));
        Engine.Run(0.5f);
        // Neither refused click moves the player.
        Assert.Equal(new Vector3(4, 1, 2), player.transform.position);
        Assert.Equal(new[] { "obstacle detected", "out of bound" }, Engine.log);
    }

    [Fact]
    public void WidgetCharactermovementSnapsToCellUnlessStopped()
    {
        MainCamera();
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(12, 1, 12));
        Charactermovement mover = new GameObject("Hero").AddComponent<Charactermovement>();

        // This mover is expected to jump at once rather than walk, with both clicked coordinates
        // rounded up, 4.2 to 5 and 1.1 to 2, at height 1.
        Scenes.ClickAt(new Vector3(4.2f, 0, 1.1f));
        Assert.Equal(new Vector3(5, 1, 2), mover.transform.position);
        // Quaternion (0, 0, -1, 0) is a half turn about the z axis, here compared exactly by
        // components.
        Assert.Equal(new Quaternion(0, 0, -1, 0), mover.transform.rotation);

        // With nowMoving cleared, clicks are expected to be ignored, so the hero stays on its
        // cell.
        mover.nowMoving = false;
        Scenes.ClickAt(new Vector3(-3, 0, -3));
        Assert.Equal(new Vector3(5, 1, 2), mover.transform.position);
    }

    [Fact]
    public void WidgetCamerasFollowMoveDragFocusAndTilt()
    {
        Camera cam = MainCamera();
        cam.gameObject.AddComponent<CameraClickAndDrag>();
        cam.gameObject.AddComponent<TargetSelector>().targetsTag = "Target";
        RTS_Camera rts = cam.GetComponent<RTS_Camera>();
        rts.targetOffset = new Vector3(0, 20, 0);
        DemoScene demo = new GameObject("Demo").AddComponent<DemoScene>();
        demo.btn45 = new GameObject("45").AddComponent<Button>();
        demo.btn90 = new GameObject("90").AddComponent<Button>();
        GameObject player = new GameObject("Player");
        GameObject follower = new GameObject("Follower");
        follower.transform.position = new Vector3(0, 5, -10);
        follower.AddComponent<CameraController>().player = player;
        GameObject carried = new GameObject("Carried");
        carried.transform.position = new Vector3(0, 3, -4);
        CharacterController mover = player.AddComponent<CharacterController>();
        mover.Camera = carried;
        mover.moveWithCharacter = true;

        // Vertical 1 for 2 seconds moves the player 3 units forward, 1.5 units per second. The
        // follower keeps its (0, 5, -10) offset from the player, and the carried object moves by
        // the same 3 units.
        Engine.SetAxis("Vertical", 1);
        Engine.Run(2);
        Near(new Vector3(0, 0, 3), player.transform.position);
        Near(new Vector3(0, 5, -7), follower.transform.position);
        Near(new Vector3(0, 3, -1), carried.transform.position);
        Engine.SetAxis("Vertical", 0);
        // Horizontal 1 for 0.75 seconds turns the player 90 degrees, 120 degrees per second. The
        // carried object turns with it and swings about the player: its (0, 3, -4) offset becomes
        // (-4, 3, 0), so it ends at (0, 0, 3) + (-4, 3, 0).
        Engine.SetAxis("Horizontal", 1);
        Engine.Run(0.75f);
        Near(Quaternion.Euler(0, 90, 0), player.transform.rotation);
        Near(Quaternion.Euler(0, 90, 0), carried.transform.rotation);
        Near(new Vector3(-4, 3, 3), carried.transform.position);
        Engine.SetAxis("Horizontal", 0);
        // Forward now points along +x, so another 2 seconds at 1.5 units per second takes the
        // player from (0, 0, 3) to (3, 0, 3).
        Engine.SetAxis("Vertical", 1);
        Engine.Run(2);
        Near(new Vector3(3, 0, 3), player.transform.position);
        Engine.SetAxis("Vertical", 0);

        // A middle-button drag of (192, 108) pixels over three frames is expected to pan the
        // camera 0.2 units on both x and z, leaving its height at 20.
        Engine.SetMousePosition(new Vector3(100, 100, 0));
        Engine.Press(KeyCode.Mouse2, true);
        Engine.Frame();
        Engine.SetMousePosition(new Vector3(292, 208, 0));
        Engine.Frame();
        Engine.Release(KeyCode.Mouse2);
        Engine.Frame();
        Near(new Vector3(0.2f, 20, 0.2f), cam.transform.position);

        // Only objects carrying targetsTag are followed: clicking the tagged box sets
        // targetFollow, and clicking the untagged box at (-4, 0, 0) clears it.
        GameObject target = Box("Target", new Vector3(4, 0, 0), Vector3.one);
        target.tag = "Target";
        Box("Other", new Vector3(-4, 0, 0), Vector3.one);
        Scenes.ClickAt(target.transform.position);
        Assert.Same(target.transform, rts.targetFollow);
        Scenes.ClickAt(new Vector3(-4, 0, 0));
        Assert.Null(rts.targetFollow);

        // The tilt buttons replace only the pitch, keeping the 30 degree yaw set here.
        cam.transform.rotation = Quaternion.Euler(60, 30, 0);
        demo.btn45.onClick.Invoke();
        Near(Quaternion.Euler(45, 30, 0), cam.transform.rotation);
        demo.btn90.onClick.Invoke();
        Near(Quaternion.Euler(90, 30, 0), cam.transform.rotation);
    }

    [Fact]
    public void WidgetHudBarsShowStatsAndKeysCycleCharactersAndChangeStats()
    {
        CharacterStats[] c = { Stats("Fire"), Stats("Lightning"), Stats("Water"), Stats("Earth") };
        UI_Bar hp = Bar(c[0], EnumScript.StatType.health), xp = Bar(c[0], EnumScript.StatType.xp);
        GameObject hud = new GameObject("HUD");
        // The HUD stays inactive while its fields are filled, because Unity defers Awake and
        // OnEnable of a component added to an inactive object until it is activated; the
        // controller therefore starts with every reference set.
        hud.SetActive(false);
        UI_Controller controller = hud.AddComponent<UI_Controller>();
        controller.mainHPbar = hp.gameObject;
        controller.mainXPbar = xp.gameObject;
        controller.fireCharacter = c[0].gameObject;
        controller.lightningCharacter = c[1].gameObject;
        controller.waterCharacter = c[2].gameObject;
        controller.earthCharacter = c[3].gameObject;
        controller.objectivesObject = new GameObject("Objectives").AddComponent<TextMeshProUGUI>().gameObject;
        hud.SetActive(true);

        // Bar width is 200 times the stat ratio: health 30/40 gives 150 and XP 9/10 gives 180. The
        // text shows the current value, a positioned separator, then the maximum; health fills red
        // and XP fills green.
        Engine.Frame();
        Assert.Equal(150f, Width(hp));
        Assert.Equal(" 30 <pos=15%>| 40", Shown(hp));
        Assert.Equal(new Color(1, 0, 0, 1), hp.visualBarPart.GetComponent<Image>().color);
        Assert.Equal(180f, Width(xp), 3);
        Assert.Equal(" 9 <pos=10%>| 10", Shown(xp));
        Assert.Equal(new Color(0, 1, 0, 1), xp.visualBarPart.GetComponent<Image>().color);

        // D is expected to cost one health (29/40, width 145). E adds one XP and fills the
        // 10-point bar, so the character reaches level 2 with 0 of a new 15-point maximum.
        Engine.Press(KeyCode.D);
        Engine.Press(KeyCode.E);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(145f, Width(hp));
        Assert.Equal(" 29 <pos=15%>| 40", Shown(hp));
        Assert.Equal((2, 0, 15), (c[0].currentLevel, c[0].currentXP, c[0].maxXP));
        Assert.Equal(" 0 <pos=10%>| 15", Shown(xp));

        // R switches both bars to the next character, Lightning. H then heals that character from
        // 30 to 31, and the health bar shows the new character's value.
        Engine.Press(KeyCode.R);
        Engine.Frame();
        Engine.Press(KeyCode.H);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(31, c[1].currentHealth);
        Assert.Equal(" 31 <pos=15%>| 40", Shown(hp));
        // Three more presses of R step through Water and Earth and then wrap back to Fire, moving
        // both bars each time.
        foreach (CharacterStats next in new[] { c[2], c[3], c[0] })
        {
            Engine.Press(KeyCode.R);
            Engine.Frame();
            Assert.Same(next.gameObject, hp.connectedCharacter);
            Assert.Same(next.gameObject, xp.connectedCharacter);
        }
    }

    [Fact]
    public void WidgetCharacterStatsHoldHealthAndLevelUpByExperience()
    {
        CharacterStats s = Stats("Hero");
        // Healing is capped at the maximum of 40. Damage past zero leaves 0 and marks the
        // character dead, after which healing has no effect.
        s.AffectHealth(100);
        Assert.Equal(40, s.currentHealth);
        s.AffectHealth(-100);
        s.AffectHealth(5);
        Assert.Equal((0, false), (s.currentHealth, s.characterAlive));

        // Adding 25 XP to 9 of 10 gives 34, then level 2 with 24 of 15, then level 3 with 9 of 20.
        // Zero and negative amounts leave XP at 9, and each level raises the maximum by 5 (10, 15,
        // 20).
        s.AffectExperience(25);
        s.AffectExperience(0);
        s.AffectExperience(-3);
        Assert.Equal((3, 9, 20), (s.currentLevel, s.currentXP, s.maxXP));
        // 1000 XP stops at level 10, the expected cap, with XP held at that level's maximum of 55
        // (5 times 10 plus 5); later XP changes nothing.
        s.AffectExperience(1000);
        Assert.Equal((10, 55, 55), (s.currentLevel, s.currentXP, s.maxXP));
        s.AffectExperience(100);
        Assert.Equal((10, 55, 55), (s.currentLevel, s.currentXP, s.maxXP));
    }

    [Fact]
    public void WidgetSliderToggleAlphaButtonAndDropdownSample()
    {
        Slider slider = new GameObject("Slider").AddComponent<Slider>();
        Image fill = new GameObject("Fill").AddComponent<Image>();
        fill.gameObject.AddComponent<Slide>().slider = slider;
        GameObject panel = new GameObject("Panel");
        Toggle toggle = new GameObject("Toggle").AddComponent<Toggle>();
        toggle.gameObject.AddComponent<Togglescript>().Slider = panel;
        Image image = new GameObject("AlphaButton").AddComponent<Image>();
        image.gameObject.AddComponent<AlphaButton>().AlphaThreshold = 0.3f;

        // After one frame the fill mirrors the slider value, and the image's alpha hit-test
        // threshold is copied from AlphaThreshold. The panel is hidden while the toggle is on and
        // shown again when it is off.
        slider.value = 0.4f;
        toggle.isOn = true;
        Engine.Frame();
        Assert.Equal(0.4f, fill.fillAmount);
        Assert.False(panel.activeSelf);
        Assert.Equal(0.3f, image.alphaHitTestMinimumThreshold);
        toggle.isOn = false;
        Engine.Frame();
        Assert.True(panel.activeSelf);

        DropdownSample sample = new GameObject("Sample").AddComponent<DropdownSample>();
        TextMeshProUGUI text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        TMP_Dropdown plain = new GameObject("Plain").AddComponent<TMP_Dropdown>();
        TMP_Dropdown withPlaceholder = new GameObject("WithPlaceholder").AddComponent<TMP_Dropdown>();
        // Scenes.Set fills the sample's fields by name.
        Scenes.Set(sample, "text", text);
        Scenes.Set(sample, "dropdownWithoutPlaceholder", plain);
        Scenes.Set(sample, "dropdownWithPlaceholder", withPlaceholder);
        plain.value = 2;
        // Value -1 on the placeholder dropdown is expected to count as no selection, so the button
        // reports an error. Once it holds 1, the text lists both values, plain dropdown first: 2 -
        // 1.
        withPlaceholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
        withPlaceholder.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", text.text);
    }

    [Fact]
    public void WidgetValidatorsAcceptDigitsAndFormatPhoneNumbers()
    {
        TMP_DigitValidator digits = ScriptableObject.CreateInstance<TMP_DigitValidator>();
        string text = "12";
        int pos = 2;
        // The digit validator returns the accepted character and appends it at the caret, moving
        // the caret from 2 to 3. A letter returns the null character and leaves both text and
        // caret unchanged.
        Assert.Equal('3', digits.Validate(ref text, ref pos, '3'));
        Assert.Equal((char)0, digits.Validate(ref text, ref pos, 'a'));
        Assert.Equal(("123", 3), (text, pos));

        TMP_PhoneNumberValidator phone = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
        text = "";
        pos = 0;
        List<int> carets = new List<int>();
        // Typing ten digits into an empty field builds the formatted number, and the caret skips
        // inserted punctuation. It jumps from 3 to 6 past the closing bracket and space after the
        // third digit, and to 10 past the dash after the sixth.
        foreach (char ch in "5123456789")
        {
            Assert.Equal(ch, phone.Validate(ref text, ref pos, ch));
            carets.Add(pos);
        }
        Assert.Equal("(512) 345-6789", text);
        Assert.Equal(new[] { 2, 3, 6, 7, 8, 10, 11, 12, 13, 14 }, carets);
        // Once the number is full, further input is refused with the null character and the text
        // is kept.
        Assert.Equal((char)0, phone.Validate(ref text, ref pos, '-'));
        Assert.Equal("(512) 345-6789", text);
    }

    [Fact]
    public void WidgetTerrainGeneratorFillsHeightsFromPerlinNoise()
    {
        GameObject o = new GameObject("Terrain");
        o.AddComponent<Terrain>().terrainData = new TerrainData();
        TerrainGenerator generator = o.AddComponent<TerrainGenerator>();

        // One frame is expected to set a 257-sample heightmap over a 256 by 20 by 256 terrain and
        // to give offsetX a value other than 100.
        Engine.Frame();
        TerrainData data = o.GetComponent<Terrain>().terrainData;
        Assert.Equal(257, data.heightmapResolution);
        Assert.Equal(new Vector3(256, 20, 256), data.size);
        Assert.NotEqual(100f, generator.offsetX);
        float[,] heights = data.GetHeights(0, 0, 256, 256);
        // Every 15th index from 0 to 255 is checked, 18 per axis. Each height must equal Perlin
        // noise at the index scaled into 0 to 20 plus the generator's offsets; index 128, for
        // example, samples at 10 plus the offset.
        for (int x = 0; x < 256; x += 15)
        {
            for (int y = 0; y < 256; y += 15)
            {
                float expected = Mathf.PerlinNoise(x / 256f * 20 + generator.offsetX, y / 256f * 20 + generator.offsetY);
                Assert.Equal(expected, heights[x, y]);
            }
        }
    }

    [Fact]
    public void WidgetSkinnedMeshReachesTheEffectEveryRefresh()
    {
        Vector3[] first = { Vector3.zero, Vector3.up };
        Vector3[] second = { Vector3.one, Vector3.right, Vector3.forward };
        GameObject o = new GameObject("Skin");
        SkinnedMeshRenderer skin = o.AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = new Mesh { vertices = first };
        VisualEffect vfx = new GameObject("VFX").AddComponent<VisualEffect>();
        SkinnedMeshToMesh copier = o.AddComponent<SkinnedMeshToMesh>();
        copier.skinnedMesh = skin;
        copier.VFXGraph = vfx;
        copier.refreshRate = 0.5f;

        // With refreshRate 0.5, the first frame sends the current mesh to the effect's Mesh
        // property. At 0.4 seconds the old vertices remain, and by 0.6 seconds the new ones have
        // arrived.
        Engine.Frame();
        Mesh firstMesh = vfx.GetMesh("Mesh");
        Assert.Equal(first, firstMesh.vertices);
        skin.sharedMesh.vertices = second;
        Engine.Run(0.4f);
        Assert.Equal(first, vfx.GetMesh("Mesh").vertices);
        Engine.Run(0.2f);
        Assert.Equal(second, vfx.GetMesh("Mesh").vertices);
        // Unity's overloaded equality reports destroyed objects as null, so the replaced mesh is
        // expected to have been destroyed.
        Assert.True(firstMesh == null);
        // A deactivated object stops refreshing, so the vertex change made after deactivation is
        // never sent.
        o.SetActive(false);
        skin.sharedMesh.vertices = first;
        Engine.Run(1);
        Assert.Equal(second, vfx.GetMesh("Mesh").vertices);
    }

    [Fact]
    public void WidgetCharacterDamageRaisesHealthChangedAndKeepsWeapon()
    {
        Character character = new GameObject("Character").AddComponent<Character>();
        object sender = null;
        character.OnHealthChanged += (s, e) => sender = s;
        // A fresh character loses 30 and ends at 70, so it starts at 100. The health event's
        // sender is the character itself, and the weapon set afterwards reads back unchanged.
        character.Damage(30);
        character.SetWeapon(Character.Weapon.Sword);
        Assert.Equal(70, character.GetHealth());
        Assert.Same(character, sender);
        Assert.Equal(Character.Weapon.Sword, character.GetWeapon());
    }

    [Fact]
    public void WidgetInventorySlotByIndexGivesItemOrThrows()
    {
        UI_Inventory inventory = new GameObject("Inventory").AddComponent<UI_Inventory>();
        // The slot list is filled by name. Index 2 on this two-item list is expected to throw
        // ArgumentOutOfRangeException rather than return a default item.
        Scenes.Set(inventory, "_slotList", new List<Entity.Item> { Entity.Item.HERB, Entity.Item.BROKEN_FLASK });
        Assert.Equal(Entity.Item.HERB, inventory.GetSlotByIndex(0));
        Assert.Equal(Entity.Item.BROKEN_FLASK, inventory.GetSlotByIndex(1));
        Assert.Throws<ArgumentOutOfRangeException>(() => inventory.GetSlotByIndex(2));
    }

    [Fact]
    public void WidgetIdGeneratorsCountUpByOne()
    {
        // Each IDGenerator instance counts from 0 on its own. The type named IdGenerator is
        // reached by reflection, and its static getId is compared against its own previous result,
        // so only the step of one is checked, not the starting value.
        IDGenerator generator = new IDGenerator();
        Assert.Equal(new[] { 0, 1, 2 }, new[] { generator.GenerateId(), generator.GenerateId(), generator.GenerateId() });
        Assert.Equal(0, new IDGenerator().GenerateId());
        MethodInfo getId = typeof(GameInit).Assembly.GetType("IdGenerator").GetMethod("getId");
        int first = (int)getId.Invoke(null, null);
        Assert.Equal(first + 1, (int)getId.Invoke(null, null));
    }
}
