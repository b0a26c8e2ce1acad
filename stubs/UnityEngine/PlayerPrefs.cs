// Stand-in for the Unity engine's PlayerPrefs (UnityEngine.PlayerPrefs): keeps the values in a
// JSON file outside the checkout instead of the platform's preference store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        static readonly object sync = new object();
        static string path = DefaultPath();
        static string loadedFrom;
        static Store store;

        public static string Path
        {
            get { lock (sync) return path; }
            set { lock (sync) path = value; }
        }

        static string DefaultPath()
        {
            string env = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            if (!string.IsNullOrEmpty(env))
                return env;
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return System.IO.Path.Combine(dir, "jumpgame", "prefs.json");
        }

        // Loads the file the first time and again whenever Path has changed since.
        static Store Load()
        {
            if (store != null && loadedFrom == path)
                return store;
            store = new Store();
            loadedFrom = path;
            if (File.Exists(path))
            {
                try
                {
                    store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store();
                    store.ints ??= new Dictionary<string, int>();
                    store.floats ??= new Dictionary<string, float>();
                }
                catch (JsonException)
                {
                    store = new Store();
                }
            }
            return store;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (sync) return Load().ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (sync) return Load().floats.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            lock (sync)
            {
                Store s = Load();
                s.floats.Remove(key);
                s.ints[key] = value;
                // Every set writes the file at once, while Unity writes to disk on Save or when
                // the application quits.
                Write();
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (sync)
            {
                Store s = Load();
                s.ints.Remove(key);
                s.floats[key] = value;
                Write();
            }
        }

        public static void Save()
        {
            lock (sync) Write();
        }

        static void Write()
        {
            Store s = Load();
            string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonSerializer.Serialize(s, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
