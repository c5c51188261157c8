/*
 * Names the Animator parameters that the controller hashes once with Animator.StringToHash. Also
 * defines the enums used to request animations, attack slots and movements. Each string must match
 * a parameter in the Animator Controller exactly, or the hashed id refers to no parameter.
 */
using UnityEngine;

public class AnimatorParameterMapping : MonoBehaviour
{
    public static string LOCOMOTION_X = "SpeedX";
    public static string LOCOMOTION_Z = "SpeedZ";
    public static string ATTACK = "Attack";
    public static string ATTACK_SLOT = "AttackSlot";
    public static string ATTACK_NORMAL = "NormalAttack";
    public static string ATTACK_MEDIUM = "MediumAttack";
    public static string ATTACK_SPECIAL = "SpecialAttack";
    public static string JUMP = "Jump";
    public static string DIE = "isNotAlive";
    public static string GET_HIT = "isHit";


    public enum ANIMATE
    {
        IDLE,
        JUMP,
        ATTACK,
        GET_HIT,
        DIE
    }

    /// <summary>
    /// These numeric values are passed to the Animator with SetInteger on AttackSlot, so they must
    /// line up with the controller's transition conditions.
    /// </summary>
    public enum ATTACK_SLOTS
    {
        NONE = 0,
        SLOT_ONE = 1,
        SLOT_TWO = 2,
        SLOT_THREE = 3,
        SLOT_FOUR = 4
    }

    public enum MOVEMENT
    {
        IDLE = 0,
        WALK_FORWARD = 1,
        WALK_BACKWARD = 2,
        WALK_LEFT = 3,
        WALK_RIGHT = 4,
        RUN_LEFT = 5,
        RUN_RIGHT = 6,
        RUN_FORWARD = 7,
        RUN_BACKWARD = 8
    }
}
