// Stand-in for Unity's PlayerPrefs: typed key/value storage kept between runs. The values live in
// one JSON file, "PlayerPrefs.json", in Engine.DataPath; every change is written through at once
// (so a run that ends any way keeps it), and the store is read again whenever Engine.DataPath
// names another folder than the one it was read from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private enum Kind
        {
            Int,
            Float,
            String
        }

        private struct Entry
        {
            public Kind kind;
            public int intValue;
            public float floatValue;
            public string stringValue;
        }

        private static readonly object gate = new object();
        private static readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
        private static string loadedFolder;

        private PlayerPrefs()
        {
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (gate)
            {
                Entry entry;
                if (Store().TryGetValue(key, out entry) && entry.kind == Kind.Int)
                {
                    return entry.intValue;
                }
                return defaultValue;
            }
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (gate)
            {
                Entry entry;
                if (Store().TryGetValue(key, out entry) && entry.kind == Kind.Float)
                {
                    return entry.floatValue;
                }
                return defaultValue;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (gate)
            {
                Entry entry;
                if (Store().TryGetValue(key, out entry) && entry.kind == Kind.String)
                {
                    return entry.stringValue;
                }
                return defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new Entry { kind = Kind.Int, intValue = value });
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, new Entry { kind = Kind.Float, floatValue = value });
        }

        public static void SetString(string key, string value)
        {
            // A null string is kept as the empty string, as the device stores it.
            Set(key, new Entry { kind = Kind.String, stringValue = value ?? "" });
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Store().ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Store().Remove(key))
                {
                    Write();
                }
            }
        }

        private static void Set(string key, Entry entry)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            lock (gate)
            {
                // Setting the value a key already holds changes nothing and writes nothing.
                Entry current;
                if (Store().TryGetValue(key, out current) && current.Equals(entry))
                {
                    return;
                }
                entries[key] = entry;
                Write();
            }
        }

        // The entries of the current data folder, read from its file when the folder changed.
        private static Dictionary<string, Entry> Store()
        {
            string folder = CurrentFolder();
            if (folder != loadedFolder)
            {
                entries.Clear();
                loadedFolder = folder;
                if (folder != null)
                {
                    Read(Path.Combine(folder, FileName));
                }
            }
            return entries;
        }

        private static string CurrentFolder()
        {
            string folder = Engine.DataPath;
            if (string.IsNullOrEmpty(folder))
            {
                return null;
            }
            return Path.GetFullPath(folder);
        }

        private static void Read(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllBytes(path)))
                {
                    foreach (JsonProperty property in document.RootElement.EnumerateObject())
                    {
                        string type = property.Value.GetProperty("type").GetString();
                        JsonElement value = property.Value.GetProperty("value");
                        Entry entry = new Entry();
                        switch (type)
                        {
                            case "int":
                                entry.kind = Kind.Int;
                                entry.intValue = value.GetInt32();
                                break;
                            case "float":
                                entry.kind = Kind.Float;
                                entry.floatValue = value.ValueKind == JsonValueKind.String
                                    ? float.Parse(value.GetString(), CultureInfo.InvariantCulture)
                                    : value.GetSingle();
                                break;
                            case "string":
                                entry.kind = Kind.String;
                                entry.stringValue = value.GetString() ?? "";
                                break;
                            default:
                                throw new FormatException("unknown type '" + type + "' for key '" + property.Name + "'");
                        }
                        entries[property.Name] = entry;
                    }
                }
            }
            catch (Exception ex) when (ex is JsonException || ex is FormatException || ex is InvalidOperationException
                || ex is KeyNotFoundException || ex is OverflowException)
            {
                // An unreadable file is set aside (not overwritten) and the prefs start empty.
                entries.Clear();
                string aside = path + ".unreadable";
                File.Move(path, aside, true);
                Engine.Print("PlayerPrefs: " + path + " could not be read (" + ex.Message + "); moved to " + aside
                    + ", starting empty");
            }
        }

        /// <summary>
        /// Unity keeps changes in memory and writes them to disk only on PlayerPrefs.Save or when
        /// the application quits; this stub has no Save.
        /// </summary>
        private static void Write()
        {
            if (loadedFolder == null)
            {
                return;
            }
            Directory.CreateDirectory(loadedFolder);
            string path = Path.Combine(loadedFolder, FileName);
            string temporary = path + ".tmp";
            using (FileStream stream = new FileStream(temporary, FileMode.Create, FileAccess.Write))
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions
            {
                Indented = true,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            }))
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, Entry> pair in entries)
                {
                    writer.WriteStartObject(pair.Key);
                    switch (pair.Value.kind)
                    {
                        case Kind.Int:
                            writer.WriteString("type", "int");
                            writer.WriteNumber("value", pair.Value.intValue);
                            break;
                        case Kind.Float:
                            writer.WriteString("type", "float");
                            float number = pair.Value.floatValue;
                            if (float.IsFinite(number))
                            {
                                writer.WriteNumber("value", number);
                            }
                            else
                            {
                                // JSON has no NaN or infinity numbers; they are kept as text.
                                writer.WriteString("value", number.ToString(CultureInfo.InvariantCulture));
                            }
                            break;
                        default:
                            writer.WriteString("type", "string");
                            writer.WriteString("value", pair.Value.stringValue);
                            break;
                    }
                    writer.WriteEndObject();
                }
                writer.WriteEndObject();
            }
            // Replacing the file in one step keeps the previous contents if the run ends mid-write.
            File.Move(temporary, path, true);
        }
    }
}
