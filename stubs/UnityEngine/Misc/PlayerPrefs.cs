// Stand-in for the Unity engine: PlayerPrefs, a key-value store kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Loaded on first use; Engine.Reset drops it so the next use reads the file again.
        static Dictionary<string, object> store;

        static PlayerPrefs()
        {
            StandIn.Engine.OnReset += () => store = null;
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, object> Store
        {
            get
            {
                if (store == null)
                {
                    store = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        // Each value is saved as [type, value] with type "i", "f" or "s".
                        var saved = JsonSerializer.Deserialize<Dictionary<string, JsonElement[]>>(File.ReadAllText(FilePath));
                        foreach (var pair in saved)
                        {
                            JsonElement v = pair.Value[1];
                            switch (pair.Value[0].GetString())
                            {
                                case "i": store[pair.Key] = v.GetInt32(); break;
                                case "f": store[pair.Key] = v.GetSingle(); break;
                                default: store[pair.Key] = v.GetString(); break;
                            }
                        }
                    }
                }
                return store;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Store.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        /// <summary>
        /// Set values stay in memory until Save writes the file; Unity also writes them when the
        /// application quits, while here an Engine.Reset before Save loses them.
        /// </summary>
        public static void SetInt(string key, int value) { Store[key] = value; }
        public static void SetFloat(string key, float value) { Store[key] = value; }
        public static bool HasKey(string key) { return Store.ContainsKey(key); }

        public static void Save()
        {
            var saved = new Dictionary<string, object[]>();
            foreach (var pair in Store)
            {
                saved[pair.Key] = new[] { pair.Value is int ? "i" : pair.Value is float ? "f" : "s", pair.Value };
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }
    }
}
