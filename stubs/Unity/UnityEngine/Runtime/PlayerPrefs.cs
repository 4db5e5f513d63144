// Stand-in for Unity (UnityEngine): PlayerPrefs, kept as a JSON file in Application.persistentDataPath. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, JsonElement> s_Data;
        static string s_File;

        static Dictionary<string, JsonElement> Data
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Data == null || s_File != file)
                {
                    s_File = file; s_Data = new Dictionary<string, JsonElement>();
                    try { if (File.Exists(file)) s_Data = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) ?? s_Data; }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + file + ": " + e.Message); }
                }
                return s_Data;
            }
        }

        static void Put(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            // Every set and every delete here writes the whole file at once, whereas Unity keeps
            // changes in memory until Save is called or the application quits.
            lock (s_Lock) { Data[key] = JsonSerializer.SerializeToElement(value); Save(); }
        }
        static bool TryGet(string key, out JsonElement e) { lock (s_Lock) return Data.TryGetValue(key ?? "", out e); }

        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => TryGet(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => TryGet(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => TryGet(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static bool HasKey(string key) => TryGet(key, out _);
        public static void DeleteKey(string key) { lock (s_Lock) { if (Data.Remove(key ?? "")) Save(); } }

        public static void Save()
        {
            lock (s_Lock)
            {
                var d = Data;
                // Written beside the file and moved over it, so a killed process leaves the last whole save.
                File.WriteAllText(s_File + ".tmp", JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
                File.Move(s_File + ".tmp", s_File, true);
            }
        }
    }
}
