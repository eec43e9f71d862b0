// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed values kept in memory and written to a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        /// <summary> Loaded from the file on first use; one line per key: type, key and value, escaped. </summary>
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (_prefs != null) return _prefs;
                _prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('|');
                        string v = Uri.UnescapeDataString(p[2]);
                        _prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? (object)int.Parse(v, CultureInfo.InvariantCulture) : v;
                    }
                return _prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            // Every set rewrites the whole file at once. Unity keeps changes in memory until Save
            // is called or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key, string defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteAll()
        {
            Prefs.Clear();
            File.Delete(FilePath);
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Prefs.Select(kv => (kv.Value is int ? "i|" : "s|") + Uri.EscapeDataString(kv.Key) + "|" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        internal static void ResetHost() { DeleteAll(); }
    }
}
