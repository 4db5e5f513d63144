// Stand-in for Unity (UnityEngine): AndroidJavaObject/AndroidJavaClass. As in the editor there is no Java side:
// each call is logged and answers the default value. Not the real engine.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_ClassName;
        internal AndroidJavaObject(string className, bool isClass) { m_ClassName = className; }
        public AndroidJavaObject(string className, params object[] args) : this(className, false) { Bridge<object>(className, "<init>", args); }

        // The single dispatch point for every call into the (absent) Java side.
        static T Bridge<T>(string className, string member, object[] args)
        {
            string a = args == null ? "" : string.Join(", ", args.Select(x => x == null ? "null" : x is AndroidJavaObject j ? j.m_ClassName : x.ToString()));
            Debug.Log($"AndroidJava: {className}.{member}({a}) - no Java side, returns default");
            return default;
        }

        public void Call(string methodName, params object[] args) => Bridge<object>(m_ClassName, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Bridge<T>(m_ClassName, methodName, args);
        public void CallStatic(string methodName, params object[] args) => Bridge<object>(m_ClassName, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Bridge<T>(m_ClassName, methodName, args);
        public T Get<T>(string fieldName) => Bridge<T>(m_ClassName, "get " + fieldName, null);
        public T GetStatic<T>(string fieldName) => Bridge<T>(m_ClassName, "get " + fieldName, null);
        public void Set<T>(string fieldName, T val) => Bridge<object>(m_ClassName, "set " + fieldName, new object[] { val });
        public void SetStatic<T>(string fieldName, T val) => Bridge<object>(m_ClassName, "set " + fieldName, new object[] { val });
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string Camera = "android.permission.CAMERA", Microphone = "android.permission.RECORD_AUDIO",
            FineLocation = "android.permission.ACCESS_FINE_LOCATION", CoarseLocation = "android.permission.ACCESS_COARSE_LOCATION",
            ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE", ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        public static bool HasUserAuthorizedPermission(string permission) => true;
        public static void RequestUserPermission(string permission) => Debug.Log("Permission.RequestUserPermission(" + permission + ")");
    }
}
