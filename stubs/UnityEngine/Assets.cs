// Part of the Unity stand-in: Resources and the asset/media types (TextAsset, Sprite, Material, AudioClip, Animator, Animation, AudioSource, ParticleSystem).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes ?? new byte[0]; m_Name = name; }
        public string text
        {
            get
            {
                var b = m_Bytes;
                if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
                return Encoding.UTF8.GetString(b);
            }
        }
        public byte[] bytes => (byte[])m_Bytes.Clone();
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal Texture2D() { }
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public void Apply() { }
    }
    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Vector2 pivot { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, m_Name = texture != null ? texture.name : "" };
    }
    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { if (source != null) { m_Name = source.name; color = source.color; } }
        public Color color { get; set; } = Color.white;
    }
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        /// <summary>Placeholder clips are silent and last 0 seconds.</summary>
        public float length { get; internal set; }
        public int samples => 0;
        public int channels => 1;
        public int frequency => 44100;
    }
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
        public bool legacy { get; set; } = true;
    }

    /// <summary>Resources.Load: (1) StandIn.PrefabProvider, (2) a file under StandIn.ResourcesRoot (any extension) as TextAsset,
    /// (3) a blank named placeholder for Sprite/AudioClip/Material/Texture/Texture2D; otherwise null.</summary>
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> s_Placeholders = new Dictionary<(Type, string), Object>();
        internal static void ResetState() { s_Placeholders.Clear(); }
        static readonly Type[] s_PlaceholderTypes = { typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Texture), typeof(Texture2D) };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Engine.GetPrefab(path);
                if (go != null)
                {
                    if (type == typeof(Object) || type == typeof(GameObject)) return go;
                    var c = go.GetComponent(type);
                    if (c != null) return c;
                }
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var file = FindFile(path);
                if (file != null) return new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
            }
            if (s_PlaceholderTypes.Contains(type)) return Placeholder(type, path);
            return null;
        }

        static Object Placeholder(Type type, string path)
        {
            if (s_Placeholders.TryGetValue((type, path), out var o)) return o;
            string n = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Sprite)) o = new Sprite { texture = new Texture2D { m_Name = n } };
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(Material)) o = new Material();
            else o = new Texture2D();
            o.m_Name = n;
            s_Placeholders[(type, path)] = o;
            return o;
        }

        static string FindFile(string path)
        {
            string root = StandIn.ResourcesRoot;
            if (string.IsNullOrEmpty(root)) return null;
            string full = Path.Combine(root, path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (dir == null || !Directory.Exists(dir)) return null;
            if (File.Exists(full)) return full;
            return Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        /// <summary>Every file in that folder (or that file): as TextAsset, or as a named placeholder for placeholder types.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            string root = StandIn.ResourcesRoot;
            var result = new List<Object>();
            if (string.IsNullOrEmpty(root) || path == null) return result.ToArray();
            path = path.Replace('\\', '/').Trim('/');
            string full = Path.Combine(root, path);
            IEnumerable<string> files = Directory.Exists(full) ? Directory.GetFiles(full).OrderBy(f => f, StringComparer.Ordinal) : (FindFile(path) is string f1 ? new[] { f1 } : new string[0]);
            foreach (var f in files)
            {
                if (f.EndsWith(".meta")) continue;
                string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                Object o = (type == typeof(Object) || type == typeof(TextAsset)) ? new TextAsset(File.ReadAllBytes(f), Path.GetFileNameWithoutExtension(f))
                         : s_PlaceholderTypes.Contains(type) ? Placeholder(type, rel) : null;
                if (o != null) result.Add(o);
            }
            return result.ToArray();
        }
        public static void UnloadUnusedAssets() { }
    }

    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    /// <summary>Plain parameter state; SetTrigger and Play call StandIn.AnimatorTrigger (when active and enabled) so the driver can fire animation events.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        public float speed = 1f;
        public bool applyRootMotion;
        public AnimatorCullingMode cullingMode;
        public string lastPlayed;
        void Fire(string n) { lastPlayed = n; if (isActiveAndEnabled) StandIn.AnimatorTrigger?.Invoke(this, n); }
        public void SetTrigger(string name) { m_Params[name] = true; Fire(name); }
        public void ResetTrigger(string name) { m_Params.Remove(name); }
        public void SetBool(string name, bool value) => m_Params[name] = value;
        public bool GetBool(string name) => m_Params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_Params[name] = value;
        public int GetInteger(string name) => m_Params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_Params[name] = value;
        public float GetFloat(string name) => m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void Play(string stateName) => Fire(stateName);
        public void Play(string stateName, int layer) => Fire(stateName);
        public void Play(string stateName, int layer, float normalizedTime) => Fire(stateName);
        public void Rebind() { m_Params.Clear(); }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        [NonSerialized] bool m_Playing;
        [NonSerialized] public string lastPlayed;
        public bool isPlaying => m_Playing;
        public bool Play() { m_Playing = true; lastPlayed = clip != null ? clip.name : ""; return true; }
        public bool Play(string animation) { m_Playing = true; lastPlayed = animation; return true; }
        public void Stop() { m_Playing = false; }
        public void Stop(string name) { m_Playing = false; }
        public bool IsPlaying(string name) => m_Playing && lastPlayed == name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        public float time;
        [NonSerialized] bool m_Playing, m_Paused;
        public bool isPlaying => m_Playing && !m_Paused;
        public void Play() { m_Playing = true; m_Paused = false; }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() { m_Paused = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    /// <summary>A particle system is "alive" for duration seconds of game time after it starts (on first query when playOnAwake).</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool playOnAwake = true;
        public bool loop;
        [NonSerialized] bool m_Started, m_Playing;
        [NonSerialized] double m_StartTime;
        void Ensure() { if (!m_Started && playOnAwake) { m_Started = true; m_Playing = true; m_StartTime = Engine.s_Time; } }
        public void Play() { m_Started = true; m_Playing = true; m_StartTime = Engine.s_Time; }
        public void Play(bool withChildren) => Play();
        public void Stop() { m_Started = true; m_Playing = false; }
        public void Stop(bool withChildren) => Stop();
        public void Clear() { }
        public void Pause() { }
        public bool isPlaying { get { Ensure(); return m_Playing && (loop || Engine.s_Time - m_StartTime < duration); } }
        public bool isStopped => !isPlaying;
        public bool IsAlive() => isPlaying;
        public bool IsAlive(bool withChildren) => isPlaying;
    }
}
