// Stand-in for Unity's legacy UnityEngine.Input, KeyCode and Cursor (Unity engine, not available here): keys and mouse are set by the host; "down" lasts one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static bool hooked;

        public static Vector3 mousePosition { get; private set; }

        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        // Host: press (and hold) a key; it reads as "down" until the end of the current frame.
        public static void Press(KeyCode key)
        {
            Hook();
            if (held.Add(key)) down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            Hook();
            if (held.Remove(key)) up.Add(key);
        }

        public static void ReleaseAll()
        {
            foreach (var k in new List<KeyCode>(held)) Release(k);
        }

        // Host: clears the one-frame "down"/"up" sets (also done automatically at the engine's end of frame).
        public static void EndFrame() { down.Clear(); up.Clear(); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        private static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.Phase += p => { if (p == EnginePhase.EndOfFrame) EndFrame(); };
        }
    }
}
