// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): typed key/value settings kept in
// PlayerPrefs.json under Application.persistentDataPath, read on first use and written on each change
// and on Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        /// <summary>
        /// Because of this lock, these methods can be called from any thread, while Unity's
        /// PlayerPrefs throws when called off the main thread.
        /// </summary>
        private static readonly object Sync = new object();
        private static Store _store;
        private static string _loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        // Reads the file again when the persistent data folder has changed since the last read.
        private static Store Current
        {
            get
            {
                string path = FilePath;
                if (_store == null || _loadedFrom != path)
                {
                    _store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), Options) : new Store();
                    _loadedFrom = path;
                }
                return _store;
            }
        }

        /// <summary>
        /// Every set and delete calls this, so the file is rewritten at once. Unity's PlayerPrefs
        /// keeps changes in memory until Save or quitting, and it stores them in a platform store
        /// (the registry on Windows) rather than in the persistent data folder.
        /// </summary>
        private static void Write()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Current, Options));
        }

        private static void Remove(Store store, string key)
        {
            store.Ints.Remove(key);
            store.Floats.Remove(key);
            store.Strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            lock (Sync)
            {
                Store s = Current;
                Remove(s, key);
                s.Ints[key] = value;
                Write();
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (Sync)
            {
                Store s = Current;
                Remove(s, key);
                s.Floats[key] = value;
                Write();
            }
        }

        public static void SetString(string key, string value)
        {
            lock (Sync)
            {
                Store s = Current;
                Remove(s, key);
                s.Strings[key] = value ?? string.Empty;
                Write();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (Sync)
            {
                int value;
                return Current.Ints.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (Sync)
            {
                float value;
                return Current.Floats.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (Sync)
            {
                string value;
                return Current.Strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (Sync)
            {
                Store s = Current;
                return s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key) || s.Strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (Sync)
            {
                Remove(Current, key);
                Write();
            }
        }

        public static void DeleteAll()
        {
            lock (Sync)
            {
                _store = new Store();
                _loadedFrom = FilePath;
                Write();
            }
        }

        public static void Save()
        {
            lock (Sync)
            {
                Write();
            }
        }
    }
}
