// Stand-in for UnityEngine.PlayerPrefs: int/float/string values kept in PlayerPrefs.json in StandIn.Engine.DataPath
// (loaded on first use, written through on every change and on Save).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        sealed class Entry
        {
            public string Kind;   // "int", "float", "string"
            public string Value;
        }

        static Dictionary<string, Entry> s_Values;
        static string s_LoadedFrom;

        static Dictionary<string, Entry> Values
        {
            get
            {
                string path = Path.Combine(Engine.DataPath, FileName);
                if (s_Values == null || s_LoadedFrom != path) Load(path);
                return s_Values;
            }
        }

        static void Load(string path)
        {
            s_Values = new Dictionary<string, Entry>();
            s_LoadedFrom = path;
            try
            {
                if (!File.Exists(path)) return;
                using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (var p in doc.RootElement.EnumerateObject())
                    {
                        var kind = p.Value.GetProperty("kind").GetString();
                        var val = p.Value.GetProperty("value").GetString();
                        s_Values[p.Name] = new Entry { Kind = kind, Value = val };
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        /// <summary>Drops the loaded values so the next use reads the file again (Engine.Reset, DataPath change).</summary>
        internal static void Unload() { s_Values = null; s_LoadedFrom = null; }

        static void Write()
        {
            var path = Path.Combine(Engine.DataPath, FileName);
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (var kv in s_Values)
                    {
                        w.WriteStartObject(kv.Key);
                        w.WriteString("kind", kv.Value.Kind);
                        w.WriteString("value", kv.Value.Value);
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                File.WriteAllBytes(path, ms.ToArray());
            }
        }

        /// <summary>
        /// Unlike Unity, which writes preferences to disk only on Save or when the application
        /// quits, this stub rewrites the whole file on every Set, DeleteKey and DeleteAll.
        /// </summary>
        static void Set(string key, string kind, string value)
        {
            Values[key] = new Entry { Kind = kind, Value = value };
            Write();
        }

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
        {
            if (Values.TryGetValue(key, out var e) && e.Kind == "int" && int.TryParse(e.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v)) return v;
            return defaultValue;
        }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
        {
            if (Values.TryGetValue(key, out var e) && e.Kind == "float" && float.TryParse(e.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) return v;
            return defaultValue;
        }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
        {
            if (Values.TryGetValue(key, out var e) && e.Kind == "string") return e.Value;
            return defaultValue;
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        public static void DeleteAll() { Values.Clear(); Write(); }
        public static void Save() { var v = Values; Write(); }
    }
}
