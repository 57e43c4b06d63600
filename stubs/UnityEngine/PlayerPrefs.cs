// Stand-in for Unity's PlayerPrefs: typed values kept in memory and written through to a JSON file (env STUBS_PLAYERPREFS).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static string s_Path;

        static PlayerPrefs()
        {
            Host.Resetting += Load;
            Load();
        }

        // File layout: {"int": {key: n}, "float": {key: x}, "string": {key: s}}.
        static void Load()
        {
            s_Values.Clear();
            s_Path = Environment.GetEnvironmentVariable("STUBS_PLAYERPREFS") ?? "playerprefs.json";
            string json = File.Exists(s_Path) ? File.ReadAllText(s_Path) : "";
            if (json.Trim().Length == 0)
            {
                return;
            }
            JsonObject root = JsonNode.Parse(json).AsObject();
            foreach (var pair in root["int"]?.AsObject() ?? new JsonObject())
            {
                s_Values[pair.Key] = pair.Value.GetValue<int>();
            }
            foreach (var pair in root["float"]?.AsObject() ?? new JsonObject())
            {
                s_Values[pair.Key] = pair.Value.GetValue<float>();
            }
            foreach (var pair in root["string"]?.AsObject() ?? new JsonObject())
            {
                s_Values[pair.Key] = pair.Value.GetValue<string>();
            }
        }

        public static void Save()
        {
            var root = new JsonObject { ["int"] = new JsonObject(), ["float"] = new JsonObject(), ["string"] = new JsonObject() };
            foreach (var pair in s_Values)
            {
                switch (pair.Value)
                {
                    case int i:
                        root["int"][pair.Key] = i;
                        break;
                    case float f:
                        root["float"][pair.Key] = f;
                        break;
                    default:
                        root["string"][pair.Key] = (string)pair.Value;
                        break;
                }
            }
            File.WriteAllText(s_Path, root.ToJsonString());
        }

        static T Get<T>(string key, T defaultValue)
        {
            return s_Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        static void Set(string key, object value)
        {
            // Each set writes the whole file straight away, whereas Unity keeps changes in memory
            // until Save is called or the application quits.
            s_Values[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return s_Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (s_Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            s_Values.Clear();
            Save();
        }
    }
}
