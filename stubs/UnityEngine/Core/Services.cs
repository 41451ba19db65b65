// Stand-in for the engine's PlayerPrefs (a file in the data folder), Application and Debug (to standard error).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> stored = new Dictionary<string, string>();
        static bool loaded;
        static Dictionary<string, string> values { get { if (!loaded) Load(); return stored; } }
        static string File => Path.Combine(Engine.DataPath, "PlayerPrefs.txt");

        internal static void Load()
        {
            loaded = true;
            stored.Clear();
            if (!System.IO.File.Exists(File)) return;
            foreach (string line in System.IO.File.ReadAllLines(File))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save or quitting.
        /// </summary>
        static void Set(string key, string value) { values[key] = value; Save(); }
        public static void Save() =>
            System.IO.File.WriteAllLines(File, values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));

        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value ?? "");
        /// <summary>
        /// Values are stored as text, so a key set with SetString("5") reads back as 5 here; Unity
        /// keeps types apart and returns the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
    }

    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        public static string persistentDataPath => Engine.DataPath;
        /// <summary>
        /// Fixed at Android, not the real platform as in Unity.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.standin.game";
        public static bool QuitRequested { get; private set; }
        public static event Action quitting;

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
            quitting?.Invoke();
        }
        internal static void Clear() { QuitRequested = false; quitting = null; }
    }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
