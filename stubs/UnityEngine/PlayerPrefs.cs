// Stand-in for the Unity engine's PlayerPrefs: int/float/string values kept in a JSON file under
// Application.persistentDataPath (written on every change).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> store;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return store;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        JsonElement v = p.Value[1];
                        string kind = p.Value[0].GetString();
                        store[p.Name] = kind == "i" ? v.GetInt32() : kind == "f" ? v.GetSingle() : (object)v.GetString();
                    }
                return store;
            }
        }

        public static void Save()
        {
            using (var stream = File.Create(FilePath))
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var kv in Store)
                {
                    w.WriteStartArray(kv.Key);
                    if (kv.Value is int i) { w.WriteStringValue("i"); w.WriteNumberValue(i); }
                    else if (kv.Value is float f) { w.WriteStringValue("f"); w.WriteNumberValue(f); }
                    else { w.WriteStringValue("s"); w.WriteStringValue((string)kv.Value); }
                    w.WriteEndArray();
                }
                w.WriteEndObject();
            }
        }
        /// <summary>
        /// Each change is written to the file at once; Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Store[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Store.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Store.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Store.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Store.Remove(key)) Save(); }
        public static void DeleteAll() { Store.Clear(); Save(); }
    }
}
