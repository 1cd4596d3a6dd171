// Stand-in for UnityEngine.Time (Unity engine, not available here): simulated time, advanced by Engine.Frame.
namespace UnityEngine
{
    /// <summary>
    /// Simulated clock reset by ResetClock; fixedTime here just returns time, unlike Unity, where
    /// it is the last fixed step's time.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float fixedTime { get { return time; } }

        internal static void ResetClock()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
            fixedDeltaTime = Engine.FrameTime;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
