// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in "PlayerPrefs.json" in
// persistentDataPath and written on each change. Not Unity's code.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are int, float or string; null until read from the file.
        private static Dictionary<string, object> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        // The file is {"key": {"int": 1}} / {"float": 1.5} / {"string": "text"}.
        public static void Save()
        {
            var json = new StringBuilder("{\n");
            int count = 0;
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string kind = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string value = pair.Value is string s ? JsonUtility.Quote(s) : JsonUtility.Number(pair.Value);
                json.Append("    ").Append(JsonUtility.Quote(pair.Key)).Append(": {\"").Append(kind).Append("\": ").Append(value).Append('}');
                json.Append(++count < Values.Count ? ",\n" : "\n");
            }
            json.Append('}');
            File.WriteAllText(FilePath, json.ToString());
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = Read();
                }
                return s_Values;
            }
        }

        private static Dictionary<string, object> Read()
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return values;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(FilePath)))
            {
                foreach (JsonProperty entry in document.RootElement.EnumerateObject())
                {
                    foreach (JsonProperty typed in entry.Value.EnumerateObject())
                    {
                        if (typed.Name == "int")
                        {
                            values[entry.Name] = typed.Value.GetInt32();
                        }
                        else if (typed.Name == "float")
                        {
                            values[entry.Name] = typed.Value.GetSingle();
                        }
                        else
                        {
                            values[entry.Name] = typed.Value.GetString();
                        }
                    }
                }
            }
            return values;
        }

        // Forgets the values in memory; the next use reads the file again (Reset, a new save folder).
        internal static void Unload()
        {
            s_Values = null;
        }
    }
}
