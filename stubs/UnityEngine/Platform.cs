// Part of the Unity stand-in: Time, Input, Screen, Application, PlayerPrefs, Debug, Camera, Gizmos and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.s_DeltaTime;
        public static float unscaledDeltaTime => Engine.s_UnscaledDeltaTime;
        /// <summary>Scaled game time at the start of this frame (sum of deltaTime).</summary>
        public static float time => (float)Engine.s_Time;
        public static double timeAsDouble => Engine.s_Time;
        public static float unscaledTime => (float)Engine.s_UnscaledTime;
        /// <summary>Simulated: the unscaled time the driver has run (not the wall clock).</summary>
        public static float realtimeSinceStartup => (float)Engine.s_UnscaledTime;
        public static float timeSinceLevelLoad => (float)Engine.s_Time;
        public static float timeScale { get => Engine.s_TimeScale; set => Engine.s_TimeScale = value < 0 ? 0 : value; }
        public static int frameCount => (int)Engine.s_Frame;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27,
    }

    /// <summary>Fed by StandIn.PressPointer/ReleasePointer/PressKey: one queued edge is taken per frame.</summary>
    public static class Input
    {
        static readonly Queue<(bool press, Vector2 pos)> s_PointerQueue = new Queue<(bool, Vector2)>();
        static readonly Queue<(KeyCode key, bool down)> s_KeyQueue = new Queue<(KeyCode, bool)>();
        static bool s_Held, s_Down, s_Up;
        static Vector3 s_MousePos;
        static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];

        internal static void QueuePointer(bool press, Vector2 pos) => s_PointerQueue.Enqueue((press, pos));
        internal static void QueueKey(KeyCode k) { s_KeyQueue.Enqueue((k, true)); s_KeyQueue.Enqueue((k, false)); }
        internal static void ResetState()
        {
            s_PointerQueue.Clear(); s_KeyQueue.Clear(); s_Held = s_Down = s_Up = false; s_MousePos = Vector3.zero;
            s_KeysHeld.Clear(); s_KeysDown.Clear(); s_KeysUp.Clear(); s_Touches = new Touch[0];
        }

        internal static void NextFrame()
        {
            s_Down = s_Up = false;
            s_KeysDown.Clear(); s_KeysUp.Clear();
            bool mobile = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
            if (s_PointerQueue.Count > 0)
            {
                var (press, pos) = s_PointerQueue.Dequeue();
                if (press) { s_MousePos = new Vector3(pos.x, pos.y, 0); if (!s_Held) { s_Held = true; s_Down = true; } }
                else if (s_Held) { s_Held = false; s_Up = true; }
            }
            if (mobile && (s_Down || s_Up || s_Held))
                s_Touches = new[] { new Touch { position = s_MousePos,
                    phase = s_Down ? TouchPhase.Began : s_Up ? TouchPhase.Ended : TouchPhase.Stationary } };
            else s_Touches = new Touch[0];
            if (s_KeyQueue.Count > 0)
            {
                var (k, down) = s_KeyQueue.Dequeue();
                if (down) { s_KeysDown.Add(k); s_KeysHeld.Add(k); }
                else { s_KeysUp.Add(k); s_KeysHeld.Remove(k); }
            }
        }

        public static bool GetKey(KeyCode key) => s_KeysHeld.Contains(key) || s_KeysUp.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_KeysUp.Contains(key);
        public static bool anyKey => s_KeysHeld.Count > 0 || s_Held;
        public static bool anyKeyDown => s_KeysDown.Count > 0 || s_Down;
        public static bool GetMouseButton(int button) => button == 0 && (s_Held || s_Up);
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static Vector3 mousePosition => s_MousePos;
        public static int touchCount => s_Touches.Length;
        public static Touch GetTouch(int index) => s_Touches[index];
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static bool fullScreen { get; set; } = true;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown,
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    /// <summary>Environment: PLAYER_PLATFORM, PLAYER_VERSION, PLAYER_DATA_DIR, PLAYER_LANGUAGE (read on first use, again after StandIn.Reset()).</summary>
    public static class Application
    {
        static RuntimePlatform? s_Platform;
        static string s_DataDir;
        internal static void ResetState() { s_Platform = null; s_DataDir = null; }

        public static RuntimePlatform platform
        {
            get
            {
                if (s_Platform == null)
                {
                    string p = Environment.GetEnvironmentVariable("PLAYER_PLATFORM");
                    if (string.Equals(p, "iOS", StringComparison.OrdinalIgnoreCase)) s_Platform = RuntimePlatform.IPhonePlayer;
                    else s_Platform = Enum.TryParse(p, true, out RuntimePlatform rp) ? rp : RuntimePlatform.LinuxPlayer;
                }
                return s_Platform.Value;
            }
        }
        public static string version => Environment.GetEnvironmentVariable("PLAYER_VERSION") is string v && v.Length > 0 ? v : "1.0.0";
        public static string persistentDataPath
        {
            get
            {
                if (s_DataDir == null)
                {
                    string d = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR");
                    if (string.IsNullOrEmpty(d)) d = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
                    d = Path.GetFullPath(d);
                    Directory.CreateDirectory(d);
                    s_DataDir = d;
                }
                return s_DataDir;
            }
        }
        public static string dataPath => persistentDataPath;
        public static string temporaryCachePath => persistentDataPath;
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("PLAYER_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url)
        {
            StandIn.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }
        public static void Quit() { StandIn.QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    /// <summary>Stored as JSON in Application.persistentDataPath/PlayerPrefs.txt, written on every change.</summary>
    public static class PlayerPrefs
    {
        sealed class Entry { public string t { get; set; } public string v { get; set; } }
        static Dictionary<string, Entry> s_Data;
        internal static void ResetState() { s_Data = null; }
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, Entry> Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                s_Data = new Dictionary<string, Entry>();
                try
                {
                    if (File.Exists(FilePath))
                        s_Data = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, Entry>();
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
                return s_Data;
            }
        }
        static void Write()
        {
            try { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true })); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not write " + FilePath + ": " + e.Message); }
        }
        static void Set(string key, string t, string v) { Data[key] = new Entry { t = t, v = v }; Write(); }
        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Data.TryGetValue(key, out var e) && e.t == "i" && int.TryParse(e.v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) =>
            Data.TryGetValue(key, out var e) && e.t == "f" && float.TryParse(e.v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var e) && e.t == "s" ? e.v : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Write(); }
        public static void DeleteAll() { Data.Clear(); Write(); }
        public static void Save() => Write();
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>Every line goes to Console.Error (stdout stays the Player's screen) and to StandIn.LogLines.</summary>
    public static class Debug
    {
        const int MaxLines = 5000;
        static void Write(string kind, object message)
        {
            string line = kind + ": " + (message == null ? "Null" : message.ToString());
            lock (StandIn.LogLines)
            {
                StandIn.LogLines.Add(line);
                if (StandIn.LogLines.Count > MaxLines) StandIn.LogLines.RemoveRange(0, StandIn.LogLines.Count - MaxLines);
            }
            if (StandIn.EchoLog) Console.Error.WriteLine(line);
        }
        public static void Log(object message) => Write("Log", message);
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));
        public static void LogException(Exception exception)
        {
            lock (StandIn.Exceptions) StandIn.Exceptions.Add(exception);
            Write("Exception", exception);
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static bool isDebugBuild => true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>One world unit = one screen pixel; the screen centre is world (0,0), whatever the camera's transform.</summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public bool orthographic = true;
        public float orthographicSize = 640f;
        public float depth;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;

        public static Camera[] allCameras => Engine.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
        public static int allCamerasCount => allCameras.Length;
        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;
    }
}
