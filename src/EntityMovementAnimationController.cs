/*
 * Drives a character's Animator from movement and action requests. Start caches the hashed
 * parameter names and picks attack slot one when no slot is set, and both animate overloads and
 * stopAnimate depend on that having run. The movement overload turns a direction into pressed-key
 * flags, steps the X and Z blend speeds once by Time.deltaTime through GetLocomotionValues and
 * writes them to the Animator, so the speeds ramp over repeated calls. The action overload fires
 * the jump, attack, hit and death parameters, and stopAnimate zeroes the speeds and clears every
 * trigger and flag the overloads set.
 */
using UnityEngine;

public class EntityMovementAnimationController : MonoBehaviour
{
    /// <summary>
    /// Taken from the same GameObject in SetAnimatorParameters and null until Start runs.
    /// </summary>
    private Animator animator;

    // Movement Animation Parameter
    private float speedZ;
    /// <summary>
    /// Lateral blend value: negative is left and positive is right. speedZ above holds forward and
    /// backward the same way. Both keep their values between calls, which is what lets them ramp.
    /// </summary>
    private float speedX;
    /// <summary>
    /// Speed gained per second while a direction is held, scaled by Time.deltaTime on each call.
    /// </summary>
    public float acceleration = 2.0f;
    /// <summary>
    /// Speed lost per second once a direction is released, and also the rate of slowing from a run
    /// down to the walk ceiling.
    /// </summary>
    public float deceleration = 2.0f;
    /// <summary>
    /// Ceiling for walk requests; GetLocomotionValues also treats a released axis with a magnitude
    /// below 0.5 as stopped.
    /// </summary>
    public float maximumWalkSpeed = 0.5f;
    public float maximumRunSpeed = 2.0f;
    public float shootingSpeed = 5.0f;

    // Attack Block
    public ATTACK_TYPE attackType;
    /// <summary>
    /// Sent to the Animator as an integer; NONE is replaced by SLOT_ONE at start-up.
    /// </summary>
    public AnimatorParameterMapping.ATTACK_SLOTS attackSlot;

    // Prefab containing the bullet
    public Rigidbody bulletPrefab;

    // Position toward enemy aims
    public Transform enemyDirection;

    // Animation Hash
    private int SpeedXHash;
    private int SpeedZHash;
    private int JumpHash;
    private int AttackHash;
    private int DieHash;
    private int AttackSlotHash;
    private int AttackNormalHash;
    private int AttackMediumHash;
    private int AttackSpecialHash;
    private int GettingHitHash;

