// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): small settings kept in a file
// (PlayerPrefs.json) in the data folder, written on each change, read back in later runs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // each value is its type letter (i, f, s) followed by the value as text
        static Dictionary<string, string> s_Values;
        static string s_Path;

        static Dictionary<string, string> Values()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (s_Values == null || s_Path != path)
            {
                s_Path = path;
                s_Values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }
            return s_Values;
        }

        static string Get(string key, char type)
        {
            string v;
            if (Values().TryGetValue(key, out v) && v.Length > 0 && v[0] == type) return v.Substring(1);
            return null;
        }

        static void Set(string key, char type, string value)
        {
            Values()[key] = type + value;
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }

        public static void Save()
        {
            File.WriteAllText(s_Path != null ? s_Path : Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values()));
        }

        /// <summary>Forgets the cached values so that the next call reads the (current) data folder's file.</summary>
        internal static void Reload()
        {
            s_Values = null;
        }
    }
}
