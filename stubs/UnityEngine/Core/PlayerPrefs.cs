// Stand-in for UnityEngine.PlayerPrefs (Unity engine): a JSON file <dataPath>/PlayerPrefs.txt, written on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> prefs;
        static string loaded_from;

        static string FilePath => Path.Combine(Application.dataPath, "PlayerPrefs.txt");
        static Dictionary<string, string[]> Prefs
        {
            get
            {
                if (prefs != null && loaded_from == FilePath) return prefs;
                loaded_from = FilePath;
                prefs = null;
                try { if (File.Exists(loaded_from)) prefs = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(loaded_from)); }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
                return prefs ??= new Dictionary<string, string[]>();
            }
        }
        internal static void Reset() { prefs = null; loaded_from = null; }

        /// <summary>
        /// Every set writes the file at once, unlike Unity, which keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }
        static string Get(string key, string type) => Prefs.TryGetValue(key, out var v) && v.Length == 2 && v[0] == type ? v[1] : null;

        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, "i") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "s") ?? defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void Save()
        {
            var p = Prefs;
            Directory.CreateDirectory(Path.GetDirectoryName(loaded_from));
            File.WriteAllText(loaded_from, JsonSerializer.Serialize(p));
        }
    }
}
