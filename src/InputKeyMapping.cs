/*
 * Holds the key bindings read by the input code. The fields are static and writable, so
 * reassigning one changes the binding for every reader.
 */
using UnityEngine;

public class InputKeyMapping
{

    public static KeyCode FORWARD = KeyCode.W;
    public static KeyCode BACKWARD = KeyCode.S;
    public static KeyCode LEFT = KeyCode.A;
    public static KeyCode RIGHT = KeyCode.D;
    public static KeyCode JUMP = KeyCode.Space;
    public static KeyCode RUN = KeyCode.LeftShift;
    public static KeyCode ATTACK = KeyCode.Mouse0;
    public static KeyCode MOVE_CAMERA = KeyCode.Mouse2;

}
