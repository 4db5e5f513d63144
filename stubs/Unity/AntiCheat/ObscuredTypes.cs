// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat): obscured value types that hold their value plainly
// (there is no memory cheating to guard against here), ObscuredPrefs stored through PlayerPrefs under the same keys,
// and the detector and constants types whose namespaces src/ imports. Not the real library.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        [SerializeField] int value;
        ObscuredInt(int v) { value = v; }
        public int GetDecrypted() => value;
        public static implicit operator ObscuredInt(int v) => new ObscuredInt(v);
        public static implicit operator int(ObscuredInt v) => v.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredLong
    {
        [SerializeField] long value;
        ObscuredLong(long v) { value = v; }
        public long GetDecrypted() => value;
        public static implicit operator ObscuredLong(long v) => new ObscuredLong(v);
        public static implicit operator long(ObscuredLong v) => v.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredFloat
    {
        [SerializeField] float value;
        ObscuredFloat(float v) { value = v; }
        public float GetDecrypted() => value;
        public static implicit operator ObscuredFloat(float v) => new ObscuredFloat(v);
        public static implicit operator float(ObscuredFloat v) => v.value;
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredBool
    {
        [SerializeField] bool value;
        ObscuredBool(bool v) { value = v; }
        public bool GetDecrypted() => value;
        public static implicit operator ObscuredBool(bool v) => new ObscuredBool(v);
        public static implicit operator bool(ObscuredBool v) => v.value;
        public override string ToString() => value.ToString();
    }

    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public static float GetFloat(string key, float defaultValue = 0f) => PlayerPrefs.GetFloat(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString());
        public static long GetLong(string key, long defaultValue = 0) => long.TryParse(PlayerPrefs.GetString(key, ""), out long v) ? v : defaultValue;
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    // src/ only imports this namespace (nothing can tamper with the obscured values here); the type keeps it in existence.
    public class ObscuredCheatingDetector : MonoBehaviour { }
}

namespace CodeStage.AntiCheat.Common
{
    // src/ only imports this namespace; the type keeps it in existence.
    public static class NamespaceHolder { }
}
