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

    public static class Application
    {
        static string Setting(string name) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? null : v; }

        public static RuntimePlatform platform => Enum.TryParse(Setting("UNITY_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.WindowsEditor;
        /// <summary>
        /// Always true here, unlike Unity, where it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";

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
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath
        {
            get
            {
                string p = Unix(Path.GetFullPath(Setting("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(ProjectRoot, "Library", "PersistentData")));
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// Only logs and raises Player.QuitRequested for the host to poll, unlike Unity, where a
        /// built player shuts down.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit(0)"); Player.QuitRequested = true; }
        /// <summary>
        /// Only logs the address, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static partial class Player
    {
        public static bool QuitRequested;
    }
}
