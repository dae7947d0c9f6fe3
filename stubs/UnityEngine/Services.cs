// Stand-in for the engine's platform services (Application, Debug, Gizmos, PlayerPrefs, RemoteSettings, Analytics, Social) and inspector attributes: they keep what they are told for a caller to read; nothing is drawn or sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor => false;
        public static bool isMobilePlatform { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        // Host side: the last address opened and whether Quit was called.
        public static string lastURL;
        public static bool quitRequested;

        static Application()
        {
            Engine.OnReset += () => { isMobilePlatform = false; targetFrameRate = -1; lastURL = null; quitRequested = false; };
        }

        public static void OpenURL(string url) => lastURL = url;
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
    }

    public static class Gizmos
    {
        public static Color color { set { } }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        // Host side: the file that Save writes; setting it loads that file.
        public static string filePath { set { path = value; Load(); } }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);

        // Host side: empties memory only (Engine.Reset).
        public static void Clear() => values.Clear();

        // Like the engine, a key stored as another type reads as the default.
        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        // One line per key: type letter, key and value, tab-separated, escaped to printable ASCII.
        public static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.Select(p =>
                (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t" +
                Escape(p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : p.Value.ToString())));
        }

        // Replaces memory with the file's values (none if there is no file).
        public static void Load()
        {
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string value = System.Text.RegularExpressions.Regex.Unescape(parts[2]);
                values[System.Text.RegularExpressions.Regex.Unescape(parts[1])] =
                    parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) :
                    parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
            }
        }

        static string Escape(string s)
        {
            var b = new StringBuilder();
            foreach (char c in s)
            {
                if (c < ' ' || c > '~' || c == '\\') b.Append("\\u").Append(((int)c).ToString("x4"));
                else b.Append(c);
            }
            return b.ToString();
        }
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;

        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        static RemoteSettings()
        {
            Engine.OnReset += () => { ints.Clear(); Updated = null; };
        }

        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int v) ? v : defaultValue;

        // Host side: the values the service would send, and its update notice.
        public static void Set(string key, int value) => ints[key] = value;
        public static void RaiseUpdated() => Updated?.Invoke();
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement { }

    // The default platform: no service is here, so signing in and reporting fail.
    public class Local : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        // Host side: every event sent, in order.
        public static readonly List<(string name, IDictionary<string, object> data)> events = new List<(string, IDictionary<string, object>)>();

        static Analytics()
        {
            Engine.OnReset += () => events.Clear();
        }

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add((customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}

// Namespaces the scripts only name in a using.
namespace UnityEngine.Rendering { internal static class ServicesAnchor { } }
namespace UnityEngine.Experimental.Rendering { internal static class ServicesAnchor { } }
