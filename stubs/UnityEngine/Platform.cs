// Part of the Unity stand-in: Time, Input, Screen, Application, PlayerPrefs, Debug, Camera, Gizmos and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's platform classes: screen, platform, language, data folder and input come
    /// from fixed values, environment variables and queues fed by StandIn, and Input.NextFrame
    /// turns one queued edge into this frame's button, touch and key state.
    /// </summary>
    public static class Time
    {
        public static float deltaTime => Engine.s_DeltaTime;
        /// <summary>Scaled game time at the start of this frame (sum of deltaTime).</summary>
        public static float time => (float)Engine.s_Time;
        public static float timeScale { get => Engine.s_TimeScale; set => Engine.s_TimeScale = value < 0 ? 0 : value; }
    }

    public enum TouchPhase { Began = 0, Stationary = 2, Ended = 3 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    /// <summary>Fed by StandIn.PressPointer/ReleasePointer/PressKey: one queued edge is taken per frame.</summary>
    public static class Input
    {
        static readonly Queue<(bool press, Vector2 pos)> s_PointerQueue = new Queue<(bool, Vector2)>();
        static readonly Queue<(KeyCode key, bool down)> s_KeyQueue = new Queue<(KeyCode, bool)>();
        static bool s_Held, s_Down, s_Up;
        static Vector3 s_MousePos;
        static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];

        internal static void QueuePointer(bool press, Vector2 pos) => s_PointerQueue.Enqueue((press, pos));
        internal static void QueueKey(KeyCode k) { s_KeyQueue.Enqueue((k, true)); s_KeyQueue.Enqueue((k, false)); }
        internal static void ResetState()
        {
            s_PointerQueue.Clear(); s_KeyQueue.Clear(); s_Held = s_Down = s_Up = false; s_MousePos = Vector3.zero;
            s_KeysUp.Clear(); s_Touches = new Touch[0];
        }

        internal static void NextFrame()
        {
            s_Down = s_Up = false;
            s_KeysUp.Clear();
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
                if (!down) s_KeysUp.Add(k);
            }
        }

        public static bool GetKeyUp(KeyCode key) => s_KeysUp.Contains(key);
        /// <summary>
        /// Only button 0 is tracked here, so other buttons always give false, unlike Unity, which
        /// reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static Vector3 mousePosition => s_MousePos;
        public static int touchCount => s_Touches.Length;
        public static Touch GetTouch(int index) => s_Touches[index];
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 here, unlike Unity, which reports the real window or display size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static bool fullScreen { get; set; } = true;
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        English = 10, Korean = 23,
    }

    public enum NetworkReachability { ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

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
        /// <summary>
        /// Same folder as persistentDataPath here, unlike Unity, where dataPath points at the
        /// game's own data folder.
        /// </summary>
        public static string dataPath => persistentDataPath;
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("PLAYER_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor => false;
        /// <summary>
        /// Always local network here, unlike Unity, which reports the device's actual connection
        /// state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only records and logs the link here, unlike Unity, which opens it in the system's
        /// browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            StandIn.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }
        /// <summary>
        /// Only sets StandIn.QuitRequested here, unlike Unity's player, which closes the
        /// application.
        /// </summary>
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
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");
        public static int GetInt(string key, int defaultValue) =>
            Data.TryGetValue(key, out var e) && e.t == "i" && int.TryParse(e.v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var e) && e.t == "s" ? e.v : defaultValue;
        public static void DeleteAll() { Data.Clear(); Write(); }
        public static void Save() => Write();
    }


    /// <summary>Every line goes to Console.Error (stdout stays the Player's screen).</summary>
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string line = kind + ": " + (message == null ? "Null" : message.ToString());
            Console.Error.WriteLine(line);
        }
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
        }
    }

    public static class Gizmos
    {
        /// <summary>
        /// Draws nothing here; in Unity it draws only in the editor's Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }


    /// <summary>One world unit = one screen pixel; the screen centre is world (0,0), whatever the camera's transform.</summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera[] allCameras => Engine.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
    }
}
