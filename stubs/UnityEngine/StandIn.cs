// Part of the Unity stand-in: StandIn, the driver the Player program and the tests use to build scenes, run frames and feed input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Drives the stand-in engine. A frame (Step) runs: pending scene load, input edges, Start of new behaviours,
    /// Update, next-frame callbacks (store, sign-in), wait for open WWW requests, coroutines
    /// (null / WaitForSeconds / AsyncOperation / WWW / nested), LateUpdate, end of frame (WaitForEndOfFrame,
    /// deferred Destroy). Time advances at the start of the frame: Time.time in frame N is the sum of the
    /// scaled frame times up to and including N.
    /// </summary>
    public static class StandIn
    {
        /// <summary>Set by the Player: builds the named scene's root objects (inside a building section);
        /// returns false when the scene is not in the build.</summary>
        public static Func<string, bool> SceneBuilder;

        /// <summary>Set by the Player: path -> prefab template, called inside a building section. The result is
        /// marked as an asset (no lifecycle, not in the scene) and cached per path.</summary>
        public static Func<string, GameObject> PrefabProvider;

        /// <summary>Called by Animator.SetTrigger (when the animator is active and enabled).</summary>
        public static Action<Animator, string> AnimatorTrigger;

        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        static string s_ResourcesRoot;
        /// <summary>The Resources folder. Env PLAYER_RESOURCES, else the first "Resources" folder found walking up from
        /// AppContext.BaseDirectory, then from the current directory.</summary>
        public static string ResourcesRoot
        {
            get
            {
                if (s_ResourcesRoot != null) return s_ResourcesRoot;
                string env = Environment.GetEnvironmentVariable("PLAYER_RESOURCES");
                if (!string.IsNullOrEmpty(env)) return s_ResourcesRoot = Path.GetFullPath(env);
                foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                {
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string r = Path.Combine(d.FullName, "Resources");
                        if (Directory.Exists(r)) return s_ResourcesRoot = r;
                    }
                }
                return null;
            }
            set => s_ResourcesRoot = value;
        }

        /// <summary>Same as SceneManager.LoadScene: the load happens at the start of the next frame.</summary>
        public static void LoadScene(string name) => Engine.RequestScene(name, null);

        public static void Step(float dt = 1f / 60f) => Engine.Step(dt);

        /// <summary>Runs frames of dt until `seconds` of UNSCALED (real play) time have passed; the last frame may be shorter.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            if (dt <= 0) throw new ArgumentOutOfRangeException(nameof(dt));
            double remaining = seconds;
            while (remaining > 1e-6)
            {
                float d = (float)Math.Min(dt, remaining);
                Engine.Step(d);
                remaining -= d;
                if (QuitRequested) break;
            }
        }

        /// <summary>Destroys every object (incl. DontDestroyOnLoad ones and prefab templates) without callbacks, and clears
        /// time, input, the PlayerPrefs cache (not its file), placeholders, store and pending loads.
        /// SceneBuilder, PrefabProvider, AnimatorTrigger and ResourcesRoot are kept.</summary>
        public static void Reset()
        {
            Engine.ResetAll();
            Input.ResetState();
            PlayerPrefs.ResetState();
            Resources.ResetState();
            Application.ResetState();
            Random.ResetState();
            EventSystems.EventSystem.ResetState();
            Purchasing.StandInStore.ResetState();
            OpenedUrls.Clear();
            QuitRequested = false;
        }

        // ---- input feed ----
        /// <summary>Seen as GetMouseButtonDown (and, on Android/IPhonePlayer, a Began touch) in the next frame.</summary>
        public static void PressPointer(Vector2 screenPos) => Input.QueuePointer(true, screenPos);
        /// <summary>Seen as GetMouseButtonUp (touch Ended) in the frame after the press.</summary>
        public static void ReleasePointer() => Input.QueuePointer(false, Vector2.zero);
        /// <summary>Key down in the next frame, up in the frame after.</summary>
        public static void PressKey(KeyCode key) => Input.QueueKey(key);

        // ---- queries ----
        /// <summary>All live scene objects (active or not, incl. DontDestroyOnLoad ones) in draw order.</summary>
        public static IEnumerable<GameObject> SceneObjects() => Engine.SceneObjectsInOrder();
        public static string ActiveSceneName => Engine.s_ActiveScene;
    }
}
