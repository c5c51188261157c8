/*
 * Drives a character's animations through EntityMovementAnimationController. Update stops the
 * current animation and then re-requests movementRequired or animationRequired each frame.
 * OnCollisionEnter reacts to the opposing side's attack objects by requesting GET_HIT or DIE and
 * leaving movement mode. The hit, initialized, dead and finished flags carry state between the
 * two, which gives a two-pass hit sequence and a death animation issued once before Update stops
 * for good. CheckInput and GetLocomotionValues turn held keys into smoothed Animator blend speeds
 * and attack or jump triggers.
 */
using UnityEngine;


public class twoDimensionalAnimationStateController: MonoBehaviour
{
    private Animator animator;
    private float speedZ;
    private float speedX;
    /// <summary>
    /// Speeds are Animator blend units per second; with acceleration 2, holding a key for 0.25 s
    /// adds 0.5, the default walk cap.
    /// </summary>
    public float acceleration = 2.0f;
    public float deceleration = 2.0f;
    public float maximumWalkSpeed = 0.5f;
    public float maximumRunSpeed = 2.0f;
    public float shootingSpeed = 5f;
    /// <summary>
    /// A value left at NONE is changed to SLOT_ONE during Start.
    /// </summary>
    public AnimatorParameterMapping.ATTACK_SLOTS attackSlot;
    public ATTACK_TYPE attackType;
    public Rigidbody bulletPrefab;
    /// <summary>
    /// Start sets this to true whatever the Inspector says; true plays movementRequired, false
    /// plays animationRequired.
    /// </summary>
    public bool characterMovement = false;
    public AnimatorParameterMapping.MOVEMENT movementRequired;
    public AnimatorParameterMapping.ANIMATE animationRequired;
    /// <summary>
    /// While set, Update only stops animation and clears the hit and facing flags; a qualifying
    /// collision clears it again.
    /// </summary>
    public bool stopAnimation;
    /// <summary>
    /// The character turns to face this once, on the first frame an ATTACK is requested.
    /// </summary>
    public Transform enemyDirection;


    /// <summary>
    /// Hashes filled by SetAnimatorParameters so Animator calls avoid string lookups.
    /// </summary>
    private int SpeedXHash;
    private int SpeedZHash;
    private int JumpHash;
    private int AttackHash;
    private int AttackSlotHash;
    private int AttackNormalHash;
    private int AttackMediumHash;
    private int AttackSpecialHash;
    private int GettingHitHash;
    private GameObject hips;
    private EntityMovementAnimationController entityController;
    /// <summary>
    /// Tag of the attack objects this character reacts to, chosen in Start from its own tag.
    /// </summary>
    private string  collisionToDetect;
    private bool initialized = false;
    /// <summary>
    /// Set by a qualifying hit; together with hitFinished it delays stopping the hit animation
    /// until the second Update pass.
    /// </summary>
    private bool hitInitialized = false;
    private bool hitFinished = false;
    private bool dead = false;
    /// <summary>
    /// Set after the death animation is issued; from then on Update does nothing.
    /// </summary>
    private bool finished = false;

    /// <summary>
    /// Caches hashes and the controller, forces movement mode and picks the attack tag to react to;
    /// without an EntityMovementAnimationController, both Update and OnCollisionEnter do nothing.
    /// </summary>
    void Start()
    {
        //Get gen animator
        SetAnimatorParameters();
        ////usage of ragdoll
        hips = GameObject.Find("Hips/Spine/Spine1");

        //get EntityMovementAnimationController
        entityController = this.GetComponent<EntityMovementAnimationController>();
        //reestablish combat movement
        characterMovement = true;
        //no start position for enemy
        initialized = false;
        //select right collider 
        if (gameObject.tag.Equals(Tags.IGNEOS) || gameObject.tag.Equals(Tags.TERBIS) || gameObject.tag.Equals(Tags.VOLTA) || gameObject.tag.Equals(Tags.KADAL))
            collisionToDetect = Tags.ENEMY_ATTACK_OBJECT;
        else
            collisionToDetect = Tags.PLAYER_ATTACK_OBJECT;

    }

