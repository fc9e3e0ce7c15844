// Stand-in for UnityEngine (CoreModule): PlayerPrefs, kept in a JSON file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> s_Values;

        /// <summary>
        /// Prefs are kept in one JSON file under Application.persistentDataPath, unlike Unity,
        /// which on Windows keeps them in the registry.
        /// </summary>
        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    Read();
                }
                return s_Values;
            }
        }

        static void Read()
        {
            string file = FilePath;
            if (!File.Exists(file))
            {
                return;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    foreach (JsonProperty entry in document.RootElement.EnumerateObject())
                    {
                        JsonElement value = entry.Value;
                        if (value.ValueKind == JsonValueKind.String)
                        {
                            s_Values[entry.Name] = value.GetString();
                        }
                        else if (value.TryGetProperty("int", out JsonElement i))
                        {
                            s_Values[entry.Name] = i.GetInt32();
                        }
                        else if (value.TryGetProperty("float", out JsonElement f))
                        {
                            s_Values[entry.Name] = f.GetSingle();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: can not read " + file + ": " + e.Message);
            }
        }

        public static void Save()
        {
            if (s_Values == null)
            {
                return;
            }
            string file = FilePath;
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, object> entry in s_Values)
                    {
                        if (entry.Value is string)
                        {
                            writer.WriteString(entry.Key, (string)entry.Value);
                            continue;
                        }
                        writer.WriteStartObject(entry.Key);
                        if (entry.Value is int)
                        {
                            writer.WriteNumber("int", (int)entry.Value);
                        }
                        else
                        {
                            writer.WriteNumber("float", (float)entry.Value);
                        }
                        writer.WriteEndObject();
                    }
                    writer.WriteEndObject();
                }
                File.WriteAllBytes(file + ".tmp", stream.ToArray());
            }
            File.Move(file + ".tmp", file, true);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }
    }
}
