// Stand-in for the Unity engine's assets (Sprite, Texture, Material, AudioClip, TextAsset,
// Resources) and PlayerPrefs: not Unity. Art and sound are blank
// placeholders that only hold a name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public partial class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }
    public class AudioClip : Object { }
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>Host side: what a scene builder puts under a Resources path.</summary>
        public static void Register(string path, Object asset) { registered[path] = asset; }
        internal static void Clear() { registered.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object asset;
            if (registered.TryGetValue(path, out asset)) return type.IsInstanceOfType(asset) ? asset : null;
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            // A Sprite, Texture, Material or AudioClip at a path that wasn't registered is made up
            // as a blank one named after the path and kept for later loads, whereas Unity's
            // Resources.Load returns null when no asset is at the path.
            if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(Material) || type == typeof(AudioClip))
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                registered[path] = asset;
                return asset;
            }
            return null;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>Host side: where Save writes, as Unity keeps prefs between runs; null keeps them in memory.</summary>
        public static string FilePath;

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        public static IEnumerable<KeyValuePair<string, object>> All() { return values.OrderBy(p => p.Key, StringComparer.Ordinal); }

        public static void Save()
        {
            if (FilePath == null) return;
            File.WriteAllLines(FilePath, All().Select(p =>
                (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t" +
                (p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\n", "\\n"))));
        }

        public static void Load()
        {
            values.Clear();
            if (FilePath == null || !File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var parts = line.Split('\t');
                if (parts.Length < 3) continue;
                var raw = string.Join("\t", parts.Skip(2));
                if (parts[0] == "i") values[parts[1]] = int.Parse(raw, CultureInfo.InvariantCulture);
                else if (parts[0] == "f") values[parts[1]] = float.Parse(raw, CultureInfo.InvariantCulture);
                else values[parts[1]] = System.Text.RegularExpressions.Regex.Unescape(raw);
            }
        }
    }
}
