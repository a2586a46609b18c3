// Stand-in for the Unity engine's Time, Application, PlayerPrefs, Debug, Screen, Resources and ScriptableObject
// (working: simulated time, PlayerPrefs kept in a file, log through Engine.Log).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return Engine.s_InFixed ? fixedDeltaTime : (float)Engine.s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float time { get { return (float)TimeNow; } }
        internal static double TimeNow { get { return Engine.s_InFixed ? Engine.s_FixedTime : Engine.s_Time; } }
        public static float fixedTime { get { return (float)Engine.s_FixedTime; } }
        public static float unscaledTime { get { return (float)Engine.s_Unscaled; } }
        public static float realtimeSinceStartup { get { return (float)Engine.s_Unscaled; } }
    }

    public static class Application
    {
        static string s_DataPath;

        /// <summary>Settable by the host; default a folder under the system temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath == null) s_DataPath = Path.Combine(Path.GetTempPath(), "slicegame-data");
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
            set { s_DataPath = value; PlayerPrefs.Unload(); }
        }

        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Fixed at true whatever machine runs this stub; in Unity the value depends on the
        /// platform the player runs on.
        /// </summary>
        public static bool isMobilePlatform { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// Only logs the address, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        /// <summary>
        /// Unity closes the running player; this stub only logs and sets Engine.QuitRequested.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_File;

        internal static void Unload() { s_Values = null; }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                s_File = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (File.Exists(s_File))
                    foreach (string line in File.ReadAllLines(s_File))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return s_Values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else b.Append(c);
            }
            return b.ToString();
        }

        /// <summary>
        /// Every Set call rewrites the whole file at once through Save, whereas Unity keeps changes
        /// in memory until Save is called or the application quits.
        /// </summary>
        static void Put(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, string> p in Values) b.Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value)).Append('\n');
            File.WriteAllText(s_File, b.ToString());
        }

        // Values are stored with a type letter: i (int), f (float), s (string).
        static bool TryGet(string key, char type, out string v)
        {
            v = null;
            if (!Values.TryGetValue(key, out string raw) || raw.Length == 0 || raw[0] != type) return false;
            v = raw.Substring(1);
            return true;
        }

        public static void SetInt(string key, int value) { Put(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Put(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Put(key, "s" + (value ?? "")); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return TryGet(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return TryGet(key, 'f', out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return TryGet(key, 's', out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Debug
    {
        /// <summary>False: the game runs as a release build (settable for tests).</summary>
        public static bool isDebugBuild { get; set; }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Engine.Write(Text(message)); }
        /// <summary>
        /// The context argument is ignored here; in Unity it selects the object that the console
        /// entry points to.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Engine.Write("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Engine.Write("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        /// <summary>Pauses the editor in Unity; nothing here.</summary>
        public static void Break() { }

        /// <summary>
        /// Empty body: nothing is drawn, unlike Unity, which draws the line in the Scene view for
        /// the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Defaults to a 720 by 1280 portrait screen and can be set by the host, whereas Unity's
        /// width and height report the real display and have no setter.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>Host: makes an asset loadable by path (as if under a Resources folder).</summary>
        public static void Register(string path, Object asset) { s_Assets[path] = asset; }

        internal static void Clear() { s_Assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (!s_Assets.TryGetValue(path, out Object o) || o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            return o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.m_Name = "";
            Created(so);
            return so;
        }

        internal static void Created(ScriptableObject so)
        {
            Engine.s_ScriptableObjects.Add(so);
            Engine.SendTo(so, "Awake");
            Engine.SendTo(so, "OnEnable");
        }
    }
}
