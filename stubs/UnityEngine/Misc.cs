// Stand-in for Unity's Debug, PlayerPrefs, Random, Input, Cursor, Application, WWW and inspector
// attributes. Not the real engine: plain replacements; prefs live in a text file, input is set by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Kept in memory; read from and written to a text file (env PREFS_FILE, else prefs.txt).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Environment.GetEnvironmentVariable("PREFS_FILE") is string p && p != "" ? p : "prefs.txt";

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[1]), v = Unescape(p[2]);
                        values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        /// <summary>Writes one line per key: type (i, f or s), key and value, tab-separated and escaped.</summary>
        public static void Save()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(FilePath, Values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t"
                + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        internal static void Reset() => values = null;

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        /// <summary>
        /// NextDouble never yields 1, so value stays below 1 and the float Range stays below max,
        /// while Unity's Random.value and float Random.Range can return both ends.
        /// </summary>
        public static float value => (float)rng.NextDouble();
    }

    /// <summary>Keys and axes the host sets; each holds for the next frame only.</summary>
    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>(), nextAxes = new Dictionary<string, float>();

        /// <summary>
        /// Both reads test the same one-frame set, so a key given to PressKey counts as held and as
        /// newly pressed for exactly one frame; in Unity GetKeyDown is true only on the first frame
        /// and GetKey for as long as the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// An axis never set gives 0 here, while Unity throws an ArgumentException for an axis name
        /// its input settings don't define; values are also not smoothed as Unity's keyboard axes
        /// are.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        /// <summary>Stand-in only: the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) => nextKeys.Add(key);
        /// <summary>Stand-in only: the axis has this value during the next frame.</summary>
        public static void SetAxis(string axisName, float value) => nextAxes[axisName] = value;

        internal static void NextFrame()
        {
            (keys, nextKeys) = (nextKeys, keys);
            nextKeys.Clear();
            (axes, nextAxes) = (nextAxes, axes);
            nextAxes.Clear();
        }

        internal static void Reset()
        {
            keys.Clear(); nextKeys.Clear(); axes.Clear(); nextAxes.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        /// <summary>
        /// Fixed answers: the platform always reads LinuxPlayer and isPlaying always true, whatever
        /// the host is, while Unity reports the real platform and false in the editor outside play
        /// mode.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        /// <summary>
        /// Taken from the DATA_DIR variable or, when that is unset or empty, the working directory,
        /// rather than Unity's per-platform application data folder.
        /// </summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("DATA_DIR") is string d && d != "" ? d : Directory.GetCurrentDirectory();
        public static void Quit() => Engine.quitRequested = true;
    }

    /// <summary>Loads file:// URLs and paths from disk at once; other URLs through HttpClient in the background.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;
        public string url { get; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        public bool isDone => done;
        public override bool keepWaiting => !done;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://") || !url.Contains("://"))
            {
                string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
                if (File.Exists(path)) bytes = File.ReadAllBytes(path);
                else error = "Cannot open file " + path;
                done = true;
                return;
            }
            Task.Run(async () =>
            {
                try { using (var http = new HttpClient()) bytes = await http.GetByteArrayAsync(url); }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }

        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute(float height = 8) { this.height = height; } }
    public class MultilineAttribute : PropertyAttribute { public readonly int lines; public MultilineAttribute(int lines = 3) { this.lines = lines; } }
    public class TextAreaAttribute : PropertyAttribute { }
    public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public class ExecuteInEditMode : Attribute { }
    public class DisallowMultipleComponent : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    /// <summary>AddComponent adds the named components first when they are missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }
}
