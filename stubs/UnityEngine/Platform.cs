// Stand-in for the game engine's platform services (UnityEngine and its SceneManagement, Analytics,
// SocialPlatforms, GameCenter and Networking namespaces) and for the device (AndroidJavaClass):
// preferences kept in memory, input delivered by the host, and one printed line for each effect
// outside the game.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        /// <summary>
        /// Fixed at one thirtieth of a second; in Unity it is the measured length of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30f; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message?.ToString()); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, for the life of the process; Unity's PlayerPrefs are written to
        /// persistent storage.
        /// </summary>
        internal static readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>(StringComparer.Ordinal);
        public static int GetInt(string key) { return values.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static IEnumerable<KeyValuePair<string, int>> All { get { return values; } }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }
    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Turkish }
    public enum ScreenOrientation { AutoRotation }

    public static class Application
    {
        public static int targetFrameRate;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static void OpenURL(string url) { Engine.Print("open url: " + url); }
        public static void Quit() { Engine.QuitRequested = true; Engine.Print("quit"); }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
        public static ScreenOrientation orientation;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed text; Unity returns the model of the device running the game.
        /// </summary>
        public static string deviceModel { get { return "example device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keyDown == key; }
        public static int touchCount { get { return Engine.touches.Length; } }
        public static Touch[] touches { get { return Engine.touches; } }
    }

    /// <summary>The device: system settings the host sets, read through the Java bridge calls the game makes.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly Dictionary<string, int> SystemSettings = new Dictionary<string, int>();
        /// <summary>
        /// Call and GetStatic give a new empty object for any name. CallStatic ignores the class
        /// and method and returns the SystemSettings entry named by the last argument, or 0. The
        /// Unity bridge calls into Java instead.
        /// </summary>
        public T Call<T>(string method, params object[] args) { return (T)(object)new AndroidJavaObject(); }
        public T GetStatic<T>(string field) { return (T)(object)new AndroidJavaObject(); }
        public T CallStatic<T>(string method, params object[] args)
        {
            SystemSettings.TryGetValue((string)args[args.Length - 1], out int v);
            return (T)(object)v;
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }

    /// <summary>The sign-in service: the local player signs in; reported achievements are kept in memory.</summary>
    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; Engine.Print("signed in"); callback(true); }
        }

        class Achievement : SocialPlatforms.IAchievement
        {
            public string id { get; set; }
        }

        static LocalUser user = new LocalUser();
        static readonly List<Achievement> reported = new List<Achievement>();
        public static SocialPlatforms.ILocalUser localUser { get { return user; } }
        public static IEnumerable<string> Reported { get { return reported.Select(a => a.id); } }
        internal static void Reset() { user = new LocalUser(); reported.Clear(); }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!reported.Any(a => a.id == achievementID)) reported.Add(new Achievement { id = achievementID });
            Engine.Print("achievement reported: " + achievementID);
            callback(user.authenticated);
        }

        public static void ShowAchievementsUI() { Engine.Print("achievements UI shown"); }
        public static void LoadAchievements(Action<SocialPlatforms.IAchievement[]> callback) { callback(reported.ToArray()); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName) { Engine.Print("analytics: " + customEventName); }
    }
}

namespace UnityEngine.Networking
{
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The scene is replaced at the end of the frame, as the engine does.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.RequestScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
    }
}