    void Update()
    {
        // The finished check makes the death branch below run exactly once.
        if (!finished && entityController != null)
        {
            //usage only for player animation control
            if (!dead)
            {
                //To not allow animations when player is moving
                if (!stopAnimation)
                {
                    //Execute player movement animations
                    if (this.characterMovement)
                    {
                        // Returning to movement discards any pending hit sequence, so the next hit
                        // starts again from its first pass.
                        hitInitialized = false;
                        hitFinished = false;
                        // Stopping before animating means the requested animation is re-issued on
                        // every frame, not once.
                        this.entityController.stopAnimate();
                        this.entityController.animate(this.movementRequired);
                    }
                    else
                    {
                        //Execute enemy animations
                        this.entityController.stopAnimate();
                        //animate requested animation 
                        this.entityController.animate(animationRequired);
                        //only takes first initial of attack position
                        if (!initialized && animationRequired.Equals(AnimatorParameterMapping.ANIMATE.ATTACK))
                        {
                            // LookAt needs enemyDirection assigned; initialized blocks further
                            // turns until stopAnimation clears it.
                            transform.LookAt(enemyDirection);
                            initialized = true;
                        }
                        // The first pass after a hit only marks hitFinished; from the second pass
                        // on the hit animation is started and stopped in the same frame, until
                        // movement or stopAnimation resets the flags.
                        if (hitInitialized)
                        {
                            if (hitFinished)
                                this.entityController.stopAnimate();
                            hitFinished = true;
                        }
                    }
                }
                else
                {
                    // Clearing initialized here lets the next ATTACK request turn toward
                    // enemyDirection again.
                    this.entityController.stopAnimate();
                    hitInitialized = false;
                    hitFinished = false;
                    initialized = false;
                }

            }
            //runs for death animation
            else
            {
                // animationRequired is DIE here, since OnCollisionEnter sets it together with
                // dead.
                this.entityController.stopAnimate();
                this.entityController.animate(animationRequired);
                finished = true;
            }

        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only collisions with the opposing side's attack tag count.
        if (collision.gameObject.tag.Equals(collisionToDetect) && entityController != null)
        {
            // Clearing stopAnimation makes sure the hit or death is played even when animations
            // were paused.
            stopAnimation = false;
            this.entityController.stopAnimate();

            //blends into GET_HIT or DIE animation
            if (GetComponent<Entity>().alive)
            {
                // A character still alive after the hit gets GET_HIT; otherwise it gets DIE and
                // the dead flag.
                animationRequired = AnimatorParameterMapping.ANIMATE.GET_HIT;
           }
            else
            {   
                animationRequired = AnimatorParameterMapping.ANIMATE.DIE;
                dead = true;
            }

            //stops movement animations
            characterMovement = false;

            //signal for second animation state
            hitInitialized = true;
        }
    }
    //Asigns a unique pseudo id to each parameter
    private void SetAnimatorParameters()
    {
        // Animator.StringToHash turns each name from AnimatorParameterMapping into the integer id
        // the Animator uses.
        animator = GetComponent<Animator>();
        SpeedXHash = Animator.StringToHash(AnimatorParameterMapping.LOCOMOTION_X);
        SpeedZHash = Animator.StringToHash(AnimatorParameterMapping.LOCOMOTION_Z);
        JumpHash = Animator.StringToHash(AnimatorParameterMapping.JUMP);

        GettingHitHash = Animator.StringToHash(AnimatorParameterMapping.GET_HIT);
        AttackHash = Animator.StringToHash(AnimatorParameterMapping.ATTACK);
        AttackSlotHash = Animator.StringToHash(AnimatorParameterMapping.ATTACK_SLOT);
        AttackNormalHash = Animator.StringToHash(AnimatorParameterMapping.ATTACK_NORMAL);
        AttackMediumHash = Animator.StringToHash(AnimatorParameterMapping.ATTACK_MEDIUM);
        AttackSpecialHash = Animator.StringToHash(AnimatorParameterMapping.ATTACK_SPECIAL);
        // This runs before any input is read, so a NONE slot is never sent from an untouched
        // Inspector value.
        if (attackSlot.Equals(AnimatorParameterMapping.ATTACK_SLOTS.NONE))
            attackSlot = AnimatorParameterMapping.ATTACK_SLOTS.SLOT_ONE;
    }

    //Deactivated checkinput
    private void CheckInput()
    {
        // GetKey reports held keys, so jump and attack triggers are set again on every frame the
        // key stays down.
        bool forwardPressed = Input.GetKey(InputKeyMapping.FORWARD);
        bool backwardPressed = Input.GetKey(InputKeyMapping.BACKWARD);
        bool leftPressed = Input.GetKey(InputKeyMapping.LEFT);
        bool rightPressed = Input.GetKey(InputKeyMapping.RIGHT);
        bool runPressed = Input.GetKey(InputKeyMapping.RUN);
        bool jumpPressed = Input.GetKey(InputKeyMapping.JUMP);
        bool attackPressed = Input.GetKey(InputKeyMapping.ATTACK);

        // With the defaults, holding run raises the cap from 0.5 to 2.0.
        float currentMaxSpeed = runPressed ? maximumRunSpeed : maximumWalkSpeed; //If by default its the max speed of run else it is set to run

        GetLocomotionValues(forwardPressed, backwardPressed, leftPressed, rightPressed, runPressed, currentMaxSpeed);

        // speedX and speedZ persist between frames, so the blend values ramp rather than jump.
        animator.SetFloat(SpeedXHash, speedX);
        animator.SetFloat(SpeedZHash, speedZ);

        if (jumpPressed)
        {
            animator.SetTrigger(JumpHash);
        }

        if (attackPressed)
        {
            // The type trigger, the slot integer and the generic Attack trigger are all set in the
            // same frame for the controller to combine.
            switch (attackType)
            {
                case ATTACK_TYPE.NORMAL:
                    animator.SetTrigger(AttackNormalHash);
                    break;
                case ATTACK_TYPE.MEDIUM:
                    animator.SetTrigger(AttackMediumHash);
                    break;
                case ATTACK_TYPE.SPECIAL:
                    animator.SetTrigger(AttackSpecialHash);
                    break;
                default:
                    animator.SetTrigger(AttackNormalHash);
                    break;
            }

            animator.SetInteger(AttackSlotHash, (int)attackSlot);
            animator.SetTrigger(AttackHash);
        }
    }

    //Generates Attack
    private void InitiateAttack()
    {
        // Spawns two local units ahead and one world unit up; at the origin facing +Z with unit
        // scale, that is (0, 1, 2).
        var attack = Instantiate(bulletPrefab, transform.TransformPoint(Vector3.forward * 2) + new Vector3(0, 1, 0), transform.rotation); //slightly heightend by one on Y axes

        // Velocity points along the character's facing at the moment of firing, in units per
        // second.
        attack.velocity = transform.forward * shootingSpeed;
    }


    private void GetLocomotionValues(bool forwardPressed, bool backwardPressed, bool leftPressed, bool rightPressed, bool runPressed, float currentMaxSpeed)
    {
        // The cap is checked before adding, so one frame's step can carry speed slightly past the
        // cap; the clamps at the end deal with that.
        if (forwardPressed && speedZ < currentMaxSpeed)
        {
            speedZ += Time.deltaTime * acceleration;
        }
        if (leftPressed && speedX > -currentMaxSpeed)
        {
            speedX -= Time.deltaTime * acceleration;
        }
        if (rightPressed && speedX < currentMaxSpeed)
        {
            speedX += Time.deltaTime * acceleration;
        }
        if (backwardPressed && speedZ > -currentMaxSpeed)
        {
            speedZ -= Time.deltaTime * acceleration;
        }

        // Released keys bleed speed back toward zero at deceleration per second, each direction on
        // its own.
        if (!forwardPressed && speedZ > 0)
        {
            speedZ -= Time.deltaTime * deceleration;
        }

        if (!leftPressed && speedX < 0)
        {
            speedX += Time.deltaTime * deceleration;
        }

        if (!rightPressed && speedX > 0)
        {
            speedX -= Time.deltaTime * deceleration;
        }

        if (!backwardPressed && speedZ < 0)
        {
            speedZ += Time.deltaTime * deceleration;
        }

        // With neither key held, any speed inside ±0.5 snaps to 0; releasing forward at 0.5 with a
        // 0.04 step gives 0.46, then 0 in the same frame.
        if (!forwardPressed && !backwardPressed && speedZ != 0 && speedZ > -0.5f && speedZ < 0.5f)
        {
            speedZ = 0;
        }

        if (!leftPressed && !rightPressed && speedX != 0 && speedX > -0.5f && speedX < 0.5f)
        {
            speedX = 0;
        }

        // Running clamps hard to the cap, for example 1.98 plus a 0.04 step becomes 2.02 and then
        // 2.0. Walking above the cap, as after releasing run at 2.0, slows by deceleration each
        // frame instead. Within 0.05 below the cap, speed snaps up to it.
        if (forwardPressed && runPressed && speedZ > currentMaxSpeed)
        {
            speedZ = currentMaxSpeed;
        }
        else if (forwardPressed && speedZ > currentMaxSpeed)
        {
            speedZ -= Time.deltaTime * deceleration;
        }
        else if (forwardPressed && speedZ < currentMaxSpeed && speedZ > currentMaxSpeed - 0.05f)
        {
            speedZ = currentMaxSpeed;
        }
        
        
        
        // Mirrors the forward rules for negative speedZ; speedX gets no such clamping.
        if (backwardPressed && runPressed && speedZ < -currentMaxSpeed)
        {
            speedZ = -currentMaxSpeed;
        }
        else if (backwardPressed && speedZ < -currentMaxSpeed)
        {
            speedZ += Time.deltaTime * deceleration;
        }
        else if (backwardPressed && speedZ > - currentMaxSpeed && speedZ < -currentMaxSpeed + 0.05f)
        {
            speedZ = -currentMaxSpeed;
        }
    }
}
