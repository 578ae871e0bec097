// Stand-in for the Unity engine's Screen: a fixed-size display.

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }
}
