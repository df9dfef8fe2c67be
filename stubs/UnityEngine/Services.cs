// Stand-in for the Unity engine's services: Debug, PlayerPrefs (kept in a file), Input (set by
// the start or a test), Screen (a phone's, upright), Application, Handheld, ScreenCapture, and Social (a sign-in
// service: a plain local user whose reported scores and achievements are kept and logged).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>Kept in the file named by the PLAYERPREFS_FILE setting (default playerprefs.prefs).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string path;

        public static string FilePath
        {
            get { return path ?? (path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.prefs"); }
            set { path = value; values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }

        static string Get(string key)
        {
            return Values.TryGetValue(key, out string v) ? v : null;
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // The whole file is rewritten on every set, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key) ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // Newlines become spaces so a value stays on one line of the file; Unity stores the
            // string unchanged.
            Set(key, value.Replace('\n', ' '));
        }

        static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }
    }

    public enum KeyCode
    {
        A,
        Q,
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The start or a test holds a touch or keys; the phases follow frame by frame.</summary>
    public static class Input
    {
        static bool touchWasDown;
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keysLastFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();

        public static bool touchHeld;
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return keysThisFrame.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysThisFrame.Contains(key) && !keysLastFrame.Contains(key);
        }

        internal static void BeginFrame()
        {
            touches.Clear();
            if (touchHeld || touchWasDown)
            {
                TouchPhase phase = !touchHeld ? TouchPhase.Ended : touchWasDown ? TouchPhase.Stationary : TouchPhase.Began;
                // Position is left at zero; Unity reports where the finger is.
                touches.Add(new Touch { phase = phase });
            }
            touchWasDown = touchHeld;
            keysLastFrame.Clear();
            keysLastFrame.UnionWith(keysThisFrame);
            keysThisFrame.Clear();
            keysThisFrame.UnionWith(keysHeld);
        }

        internal static void Reset()
        {
            touchHeld = touchWasDown = false;
            touches.Clear();
            keysHeld.Clear();
            keysLastFrame.Clear();
            keysThisFrame.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, while Unity reads it from the device and its orientation.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public enum SystemLanguage
    {
        English
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always false here; Unity gives true when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        public static string persistentDataPath
        {
            // Gives the folder of the prefs file, not Unity's own per-app data folder.
            get { return Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.FilePath)); }
        }
    }

    public enum AndroidActivityIndicatorStyle
    {
        DontShow = -1,
        Large = 0
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing here; on a device Unity shows or stops a loading spinner.
        /// </summary>
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
        }

        public static void StopActivityIndicator()
        {
        }
    }

    /// <summary>Writes a blank screenshot file into Application.persistentDataPath.</summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            string file = Path.Combine(Application.persistentDataPath, filename);
            // An empty file is written at once; Unity saves a PNG of the rendered frame at the end
            // of the frame.
            File.WriteAllBytes(file, new byte[0]);
            Debug.Log("Screenshot written: " + file);
        }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        public static ILocalUser localUser = new LocalUser();
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            Debug.Log("Social: score " + score + " reported to " + board);
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            Debug.Log("Social: achievement " + achievementID + " at " + progress);
            callback?.Invoke(true);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements screen opened");
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard screen opened");
        }
    }
}
