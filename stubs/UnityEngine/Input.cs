// Stand-in for the Unity engine's Input: axes, buttons, keys, mouse and tilt set by the host
// (Engine.SetAxis/SetButton/SetKey/SetMouse...); Down/Up hold for the frame the state changes.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> wanted = new HashSet<string>(), held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        internal static void Set(string id, bool on) { if (on) wanted.Add(id); else wanted.Remove(id); }
        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            foreach (string id in wanted) if (!held.Contains(id)) down.Add(id);
            foreach (string id in held) if (!wanted.Contains(id)) up.Add(id);
            held.Clear(); held.UnionWith(wanted);
        }
        internal static void Clear()
        {
            axes.Clear(); wanted.Clear(); held.Clear(); down.Clear(); up.Clear();
            mousePosition = Vector3.zero; acceleration = Vector3.zero;
        }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return held.Contains("b:" + buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains("b:" + buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains("b:" + buttonName); }
        public static bool GetKey(KeyCode key) { return held.Contains("k:" + key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains("k:" + key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains("k:" + key); }
        public static bool GetMouseButton(int button) { return held.Contains("m:" + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains("m:" + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains("m:" + button); }
        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }
}
