// Engine stand-in: simulated, deterministic time. Each frame advances by the set frame delta scaled by
// timeScale; realtimeSinceStartup advances unscaled.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        internal static bool inFixedStep;
        internal static float levelLoadTime;
        static float frameDelta;

        public static float time { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        /// <summary>
        /// Gives the frame's scaled delta unsmoothed, unlike Unity, whose smoothDeltaTime is a
        /// smoothed average of recent frame times.
        /// </summary>
        public static float smoothDeltaTime { get { return frameDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float unscaledDelta)
        {
            frameCount++;
            realtimeSinceStartup += unscaledDelta;
            frameDelta = unscaledDelta * scale;
            time += frameDelta;
        }

        internal static void Reset()
        {
            scale = 1f; inFixedStep = false; levelLoadTime = 0f; frameDelta = 0f;
            time = 0f; fixedTime = 0f; frameCount = 0; realtimeSinceStartup = 0f; fixedDeltaTime = 0.02f;
        }
    }
}