    private string collisionToDetect;
    void Start()
    {
        this.SetAnimatorParameters();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The names are hashed once so every later Animator call can use integer ids instead of
    /// strings.
    /// </summary>
    void SetAnimatorParameters()
    {
        this.animator = this.GetComponent<Animator>();

        this.SpeedXHash = Animator.StringToHash(AnimatorParameterMapping.LOCOMOTION_X);
        this.SpeedZHash = Animator.StringToHash(AnimatorParameterMapping.LOCOMOTION_Z);
        this.JumpHash = Animator.StringToHash(AnimatorParameterMapping.JUMP);
        this.GettingHitHash = Animator.StringToHash(AnimatorParameterMapping.GET_HIT);

        this.AttackHash = Animator.StringToHash(AnimatorParameterMapping.ATTACK);
        this.DieHash = Animator.StringToHash(AnimatorParameterMapping.DIE);
        this.AttackSlotHash = Animator.StringToHash(AnimatorParameterMapping.ATTACK_SLOT);

        this.AttackNormalHash = Animator.StringToHash(AnimatorParameterMapping.ATTACK_NORMAL);
        this.AttackMediumHash = Animator.StringToHash(AnimatorParameterMapping.ATTACK_MEDIUM);
        this.AttackSpecialHash = Animator.StringToHash(AnimatorParameterMapping.ATTACK_SPECIAL);

        // Select default attack slot if none has been
        if (this.attackSlot.Equals(AnimatorParameterMapping.ATTACK_SLOTS.NONE))
        {
            this.attackSlot = AnimatorParameterMapping.ATTACK_SLOTS.SLOT_ONE;
        }
    }

    /// <summary>
    /// Each RUN_ value also sets its walk direction flag, so running forward counts as forward plus
    /// run, and only run requests raise the ceiling to maximumRunSpeed. A value matching no
    /// direction leaves every flag false, so the speeds only decay.
    /// </summary>
    public void animate(AnimatorParameterMapping.MOVEMENT animation)
    {
        bool isForward = animation.Equals(AnimatorParameterMapping.MOVEMENT.WALK_FORWARD);
        bool isBackward = animation.Equals(AnimatorParameterMapping.MOVEMENT.WALK_BACKWARD);
        bool isLeft = animation.Equals(AnimatorParameterMapping.MOVEMENT.WALK_LEFT);
        bool isRight = animation.Equals(AnimatorParameterMapping.MOVEMENT.WALK_RIGHT);
        bool isRunForward = animation.Equals(AnimatorParameterMapping.MOVEMENT.RUN_FORWARD);
        bool isRunBackward = animation.Equals(AnimatorParameterMapping.MOVEMENT.RUN_BACKWARD);
        bool isRunLeft = animation.Equals(AnimatorParameterMapping.MOVEMENT.RUN_LEFT);
        bool isRunRight = animation.Equals(AnimatorParameterMapping.MOVEMENT.RUN_RIGHT);
        bool isRun = isRunForward || isRunBackward || isRunLeft || isRunRight;

        isForward = isRunForward == true ? true : isForward;
        isBackward = isRunBackward == true ? true : isBackward;
        isLeft = isRunLeft == true ? true : isLeft;
        isRight = isRunRight == true ? true : isRight;

        float currentMaxSpeed = isRun == true ? maximumRunSpeed : maximumWalkSpeed;
        this.GetLocomotionValues(isForward, isBackward, isLeft, isRight, isRun, currentMaxSpeed);
        this.animator.SetFloat(SpeedXHash, speedX);
        this.animator.SetFloat(SpeedZHash, speedZ);
    }

    /// <summary>
    /// Attack picks a trigger from attackType and falls back to the normal trigger for any other
    /// value, then sends the slot as an integer and raises the attack bool. Hit sets a bool rather
    /// than a trigger. Both bools stay set until stopAnimate clears them.
    /// </summary>
    public void animate(AnimatorParameterMapping.ANIMATE animation)
    {
        bool jumping = animation.Equals(AnimatorParameterMapping.ANIMATE.JUMP);
        bool attacking = animation.Equals(AnimatorParameterMapping.ANIMATE.ATTACK);
        bool dying = animation.Equals(AnimatorParameterMapping.ANIMATE.DIE);
        bool getHit = animation.Equals(AnimatorParameterMapping.ANIMATE.GET_HIT);

        if (jumping)
        {
            this.animator.SetTrigger(this.JumpHash);
        }


        if (attacking)
        {
            // Trigger animation type
            switch (this.attackType)
            {
                case ATTACK_TYPE.NORMAL:
                    this.animator.SetTrigger(this.AttackNormalHash);
                    break;
                case ATTACK_TYPE.MEDIUM:
                    this.animator.SetTrigger(this.AttackMediumHash);
                    break;
                case ATTACK_TYPE.SPECIAL:
                    this.animator.SetTrigger(this.AttackSpecialHash);
                    break;
                default:
                    this.animator.SetTrigger(this.AttackNormalHash);
                    break;
            }
            
            this.animator.SetInteger(this.AttackSlotHash, (int) attackSlot);
            this.animator.SetBool(this.AttackHash, attacking);
        }

        if (getHit)
        {
            this.animator.SetBool(this.GettingHitHash, getHit);
        }

        if (dying)
        {
            this.animator.SetTrigger(this.DieHash);
        }
    }

    /// <summary>
    /// Resets every Animator parameter the animate overloads write, but leaves the stored speedX
    /// and speedZ fields as they are, so the next movement call ramps from the old values.
    /// </summary>
    public void stopAnimate()
    {
        this.animator.SetFloat(SpeedXHash, 0f);
        this.animator.SetFloat(SpeedZHash, 0f);
        this.animator.ResetTrigger(this.JumpHash);
        this.animator.ResetTrigger(this.DieHash);

        this.animator.SetBool(this.AttackHash, false);
        this.animator.ResetTrigger(this.AttackNormalHash);
        this.animator.ResetTrigger(this.AttackMediumHash);
        this.animator.ResetTrigger(this.AttackSpecialHash);

        this.animator.SetBool(this.GettingHitHash, false);
    }

    /// <summary>
    /// Works in three stages. First it accelerates along each held direction up to the ceiling,
    /// then it decelerates each axis whose direction is released, and last it snaps or trims values
    /// near or above the ceiling. Example with walk ceiling 0.5, acceleration 2 and a 0.005 s
    /// frame: a forward speed of 0.47 rises to 0.48, which is within 0.05 of the ceiling, so it
    /// snaps to 0.5.
    /// </summary>
    private void GetLocomotionValues(bool walkPressed, bool walkBackwardPressed, 
    bool walkLeftPressed, bool walkRightPressed, bool runPressed, 
    float currentMaxSpeed) 
    {
        // check if player has walked forward && speedZ < currentMaxVelocity
        if (walkPressed && speedZ < currentMaxSpeed)
        {
            speedZ += Time.deltaTime * acceleration;
        }
        // check if player has walked left && speedX < -currentMaxVelocity
        if (walkLeftPressed && speedX > -currentMaxSpeed)
        {
            speedX -= Time.deltaTime * acceleration;
        }
        // check if player has walked right && speedX < currentMaxVelocity
        if (walkRightPressed && speedX < currentMaxSpeed)
        {
            speedX += Time.deltaTime * acceleration;
        }
        // check if player has walked backward && speedZ < -currentMaxVelocity
        if (walkBackwardPressed && speedZ > -currentMaxSpeed)
        {
            speedZ -= Time.deltaTime * acceleration;
        }
        // decrease speedZ < 0 when not pressing w
        if (!walkPressed && speedZ > 0)
        {
            speedZ -= Time.deltaTime * deceleration;
        }
        // increase speedX > 0 when not pressing a
        if (!walkLeftPressed && speedX < 0)
        {
            speedX += Time.deltaTime * deceleration;
        }
        // decrease speedX > 0 when not pressing d
        if (!walkRightPressed && speedX > 0)
        {
            speedX -= Time.deltaTime * deceleration;
        }
        // Increase speedZ < 0 when not pressing s
        if (!walkBackwardPressed && speedZ < 0)
        {
            speedZ += Time.deltaTime * deceleration;
        }
        // Reset speedZ if not pressed and not zero inital
        if (!walkPressed && !walkBackwardPressed && speedZ != 0 && speedZ > -0.5f && speedZ < 0.5f)
        {
            // Releasing a walk stops the axis at once: from 0.5 with a 0.01 s frame and
            // deceleration 2, the speed falls to 0.48, which is inside the ±0.5 band, so it
            // becomes 0. Releasing a run decays step by step until the speed drops below 0.5.
            speedZ = 0f;
        }

        // Reset speedX if not pressed and not zero inital
        if (!walkLeftPressed && !walkRightPressed && speedX != 0 && speedX > -0.5f && speedX < 0.5f)
        {
            speedX = 0f;
        }

        // check for walkForwardPressed, runPressed and speedZ > currentMaxVelocity
        if (walkPressed && runPressed && speedZ > currentMaxSpeed)
            speedZ = currentMaxSpeed;
        else if ((walkPressed && speedZ > currentMaxSpeed))
            speedZ -= Time.deltaTime * deceleration;
        else if ((walkPressed && speedZ < currentMaxSpeed) && speedZ > (currentMaxSpeed - 0.05f))
        {
            // Reached when forward is held and the speed is below the ceiling but within 0.05 of
            // it. Above the ceiling, a run is clamped at once, while a walk after a run loses
            // deceleration per second, so dropping from 2.0 to 0.5 at deceleration 2 takes about
            // 0.75 s.
            speedZ = currentMaxSpeed;
        }
        // check for walkBackwardPressed, runPressed and speedZ < -currentMaxVelocity
        if (walkBackwardPressed && runPressed && speedZ < -currentMaxSpeed)
            speedZ = -currentMaxSpeed;
        else if ((walkBackwardPressed && speedZ < -currentMaxSpeed))
            speedZ += Time.deltaTime * deceleration;
        else if ((walkBackwardPressed && speedZ > -currentMaxSpeed) && speedZ < (-currentMaxSpeed + 0.05f))
        {
            // Mirror of the forward rules for backward speed, with the signs reversed.
            speedZ = -currentMaxSpeed;
        }
        // the same rules for walkRightPressed and walkLeftPressed, on speedX
        if (walkRightPressed && runPressed && speedX > currentMaxSpeed)
            speedX = currentMaxSpeed;
        else if ((walkRightPressed && speedX > currentMaxSpeed))
            speedX -= Time.deltaTime * deceleration;
        else if ((walkRightPressed && speedX < currentMaxSpeed) && speedX > (currentMaxSpeed - 0.05f))
            speedX = currentMaxSpeed;
        // Left uses the same three rules as right, mirrored around zero.
        if (walkLeftPressed && runPressed && speedX < -currentMaxSpeed)
            speedX = -currentMaxSpeed;
        else if ((walkLeftPressed && speedX < -currentMaxSpeed))
            speedX += Time.deltaTime * deceleration;
        else if ((walkLeftPressed && speedX > -currentMaxSpeed) && speedX < (-currentMaxSpeed + 0.05f))
            speedX = -currentMaxSpeed;
    }

}
