// Stand-in for the Unity engine's Input: axes, buttons and mouse set by the host
// (Engine.SetAxis/SetButton/SetMouse), no tilt; Down/Up hold for the frame the state changes.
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

        /// <summary>
        /// An axis the host never set gives 0 here, where Unity throws for an axis that is not set
        /// up. A set value also comes back as is, without the smoothing Unity's GetAxis applies to
        /// keyboard axes.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return held.Contains("b:" + buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains("b:" + buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains("b:" + buttonName); }
        public static bool GetMouseButton(int button) { return held.Contains("m:" + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains("m:" + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains("m:" + button); }
        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
    }
}
