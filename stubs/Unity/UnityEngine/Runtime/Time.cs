// Stand-in for Unity (UnityEngine): Time, in simulated game time advanced by the player loop. Not the real engine.
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0 ? 0 : value; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Advance(float seconds)
        {
            if (seconds < 0) seconds = 0;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds * s_TimeScale;
            time += deltaTime;
            frameCount++;
            Activation.Tick();
        }

        internal static void ResetClock() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; s_TimeScale = 1f; }
    }
}
