// Stand-in for Unity (UnityEngine): Application, RuntimePlatform, NetworkReachability, SystemLanguage. Not the real engine.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);

        static string Setting(string name) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }

        public static RuntimePlatform platform => Enum.TryParse(Setting("UNITY_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.WindowsEditor;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static bool isFocused { get; internal set; } = true;
        public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;
        public static string version => Setting("UNITY_APP_VERSION") ?? "1.0";
        public static string identifier => Setting("UNITY_APP_IDENTIFIER") ?? "com.fruitgame.app";
        public static string productName => "水果碰碰消";
        public static string companyName => "DefaultCompany";
        public static string unityVersion => "2019.4.40f1";

        static string s_Root;
        internal static string ProjectRoot
        {
            get
            {
                string env = Setting("UNITY_PROJECT_ROOT");
                if (env != null) return Path.GetFullPath(env);
                if (s_Root != null) return s_Root;
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return s_Root = d.FullName;
                return s_Root = Directory.GetCurrentDirectory();
            }
        }
        static string Unix(string p) => p.Replace('\\', '/').TrimEnd('/');
        public static string dataPath => Unix(Path.Combine(ProjectRoot, "Assets"));
        public static string streamingAssetsPath => Unix(Setting("UNITY_STREAMING_ASSETS_PATH") ?? dataPath + "/StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                string p = Unix(Path.GetFullPath(Setting("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(ProjectRoot, "Library", "PersistentData")));
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string temporaryCachePath { get { string p = Unix(Path.Combine(persistentDataPath, "Cache")); Directory.CreateDirectory(p); return p; } }

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode) { Debug.Log("Application.Quit(" + exitCode + ")"); Player.QuitRequested = true; }
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static partial class Player
    {
        public static bool QuitRequested;
    }
}
