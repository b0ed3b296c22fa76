// Stand-in for UnityEngine's PlayerPrefs (engine not available): in memory, saved as JSON under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Small key/value settings; Save writes them to persistentDataPath/UnityPlayerPrefs.json.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "UnityPlayerPrefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                try
                {
                    if (File.Exists(FilePath))
                        s_Values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? s_Values;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs could not be read: " + e.Message); }
                return s_Values;
            }
        }

        /// <summary>Drops the in-memory values; the next access reads the file again.</summary>
        internal static void Reload() { s_Values = null; }

        private static string Get(string key, char kind)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null;
        }

        public static void SetString(string key, string value) { Values[key] = "s:" + (value ?? ""); }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

        public static void Save()
        {
            if (s_Values == null) return;
            try { File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Values)); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs could not be saved: " + e.Message); }
        }
    }
}
