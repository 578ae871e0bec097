// Stand-in for the Unity engine's Time: simulated clock advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta, fixedDelta = 0.02f, scale = 1f;
        internal static bool inFixedStep;

        public static float time { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDelta : frameDelta; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Sums the simulated steps here; in Unity it follows the real clock, even while the game
        /// is paused.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value > 0 ? value : fixedDelta; } }
        public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            realtimeSinceStartup += step;
            frameDelta = System.Math.Min(step, 1f / 3f) * scale;
            time += frameDelta;
        }
        internal static void Clear()
        {
            frameDelta = 0; fixedDelta = 0.02f; scale = 1f; inFixedStep = false;
            time = unscaledDeltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
        }
    }
}
