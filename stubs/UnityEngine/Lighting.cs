// Stand-in for the Unity engine's Light, LightShadows and RenderSettings: settings only.

namespace UnityEngine
{
    public enum LightShadows { None = 0, Hard = 1 }

    public class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }
}
