// Engine stand-in: PlayerPrefs, kept in memory and written to PlayerPrefs.json in the data folder on
// Save, on quit and when the application is paused; read back on the first use after a start.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;
        static Dictionary<string, float> floats;
        static Dictionary<string, string> strings;

        static string FilePath { get { return Path.Combine(Settings.DataFolder, "PlayerPrefs.json"); } }

        class Stored
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static void Load()
        {
            if (ints != null) return;
            Stored s = File.Exists(FilePath) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(FilePath)) : new Stored();
            ints = s.ints; floats = s.floats; strings = s.strings;
        }

        public static void Save()
        {
            Load();
            Directory.CreateDirectory(Settings.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(new Stored { ints = ints, floats = floats, strings = strings }));
        }

        /// <summary>Drops what is in memory (unsaved changes are lost, as when the process ends).</summary>
        internal static void Unload() { ints = null; floats = null; strings = null; }

        static void Remove(string key) { ints.Remove(key); floats.Remove(key); strings.Remove(key); }

        public static void SetInt(string key, int value) { Load(); Remove(key); ints[key] = value; }
        public static void SetFloat(string key, float value) { Load(); Remove(key); floats[key] = value; }
        public static void SetString(string key, string value) { Load(); Remove(key); strings[key] = value; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { Load(); return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { Load(); return floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { Load(); return strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static bool HasKey(string key) { Load(); return ints.ContainsKey(key) || floats.ContainsKey(key) || strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Load(); Remove(key); }
        public static void DeleteAll() { Load(); ints.Clear(); floats.Clear(); strings.Clear(); }

        /// <summary>Every key with its value, for the host's prefs command.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All()
        {
            Load();
            List<KeyValuePair<string, object>> all = new List<KeyValuePair<string, object>>();
            foreach (var p in ints) all.Add(new KeyValuePair<string, object>(p.Key, p.Value));
            foreach (var p in floats) all.Add(new KeyValuePair<string, object>(p.Key, p.Value));
            foreach (var p in strings) all.Add(new KeyValuePair<string, object>(p.Key, p.Value));
            all.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
            return all;
        }
    }
}
