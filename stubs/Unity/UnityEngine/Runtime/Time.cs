// Stand-in for Unity (UnityEngine): Time, in simulated game time advanced by the player loop. Not the real engine.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            if (seconds < 0) seconds = 0;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds;
            time += deltaTime;
            frameCount++;
            Activation.Tick();
        }

        internal static void ResetClock() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; }
    }
}
