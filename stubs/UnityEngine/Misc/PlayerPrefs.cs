// Stand-in for Unity's UnityEngine.PlayerPrefs: int/float/string values by key, kept in "prefs.json" under
// Application.persistentDataPath as {"int":{..},"float":{..},"string":{..}}. Loaded on first use (again if the
// folder changes), written on every change and on Save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity keeps these values in a platform store (the registry on Windows, a plist on macOS,
    /// shared preferences on Android), not in a JSON file; this stub keeps them in the app's data
    /// folder, so changing Application.persistentDataPath switches to a different set of prefs.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "prefs.json";

        private static readonly object sync = new object();
        private static string loadedFrom;
        private static Dictionary<string, int> ints = new Dictionary<string, int>();
        private static Dictionary<string, float> floats = new Dictionary<string, float>();
        private static Dictionary<string, string> strings = new Dictionary<string, string>();

        public static void SetInt(string key, int value)
        {
            lock (sync)
            {
                Load();
                Remove(key);
                ints[key] = value;
                // Unity holds changes in memory until Save or a normal quit, but this stub already
                // has each change on disk, so nothing is lost when the app stops without saving.
                Write();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (sync)
            {
                Load();
                int value;
                return ints.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (sync)
            {
                Load();
                Remove(key);
                floats[key] = value;
                Write();
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (sync)
            {
                Load();
                float value;
                return floats.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (sync)
            {
                Load();
                Remove(key);
                strings[key] = value ?? string.Empty;
                Write();
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (sync)
            {
                Load();
                string value;
                return strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (sync)
            {
                Load();
                return ints.ContainsKey(key) || floats.ContainsKey(key) || strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (sync)
            {
                Load();
                if (Remove(key))
                {
                    Write();
                }
            }
        }

        public static void DeleteAll()
        {
            lock (sync)
            {
                Load();
                ints.Clear();
                floats.Clear();
                strings.Clear();
                Write();
            }
        }

        public static void Save()
        {
            lock (sync)
            {
                Load();
                Write();
            }
        }

        private static bool Remove(string key)
        {
            bool removed = ints.Remove(key);
            removed |= floats.Remove(key);
            removed |= strings.Remove(key);
            return removed;
        }

        private static string FilePath(string folder)
        {
            return Path.Combine(folder, FileName);
        }

        private static void Load()
        {
            string folder = Application.persistentDataPath;
            if (folder == loadedFrom)
            {
                return;
            }
            loadedFrom = folder;
            ints = new Dictionary<string, int>();
            floats = new Dictionary<string, float>();
            strings = new Dictionary<string, string>();
            string path = FilePath(folder);
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement section;
                    if (doc.RootElement.TryGetProperty("int", out section) && section.ValueKind == JsonValueKind.Object)
                    {
                        foreach (JsonProperty p in section.EnumerateObject())
                        {
                            ints[p.Name] = p.Value.GetInt32();
                        }
                    }
                    if (doc.RootElement.TryGetProperty("float", out section) && section.ValueKind == JsonValueKind.Object)
                    {
                        foreach (JsonProperty p in section.EnumerateObject())
                        {
                            floats[p.Name] = p.Value.GetSingle();
                        }
                    }
                    if (doc.RootElement.TryGetProperty("string", out section) && section.ValueKind == JsonValueKind.Object)
                    {
                        foreach (JsonProperty p in section.EnumerateObject())
                        {
                            strings[p.Name] = p.Value.GetString() ?? string.Empty;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An unreadable file counts as empty prefs, as a fresh install would.
                Debug.LogError("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        private static void Write()
        {
            string path = FilePath(loadedFrom);
            JsonWriterOptions options = new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                {
                    writer.WriteStartObject();
                    writer.WriteStartObject("int");
                    foreach (KeyValuePair<string, int> p in ints)
                    {
                        writer.WriteNumber(p.Key, p.Value);
                    }
                    writer.WriteEndObject();
                    writer.WriteStartObject("float");
                    foreach (KeyValuePair<string, float> p in floats)
                    {
                        if (float.IsNaN(p.Value) || float.IsInfinity(p.Value))
                        {
                            continue;
                        }
                        writer.WriteNumber(p.Key, p.Value);
                    }
                    writer.WriteEndObject();
                    writer.WriteStartObject("string");
                    foreach (KeyValuePair<string, string> p in strings)
                    {
                        writer.WriteString(p.Key, p.Value);
                    }
                    writer.WriteEndObject();
                    writer.WriteEndObject();
                }
                // Written beside and then moved, so a crash never leaves half a file.
                string temp = path + ".tmp";
                File.WriteAllBytes(temp, stream.ToArray());
                File.Move(temp, path, true);
            }
        }
    }
}
