// Stands in for Unity's engine: Time (advanced by PlayerLoop.Frame), Screen (a 1080 x 1920 portrait phone),
// Application, Debug (written to the console) and PlayerPrefs (a JSON file under Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double m_Time;
        internal static double m_UnscaledTime;
        private static float m_DeltaTime;
        private static float m_TimeScale = 1f;
        private static int m_FrameCount;

        public static float time { get { return (float)m_Time; } }
        public static float deltaTime { get { return m_DeltaTime; } }
        public static float unscaledTime { get { return (float)m_UnscaledTime; } }
        public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = value; } }
        /// <summary>
        /// Fixed, with no setter; in Unity 0.02 is only the default and the property can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get { return m_FrameCount; } }

        internal static void Advance(float dt)
        {
            m_FrameCount++;
            // Unity caps deltaTime at Time.maximumDeltaTime; here any dt is taken whole and only
            // scaled by timeScale.
            m_DeltaTime = dt * m_TimeScale;
            m_Time += m_DeltaTime;
            m_UnscaledTime += dt;
        }

        internal static void Reset()
        {
            m_Time = 0;
            m_UnscaledTime = 0;
            m_DeltaTime = 0f;
            m_TimeScale = 1f;
            m_FrameCount = 0;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static int sleepTimeout { get; set; }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        internal static string m_PersistentDataPath;

        // PlayerLoop.SetPersistentDataPath, else the environment variable FARMEST_DATA_PATH, else ./persistent.
        public static string persistentDataPath
        {
            get
            {
                string path = m_PersistentDataPath;
                if (string.IsNullOrEmpty(path)) path = Environment.GetEnvironmentVariable("FARMEST_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The game plays as the Android phone it was made for.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "com.brataren.farmest"; } }
        public static string productName { get { return "Farmest"; } }
        /// <summary>
        /// Only stored: nothing here paces frames by it, and it starts at 0, where Unity's default
        /// is -1.
        /// </summary>
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Logs the URL where Unity would open it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
    }

    // Keys of int or string, kept in <persistentDataPath>/playerprefs.json: read when first needed,
    // written by Save() and when the host quits (PlayerLoop.Quit).
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (JProperty p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                    {
                        // Only int and string values are kept here; Unity's PlayerPrefs also
                        // stores floats.
                        if (p.Value.Type == JTokenType.Integer) values[p.Name] = (int)p.Value;
                        else values[p.Name] = (string)p.Value;
                    }
                }
                return values;
            }
        }

        // Forgets what is in memory; the next use reads the file again.
        internal static void Reload() { values = null; }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
