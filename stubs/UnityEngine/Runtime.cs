// Stand-in for the Unity engine's runtime services: Time, Input, Application, Screen, PlayerPrefs, Debug,
// Random and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Game time, advanced by Host.Step.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity's wall-clock value, this is the stepped game time, so it follows timeScale
        /// and only moves when the host advances a frame.
        /// </summary>
        public static float realtimeSinceStartup => time;
        public static float timeSinceLevelLoad => time - _levelStart;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        static float _levelStart;
        internal static void Advance(float dt) { deltaTime = dt * timeScale; time += deltaTime; frameCount++; }
        internal static void LevelLoaded() => _levelStart = time;
        internal static void Reset() { time = deltaTime = _levelStart = 0; frameCount = 0; timeScale = 1; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position; public TouchPhase phase; public int fingerId; }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>Pointer and keys, injected by the host (Host.PointerDown/PointerUp/Key).</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled = true;
        static bool _held, _next, _down, _up;
        static readonly HashSet<KeyCode> _keysNext = new HashSet<KeyCode>(), _keys = new HashSet<KeyCode>();
        internal static void Press(bool held) => _next = held;
        internal static void PressKey(KeyCode key) => _keysNext.Add(key);
        internal static void BeginFrame()
        {
            _down = _next && !_held; _up = !_next && _held; _held = _next;
            _keys.Clear(); _keys.UnionWith(_keysNext); _keysNext.Clear();
        }
        internal static void EndFrame() { }
        internal static void Reset() { _held = _next = _down = _up = false; _keys.Clear(); _keysNext.Clear(); mousePosition = Vector3.zero; }

        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false. Unity reports every
        /// mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && _held;
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;
        public static bool GetMouseButtonUp(int button) => button == 0 && _up;
        public static int touchCount => _held || _up ? 1 : 0;
        public static Touch GetTouch(int index) => new Touch
        {
            position = mousePosition,
            phase = _down ? TouchPhase.Began : _up ? TouchPhase.Ended : TouchPhase.Stationary
        };
        public static bool GetKeyUp(KeyCode key) => _keys.Contains(key);
        /// <summary>
        /// Only "escape" is recognised by name; any other name gives false, where Unity accepts
        /// every key name.
        /// </summary>
        public static bool GetKeyUp(string name) => name == "escape" && _keys.Contains(KeyCode.Escape);
        /// <summary>
        /// Only the pending key set is cleared, while the mouse button state is kept. Unity resets
        /// all input.
        /// </summary>
        public static void ResetInputAxes() { _keys.Clear(); }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, tvOS = 31 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    /// <summary>The running application: paths, URLs opened (recorded in Host.OpenedUrls), scene loading.</summary>
    public static class Application
    {
        static string _persistent;
        public static string persistentDataPath
        {
            get
            {
                // Unity's persistentDataPath is read-only. Here it defaults to a per-process temp
                // folder, and the setter can move it.
                if (_persistent == null) { _persistent = Path.Combine(Path.GetTempPath(), "unity-stub-" + Environment.ProcessId); Directory.CreateDirectory(_persistent); }
                return _persistent;
            }
            set { _persistent = value; Directory.CreateDirectory(value); }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = -1;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static int loadedLevel { get; internal set; }

        /// <summary>
        /// The URL is recorded and logged; nothing is opened, unlike Unity, which hands it to the
        /// system.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>Loads a scene at the end of the frame (Host runs its registered builder).</summary>
        public static void LoadLevel(int index) => Host.RequestScene(index);
        internal static void Reset() { loadedLevel = 0; platform = RuntimePlatform.Android; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    /// <summary>The screen; the host sets its size.</summary>
    public static class Screen
    {
        public static int width = 2048, height = 1536;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        internal static void Reset() { width = 2048; height = 1536; }
    }

    /// <summary>Saved preferences, in memory for the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => _values[key] = value;
        public static void SetString(string key, string value) => _values[key] = value;
        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static void DeleteAll() => _values.Clear();
    }

    /// <summary>Logging to the console, kept in Host.Log.</summary>
    public static class Debug
    {
        public static bool isDebugBuild = true;
        static void Write(string kind, object message)
        {
            var line = kind + ": " + message;
            lock (Host.Log) Host.Log.Add(line);
            if (Host.EchoLog) Console.WriteLine(line);
        }
        public static void Log(object message) => Write("Log", message);
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception e) => Write("Exception", e);
        public static void Assert(bool condition, string message = null) { if (!condition) Write("Assert", message); }
    }

    /// <summary>Seedable random numbers with the engine's ranges (int max exclusive, float max inclusive).</summary>
    public static class Random
    {
        /// <summary>
        /// With a fixed seed of 0, every run gives the same sequence until InitState is called.
        /// Unity seeds differently on each start.
        /// </summary>
        static System.Random _rng = new System.Random(0);
        public static void InitState(int seed) => _rng = new System.Random(seed);
        public static int Range(int min, int max) => max == min ? min : max < min ? _rng.Next(max, min) : _rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)_rng.NextDouble() * (max - min);
        public static float value => (float)_rng.NextDouble();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string item) { } }
}
