// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not available here): keys kept in prefs.json inside Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                // The values are reloaded from disk whenever persistentDataPath points somewhere
                // new, which cannot happen in Unity.
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, object>();
                    loadedFrom = path;
                    try
                    {
                        if (File.Exists(path))
                        {
                            foreach (var p in JObject.Parse(File.ReadAllText(path)).Properties())
                            {
                                switch (p.Value.Type)
                                {
                                    case JTokenType.Integer: values[p.Name] = p.Value.Value<int>(); break;
                                    case JTokenType.Float: values[p.Name] = p.Value.Value<float>(); break;
                                    case JTokenType.String: values[p.Name] = p.Value.Value<string>(); break;
                                }
                            }
                        }
                    }
                    catch (System.Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message); }
                }
                return values;
            }
        }

        /// <summary>
        /// Unity keeps changes in memory until Save or quit; here each setter calls Save, so every
        /// change rewrites the file.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            if (!Values.TryGetValue(key, out var v)) return defaultValue;
            if (v is float f) return f;
            if (v is int i) return i;
            return defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Values) o[kv.Key] = JToken.FromObject(kv.Value);
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, o.ToString(Formatting.Indented));
        }
    }
}
