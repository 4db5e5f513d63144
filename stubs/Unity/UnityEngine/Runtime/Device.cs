// Stand-in for Unity (UnityEngine): Screen (720x1280 portrait), Resolution, SystemInfo, Handheld. Not the real engine.
using System;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320f;
        public static Resolution currentResolution => new Resolution { width = 720, height = 1280, refreshRate = 60 };
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = -2;
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        static string Setting(string n, string d) { string v = Environment.GetEnvironmentVariable(n); return string.IsNullOrEmpty(v) ? d : v; }
        public static string deviceModel => Setting("UNITY_DEVICE_MODEL", "Stand-in PC");
        public static string deviceName => Setting("UNITY_DEVICE_NAME", "StandIn");
        public static string deviceUniqueIdentifier => Setting("UNITY_DEVICE_ID", "00000000000000000000000000000000");
        public static string operatingSystem => Application.platform == RuntimePlatform.Android ? "Android OS 10 / API-29" : "Windows 10 (10.0.0) 64bit";
        public static int systemMemorySize => 4096;
        public static int processorCount => Environment.ProcessorCount;
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate()");
    }
}
