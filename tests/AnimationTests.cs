/*
 * Tests the character animation parts in a fresh engine per test: movement speeds that ease toward
 * a target, attack and hit flags on the Animator, projectiles spawned from hands and shooters,
 * explosions that hurt or kill, the health bar fill, and sound clips chosen by tag. Character
 * builds the tagged bodies, Shot sends tagged colliders along +z into them, and Explode fires a
 * shooter's bullet at a target placed behind it and checks the blast. Time moves only through
 * Engine.Run and Engine.Frame, so every asserted value depends on the simulated seconds that have
 * passed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnimationTests : GameTest
{
    /// <summary>
    /// Animator parameters are read back by hashed name, the same key Animator.StringToHash
    /// produces for the controller's parameters.
    /// </summary>
    private static int Hash(string name) => Animator.StringToHash(name);

    /// <summary>
    /// Name and tag are the same string, and alive follows health &gt; 0, so health 0 gives a body
    /// that starts dead. maxHealth is fixed at 80, so 40 health is half. The box spans y 0 to 2,
    /// which puts shots and bullets flying at y = 1 inside it.
    /// </summary>
    private static GameObject Character(string tag, Vector3 at, int health, bool animated)
    {
        GameObject o = new GameObject(tag);
        o.tag = tag;
        o.transform.position = at;
        Entity entity = o.AddComponent<Entity>();
        entity.alive = health > 0;
        entity.currentHealth = health;
        entity.maxHealth = 80;
        // Only animated bodies get an Animator and a movement controller; the shooter and the
        // explosion targets do without them.
        if (animated)
        {
            o.AddComponent<Animator>();
            o.AddComponent<EntityMovementAnimationController>();
        }
        o.AddComponent<twoDimensionalAnimationStateController>();
        BoxCollider box = o.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(1, 2, 1);
        // These child names matter: Explode looks up HitAudio or DyingAudio with transform.Find
        // and checks that its AudioSource is playing.
        Scenes.Obj("HitAudio", o.transform).gameObject.AddComponent<AudioSource>();
        Scenes.Obj("DyingAudio", o.transform).gameObject.AddComponent<AudioSource>();
        return o;
    }

    /// <summary>
    /// The shot moves along +z at 10 units per second, so one placed at z = -2 reaches a body at z
    /// = 0 in about 0.2 s. Its tag marks which side it belongs to.
    /// </summary>
    private static void Shot(string tag, Vector3 at)
    {
        GameObject shot = new GameObject("Shot");
        shot.tag = tag;
        shot.transform.position = at;
        shot.AddComponent<BoxCollider>();
        shot.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
    }

    /// <summary>
    /// Walking forward settles SpeedZ at 0.5 and running at 2. After 0.1 s the value is only part
    /// of the way there (0.1 to 0.4), and by 0.6 s it is exactly 0.5, so the easing reaches its
    /// target within that time. SpeedX then climbs to 2 and comes back down to about 0.5.
    /// </summary>
    [Fact]
    public void AnimationControllerEasesMovementAttacksAndReactsToHits()
    {
        GameObject volta = Character("Volta", Vector3.zero, 10, true);
        GameObject minion = Character("Minion", new Vector3(5, 0, 0), 0, true);
        Animator animator = volta.GetComponent<Animator>();
        twoDimensionalAnimationStateController controller = volta.GetComponent<twoDimensionalAnimationStateController>();
        volta.GetComponent<EntityMovementAnimationController>().attackType = ATTACK_TYPE.MEDIUM;
        controller.movementRequired = AnimatorParameterMapping.MOVEMENT.WALK_FORWARD;

        Engine.Run(0.1f);
        Assert.InRange(animator.GetFloat(Hash("SpeedZ")), 0.1f, 0.4f);
        Engine.Run(0.5f);
        Assert.Equal(0.5f, animator.GetFloat(Hash("SpeedZ")));
        controller.movementRequired = AnimatorParameterMapping.MOVEMENT.RUN_FORWARD;
        Engine.Run(0.2f);
        Assert.InRange(animator.GetFloat(Hash("SpeedZ")), 0.6f, 1.9f);
        Engine.Run(1);
        Assert.Equal(2f, animator.GetFloat(Hash("SpeedZ")));
        controller.movementRequired = AnimatorParameterMapping.MOVEMENT.RUN_RIGHT;
        Engine.Run(1.2f);
        Assert.Equal(2f, animator.GetFloat(Hash("SpeedX")));
        controller.movementRequired = AnimatorParameterMapping.MOVEMENT.WALK_RIGHT;
        Engine.Run(1.2f);
        Assert.InRange(animator.GetFloat(Hash("SpeedX")), 0.46f, 0.5f);

        // With characterMovement off, a MEDIUM attack sets MediumAttack, AttackSlot 1 and Attack
        // within one frame. stopAnimation clears both bools on the next frame.
        controller.characterMovement = false;
        controller.animationRequired = AnimatorParameterMapping.ANIMATE.ATTACK;
        Engine.Frame();
        Assert.True(animator.GetBool(Hash("MediumAttack")));
        Assert.Equal(1, animator.GetInteger(Hash("AttackSlot")));
        Assert.True(animator.GetBool(Hash("Attack")));
        controller.stopAnimation = true;
        Engine.Frame();
        Assert.False(animator.GetBool(Hash("MediumAttack")));
        Assert.False(animator.GetBool(Hash("Attack")));

        // The enemy-tagged shot heads for Volta at the origin and the player-tagged one for the
        // minion at x = 5. The wait for isHit gives up after 1 s. The minion was built with 0
        // health and is expected to show isNotAlive.
        Shot("Enemy Attack Object", new Vector3(0, 1, -2));
        Shot("Player Attack Object", new Vector3(5, 1, -2));
        Scenes.RunWhile(() => !animator.GetBool(Hash("isHit")), 1);
        Assert.True(animator.GetBool(Hash("isHit")));
        Assert.True(minion.GetComponent<Animator>().GetBool(Hash("isNotAlive")));
    }

    /// <summary>
    /// After two CreateAttack messages, each hand holds exactly one child, scaled to 0.2.
    /// </summary>
    [Fact]
    public void AttacksSpawnOnHandsFlyAndExplodeOnTargets()
    {
        GameObject caster = new GameObject("Caster");
        AnimateAttack hands = caster.AddComponent<AnimateAttack>();
        hands.attackPrefab = Engine.Prefab("Ball").AddComponent<Rigidbody>();
        hands.leftHand = Scenes.Obj("Left", caster.transform).gameObject;
        hands.rightHand = Scenes.Obj("Right", caster.transform).gameObject;
        caster.SendMessage("CreateAttack");
        caster.SendMessage("CreateAttack");
        foreach (GameObject hand in new[] { hands.leftHand, hands.rightHand })
        {
            Assert.Equal(1, hand.transform.childCount);
            Assert.Equal(new Vector3(0.2f, 0.2f, 0.2f), hand.transform.GetChild(0).localScale);
        }

        // The bullet may travel 6 units. On impact it spawns Exp scaled to radius 3, which lasts 1
        // s.
        GameObject exp = Engine.Prefab("Exp");
        exp.AddComponent<AudioSource>();
        GameObject bullet = Engine.Prefab("Bullet");
        bullet.AddComponent<BoxCollider>();
        bullet.AddComponent<AttackObject>().MaxDistance = 6;
        ExplodeWhenCollideEnemy onEnemy = bullet.AddComponent<ExplodeWhenCollideEnemy>();
        onEnemy.exp = exp;
        onEnemy.radius = 3;
        onEnemy.explosionDuration = 1;
        // Turning the shooter 180° about y makes it face -z. The bullet is expected at (0, 1, -2)
        // moving at 5 per second, so its 6-unit range takes 1.2 s. That falls between the check at
        // 1 s (still present) and the check at 1.5 s (gone).
        twoDimensionalAnimationStateController shooter = Character("Volta", Vector3.zero, 10, false).GetComponent<twoDimensionalAnimationStateController>();
        shooter.bulletPrefab = bullet.AddComponent<Rigidbody>();
        shooter.transform.eulerAngles = new Vector3(0, 180, 0);
        Engine.Frame();

        shooter.gameObject.SendMessage("InitiateAttack");
        GameObject shot = GameObject.Find("Bullet(Clone)");
        Assert.True(shot.transform.position == new Vector3(0, 1, -2));
        Assert.True(shot.GetComponent<Rigidbody>().velocity == new Vector3(0, 0, -5));
        Engine.Run(1);
        Assert.True(shot != null);
        Engine.Run(0.5f);
        Assert.True(shot == null);

        // The first blast hits a Minion with 40 of 80 health through ExplodeWhenCollideEnemy. The
        // second swaps in ExplodeWhenCollidePlayer and hits a Kadal with 0 health. That target is
        // expected to stop moving and to request DIE.
        Explode(shooter, "Minion", 40, "HitAudio");
        // Destroy takes effect after the frame ends, and Explode runs a frame before firing. So
        // the second shot carries only the player-collision script.
        Object.Destroy(bullet.GetComponent<ExplodeWhenCollideEnemy>());
        ExplodeWhenCollidePlayer onPlayer = bullet.AddComponent<ExplodeWhenCollidePlayer>();
        onPlayer.exp = exp;
        onPlayer.radius = 3;
        onPlayer.explosionDuration = 1;
        twoDimensionalAnimationStateController target = Explode(shooter, "Kadal", 0, "DyingAudio");
        Assert.False(target.characterMovement);
        Assert.Equal(AnimatorParameterMapping.ANIMATE.DIE, target.animationRequired);
    }

    /// <summary>
    /// The target stands at z = -4, straight in the bullet's path. pct starts at -1, so if
    /// OnHealthPctChanged never fires, the HitAudio check fails. The reported fraction must equal
    /// health / 80, which is 0.5 for 40. The explosion must match the radius (3, 3, 3), play its
    /// audio, replace the bullet, and be gone after 1.1 s, just past explosionDuration 1.
    /// </summary>
    private static twoDimensionalAnimationStateController Explode(twoDimensionalAnimationStateController shooter, string tag, int health, string sound)
    {
        GameObject target = Character(tag, new Vector3(0, 0, -4), health, false);
        float pct = -1;
        target.GetComponent<Entity>().OnHealthPctChanged += p => pct = p;
        Engine.Frame();
        shooter.gameObject.SendMessage("InitiateAttack");
        GameObject shot = GameObject.Find("Bullet(Clone)");
        // This waits at most 1 simulated second for the explosion to appear.
        Scenes.RunWhile(() => GameObject.Find("Exp(Clone)") == null, 1);

        GameObject explosion = GameObject.Find("Exp(Clone)");
        // Only the surviving target's health fraction is checked. The dying target is judged by
        // its DyingAudio and by the caller's asserts.
        if (sound == "HitAudio") Assert.Equal(health / 80f, pct);
        Assert.True(target.transform.Find(sound).GetComponent<AudioSource>().isPlaying);
        Assert.Equal(new Vector3(3, 3, 3), explosion.transform.localScale);
        Assert.True(explosion.GetComponent<AudioSource>().isPlaying);
        Assert.True(shot == null);
        Engine.Run(1.1f);
        Assert.True(explosion == null);
        return target.GetComponent<twoDimensionalAnimationStateController>();
    }

    /// <summary>
    /// The camera is at (4, 10, 4) and the bar's entity at the origin. The bar's yaw is expected to
    /// be atan2(4, 4) = 45°, with a nonzero pitch because the camera is above it. Health 40 of 80
    /// gives a target fill of 0.5: after 0.1 s the fill is still between 0.55 and 0.95, and by 0.3
    /// s it is exactly 0.5.
    /// </summary>
    [Fact]
    public void HealthBarEasesToTheNewFractionHidesAtZeroAndStaysUpright()
    {
        GameObject camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(4, 10, 4);
        Entity entity = new GameObject("Minion").AddComponent<Entity>();
        entity.maxHealth = 80;
        entity.currentHealth = 40;
        Transform bar = Scenes.Ui("HealthBar", entity.transform);
        Image fill = Scenes.Ui<Image>("bar", bar);
        Transform background = Scenes.Ui("background", bar);
        // The fill image is handed to HealthBar through its forgroundImage member before the first
        // frame runs.
        Scenes.Set(bar.gameObject.AddComponent<HealthBar>(), "forgroundImage", fill);
        Engine.Frame();

        entity.UpdateHealthBar();
        Engine.Run(0.1f);
        Assert.InRange(fill.fillAmount, 0.55f, 0.95f);
        Engine.Run(0.2f);
        Assert.Equal(0.5f, fill.fillAmount);
        Assert.Equal(45, bar.eulerAngles.y, 3);
        Assert.NotEqual(0, bar.eulerAngles.x, 3);

        // At 0 health the fill must reach 0 within 0.3 s, and the fill and background objects must
        // both be switched off. No log line may start with "Error", so hiding the bar must not
        // raise one.
        entity.currentHealth = 0;
        entity.UpdateHealthBar();
        Engine.Run(0.3f);
        Assert.Equal(0, fill.fillAmount);
        Assert.False(fill.gameObject.activeSelf);
        Assert.False(background.gameObject.activeSelf);
        Assert.DoesNotContain(Engine.log, line => line.StartsWith("Error"));
    }

    /// <summary>
    /// Each message plays one clip picked for the Volta tag and sets its own volume and spatial
    /// blend: Step uses 0.15 and 0.719, Attack uses 1 and 0. oneShots grows by one per message, so
    /// indexes 0 to 2 follow the order of the calls.
    /// </summary>
    [Fact]
    public void AnimationSoundsPlayTheTagsClipsWithTheirSettings()
    {
        GameObject volta = new GameObject("Volta");
        volta.tag = "Volta";
        AudioSource source = volta.AddComponent<AudioSource>();
        volta.AddComponent<AnimationSounds>();

        volta.SendMessage("Step");
        Assert.Equal("stepdirt_7", source.oneShots[0].name);
        Assert.Equal(0.15f, source.volume);
        Assert.Equal(0.719f, source.spatialBlend);
        volta.SendMessage("Attack");
        Assert.Equal("electronic_02", source.oneShots[1].name);
        Assert.Equal(1f, source.volume);
        Assert.Equal(0f, source.spatialBlend);
        volta.SendMessage("Dying");
        Assert.Equal("DEATH -- Ugh ! you got me!", source.oneShots[2].name);
    }
}
