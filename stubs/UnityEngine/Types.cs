// Stand-in for the Unity engine's small types, time, saved settings and resources, written so the game's scripts run without Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Only addition and division by a scalar exist here, while Unity's Vector3 has many more
        /// operators.
        /// </summary>
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    }

    public struct Quaternion
    {
        /// <summary>
        /// Identity is all zeros here, unlike Unity, whose identity quaternion has w set to 1.
        /// </summary>
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }

    public static class Debug
    {
        public static void Log(object message) => Runner.Print("log: " + message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "persistent") : p;
            }
        }

        public static void Quit()
        {
            Runner.Print("quit");
            Runner.Quit = true;
        }
    }

    // Kept as JSON in playerprefs.txt under persistentDataPath, written on each Set.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        internal static void Forget() => prefs = null;

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;

        public static void SetInt(string key, int value)
        {
            // Unlike Unity, where PlayerPrefs reach disk on Save or on quit, each SetInt rewrites
            // the whole file.
            Prefs[key] = value.ToString();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Texture : Object
    {
    }

    // The picture's bytes are kept as they are; nothing is decoded.
    public class Texture2D : Texture
    {
        internal byte[] data;
    }

    // Reads Resources/<path>.json or .txt as TextAsset, Resources/<path>.png as Texture2D, from the output folder.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path), name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in new[] { ".json", ".txt" })
                    if (File.Exists(file + ext))
                        return new TextAsset { name = name, text = File.ReadAllText(file + ext) };
            if (type.IsAssignableFrom(typeof(Texture2D)) && File.Exists(file + ".png"))
                return new Texture2D { name = name, data = File.ReadAllBytes(file + ".png") };
            return null;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
