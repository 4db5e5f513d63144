// Stand-in for Unity (UnityEngine): Screen (720x1280 portrait), Resolution, SystemInfo, Handheld. Not the real engine.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static Resolution currentResolution => new Resolution { width = 720, height = 1280 };
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in PC";
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate()");
    }
}
