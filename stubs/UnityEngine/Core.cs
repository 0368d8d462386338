// Stand-in for the Unity engine's static services (Time, Application, Screen, Input, Debug, PlayerPrefs,
// Resources, QualitySettings), WWW, WaitForSeconds and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.W.deltaTime; } }
        public static float time { get { return (float)Engine.W.time; } }
    }

    public static class Application
    {
        public static int targetFrameRate;

        /// <summary>The shipped StreamingAssets folder beside the binaries.</summary>
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>From the GAME_DATA_PATH environment variable, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GamesGraphicsMedia");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Console.WriteLine("[Application] open URL " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// This is a fixed size. Unity reports the actual screen or window resolution.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
    }

    public static class Input
    {
        /// <summary>Set by the player's touch commands.</summary>
        public static Vector3 mousePosition { get { return Engine.W.mousePosition; } set { Engine.W.mousePosition = value; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        static Logger _logger;
        public static Logger logger { get { return _logger ?? (_logger = new Logger()); } }

        public static void Log(object message) { if (logger.logEnabled) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { if (logger.logEnabled) Console.Error.WriteLine("warning: " + message); }
        public static void LogError(object message) { if (logger.logEnabled) Console.Error.WriteLine("error: " + message); }
    }

    /// <summary>Kept in a JSON file under persistentDataPath, written on each Set.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            public Dictionary<string, object> values;
        }
        static Store store;

        static Dictionary<string, object> Values
        {
            get
            {
                if (store == null) store = new Store();
                if (store.values == null)
                    store.values = File.Exists(store.path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(store.path))
                        : new Dictionary<string, object>();
                return store.values;
            }
        }

        /// <summary>
        /// The file is written on every Set. Unity keeps changes in memory until PlayerPrefs.Save
        /// or quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            File.WriteAllText(store.path, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        /// <summary>The saved keys and values, in key order (the player's prefs command).</summary>
        public static IEnumerable<KeyValuePair<string, object>> All() { return Values.OrderBy(p => p.Key, StringComparer.Ordinal); }
    }

    public static class Resources
    {
        /// <summary>The prefab Inspector.json lists as "Resources/" + path; with no other assets here, a blank prefab named path.</summary>
        public static Object Load(string path)
        {
            Transform listed = Engine.W.roots.FirstOrDefault(r => r.name == "Resources" && r.gameObject.asset);
            foreach (var part in path.Split('/')) listed = listed == null ? null : listed.children.FirstOrDefault(c => c.name == part);
            if (listed != null) return listed.gameObject;
            var go = new GameObject(path) { madeUp = true, asset = true };
            Engine.W.roots.Remove(go.transform);
            return go;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Reads a path or file:// URL at once.</summary>
    public class WWW
    {
        public readonly byte[] bytes;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        public bool isDone { get { return true; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class DisallowMultipleComponent : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
