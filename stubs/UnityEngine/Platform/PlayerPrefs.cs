// Stand-in for UnityEngine's PlayerPrefs: int and string values kept in prefs.json in the data
// folder, written on every Set and on Save, read again when the folder changes or on reset.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFile;

        static PlayerPrefs()
        {
            EngineHost.Resetting += () => loadedFile = null;
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "prefs.json"); }
        }

        static Store Current
        {
            get
            {
                string file = FilePath;
                if (file != loadedFile)
                {
                    loadedFile = file;
                    store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Current.Ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Current.Strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            // Every Set writes the file at once, where Unity keeps the value in memory until Save
            // or quit.
            Current.Ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Current.Strings[key] = value;
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
