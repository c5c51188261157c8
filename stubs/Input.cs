// Stand-in for the Unity engine's input: keys, mouse buttons, mouse position and axes as the host
// (Engine.Press, SetMousePosition, SetAxis) sets them for the coming frame. Plain own code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        A,
        D,
        E,
        H,
        R,
        S,
        W,
        Space,
        Escape,
        LeftShift,
        Mouse0,
        Mouse1,
        Mouse2
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; internal set; }

        internal static void Clear()
        {
            down.Clear();
            held.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }

        /// <summary>True on the frame the key was pressed only.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>True while the key is held.</summary>
        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
    }
}
