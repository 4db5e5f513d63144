// Stand-in for Unity (UnityEngine): AndroidJavaObject/AndroidJavaClass. In the editor there is no Java side: each
// call is logged and answers the default value. With UNITY_PLATFORM=Android the few calls the game waits on are
// answered as the phone's activity would (UnitySendMessage to the "AndroidCallBack" object, with values from the
// UNITY_ANDROID_* settings); the activity's install(url) downloads the file (through UNITY_URL_MAP), reports its
// progress to DownProgressCallBack on the player loop and logs the install that a phone would do; the rest are
// logged. Not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_ClassName;
        List<object> m_Items;
        internal AndroidJavaObject(string className, bool isClass) { m_ClassName = className; }
        public AndroidJavaObject(string className, params object[] args) : this(className, false) { Bridge<object>(this, "<init>", args); }

        static string Setting(string name, string fallback) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? fallback : v; }

        // The activity's UnitySendMessage: the named method on the named scene object.
        static void SendToUnity(string method, string value) => GameObject.Find("AndroidCallBack")?.SendMessage(method, value);

        // The single dispatch point for every call into the Java side.
        static T Bridge<T>(AndroidJavaObject self, string member, object[] args)
        {
            string a = args == null ? "" : string.Join(", ", args.Select(x => x == null ? "null" : x is AndroidJavaObject j ? j.m_ClassName : x.ToString()));
            bool phone = Application.platform == RuntimePlatform.Android;
            Debug.Log($"AndroidJava: {self.m_ClassName}.{member}({a})" + (phone ? "" : " - no Java side, returns default"));
            if (!phone) return default;
            switch (self.m_ClassName + "." + member)
            {
                case "com.unity3d.player.UnityPlayerActivity.GetUnityCall":
                    SendToUnity("QuDaoCallBack", Setting("UNITY_ANDROID_CHANNEL", "1"));
                    SendToUnity("IemiCallBack", Setting("UNITY_ANDROID_IMEI", "860000000000001"));
                    SendToUnity("OAIDCallBack", Setting("UNITY_ANDROID_OAID", "0000-stand-in-oaid"));
                    SendToUnity("PinPaiCallBack", Setting("UNITY_ANDROID_BRAND", "StandIn"));
                    SendToUnity("SoftIdCallBack", Setting("UNITY_ANDROID_SOFT_ID", "1"));
                    break;
                case "com.unity3d.player.UnityPlayerActivity.install":
                    Install((string)args[0]);
                    break;
                case "com.unity3d.player.UnityPlayerActivity.testWxLogin":
                    SendToUnity("WxCallBack", Setting("UNITY_ANDROID_WX", "stand-in-openid|stand-in-unionid|微信玩家|"));
                    break;
                case "com.unity3d.player.UnityPlayer.get currentActivity":
                case "com.unity3d.player.UnityPlayerActivity.get mActivity":
                    return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity", false);
                case "java.util.ArrayList.add":
                    (self.m_Items ??= new List<object>()).Add(args[0]);
                    return (T)(object)true;
                case "java.util.ArrayList.size":
                    return (T)(object)(self.m_Items?.Count ?? 0);
            }
            return default;
        }

        static readonly HttpClient s_Http = new HttpClient();

        // The activity's download: the percentage received so far ("0.0" to "100.0") after each part, then the
        // install, which is the device's and is only logged.
        static void Install(string url)
        {
            var loop = SynchronizationContext.Current; // the player loop's: the call comes from a button
            Task.Run(async () =>
            {
                try
                {
                    using var resp = await s_Http.GetAsync(Networking.UnityWebRequest.MapUrl(url), HttpCompletionOption.ResponseHeadersRead);
                    resp.EnsureSuccessStatusCode();
                    long total = resp.Content.Headers.ContentLength ?? -1, read = 0;
                    using var body = await resp.Content.ReadAsStreamAsync();
                    var part = new byte[16384];
                    for (int n; (n = await body.ReadAsync(part)) > 0;)
                    {
                        read += n;
                        string percent = (total > 0 ? read * 100.0 / total : 0).ToString("0.0", CultureInfo.InvariantCulture);
                        loop.Post(_ => SendToUnity("DownProgressCallBack", percent), null);
                    }
                    loop.Post(_ => Debug.Log($"AndroidJava: install {url} ({read} bytes downloaded) - installing is the device's, not done here"), null);
                }
                catch (Exception e)
                {
                    loop.Post(_ => Debug.Log("AndroidJava: download of " + url + " failed: " + e.Message), null);
                }
            });
        }

        public void Call(string methodName, params object[] args) => Bridge<object>(this, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Bridge<T>(this, methodName, args);
        public void CallStatic(string methodName, params object[] args) => Bridge<object>(this, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Bridge<T>(this, methodName, args);
        public T Get<T>(string fieldName) => Bridge<T>(this, "get " + fieldName, null);
        public T GetStatic<T>(string fieldName) => Bridge<T>(this, "get " + fieldName, null);
        public void Set<T>(string fieldName, T val) => Bridge<object>(this, "set " + fieldName, new object[] { val });
        public void SetStatic<T>(string fieldName, T val) => Bridge<object>(this, "set " + fieldName, new object[] { val });
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}

// src imports UnityEngine.Android but calls nothing in it.
namespace UnityEngine.Android
{
    public struct Permission { }
}
