// Stand-in for Unity's PlayerPrefs: in memory, and kept in EngineHost.DataFolder/PlayerPrefs.txt when a folder is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> _values = new SortedDictionary<string, object>();

        private static string FilePath
        {
            get { return EngineHost.DataFolder == null ? null : Path.Combine(EngineHost.DataFolder, "PlayerPrefs.txt"); }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return _values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        /// <summary>Every entry (int, float or string values), by key: for the host's listing.</summary>
        public static IEnumerable<KeyValuePair<string, object>> Entries()
        {
            return new List<KeyValuePair<string, object>>(_values);
        }

        public static bool HasKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            _values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            _values.Clear();
            Save();
        }

        private static void Set(string key, object value)
        {
            _values[key] = value;
            // When a data folder is set, each change rewrites the whole file at once; Unity keeps
            // changes in memory until Save is called or the player quits.
            Save();
        }

        /// <summary>One entry a line: type letter (i, f, s), tab, key, tab, value (both URI-escaped).</summary>
        public static void Save()
        {
            var path = FilePath;
            if (path == null)
            {
                return;
            }
            var sb = new StringBuilder();
            foreach (var pair in _values)
            {
                var type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                var text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : pair.Value.ToString();
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(text)).Append('\n');
            }
            Directory.CreateDirectory(EngineHost.DataFolder);
            File.WriteAllText(path, sb.ToString());
        }

        internal static void Load()
        {
            _values.Clear();
            var path = FilePath;
            if (path == null || !File.Exists(path))
            {
                return;
            }
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                var key = Uri.UnescapeDataString(parts[1]);
                var text = Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "i")
                {
                    _values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                }
                else if (parts[0] == "f")
                {
                    _values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                }
                else
                {
                    _values[key] = text;
                }
            }
        }
    }
}
