// Stand-in for the Unity engine: the input state, which the host sets for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Space, LeftArrow, RightArrow, UpArrow, DownArrow, Escape, LeftShift, R, A, D, W, S, Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        // Host-facing: the pointer in pixels from the bottom left, and the wheel's turn in this frame.
        public static Vector3 mousePosition;
        public static float scroll;

        // Host-facing: a key that goes down is down for the next frame only, then held.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed)
            {
                held.Remove(key);
            }
            else if (held.Add(key))
            {
                down.Add(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            scroll = 0;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        static float Pair(KeyCode minus, KeyCode minus2, KeyCode plus, KeyCode plus2) =>
            (GetKey(plus) || GetKey(plus2) ? 1 : 0) - (GetKey(minus) || GetKey(minus2) ? 1 : 0);

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
                case "Vertical": return Pair(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
                case "Mouse ScrollWheel": return scroll;
                default: return 0;
            }
        }

        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
    }
}
