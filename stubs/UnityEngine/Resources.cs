// Stand-in for the Unity engine: Resources, the asset types, JsonUtility and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string name, string text) { this.name = name; this.text = text; }
        public string text { get; }
    }

    /// <summary>A blank placeholder: only its name (the last segment of its path).</summary>
    public class Sprite : Object { }

    /// <summary>A blank placeholder: only its name (the last segment of its path).</summary>
    public class AudioClip : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        /// <summary>The registered prefab at path, else the text file there, else null.</summary>
        public static Object Load(string path) => (Object)StandIn.Prefab(path) ?? LoadText(path);

        /// <summary>
        /// GameObject: the prefab registered under path (StandIn.RegisterPrefab), or null. TextAsset: the file
        /// Resources/path.* beside the program. Sprite, AudioClip: a blank placeholder for any path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            Type t = typeof(T);
            if (t == typeof(Object)) return Load(path) as T;
            if (t == typeof(GameObject)) return StandIn.Prefab(path) as T;
            if (t == typeof(TextAsset)) return LoadText(path) as T;
            if (t != typeof(Sprite) && t != typeof(AudioClip)) return null;
            string key = t.Name + ":" + path;
            if (!placeholders.TryGetValue(key, out Object o))
            {
                o = t == typeof(Sprite) ? new Sprite() : new AudioClip();
                o.name = Path.GetFileName(path);
                placeholders[key] = o;
            }
            return (T)o;
        }

        static TextAsset LoadText(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            string[] files = Directory.GetFiles(dir, name + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
                if (Path.GetFileNameWithoutExtension(f) == name) return new TextAsset(name, File.ReadAllText(f));
            return null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Public fields, nested objects and arrays (System.Text.Json).</summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>
    /// Kept in a JSON file (an object of strings): the file named by the PLAYERPREFS_FILE environment
    /// variable, else ~/.local/share/UnityStandIn/PlayerPrefs.json. Read on first use, written on every SetString.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string file;

        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null) return data;
                string env = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                file = !string.IsNullOrEmpty(env) ? env : Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "UnityStandIn", "PlayerPrefs.json");
                data = File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
                return data;
            }
        }

        /// <summary>The file is read again on the next access (StandIn.Reset).</summary>
        internal static void Reload() => data = null;

        public static void SetString(string key, string value)
        {
            Data[key] = value;
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            File.WriteAllText(file, JsonSerializer.Serialize(data));
        }

        public static string GetString(string key, string defaultValue = "") =>
            Data.TryGetValue(key, out string v) ? v : defaultValue;

        public static bool HasKey(string key) => Data.ContainsKey(key);
    }
}
