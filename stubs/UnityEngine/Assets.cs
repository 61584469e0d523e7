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
    }
    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }
    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; internal set; }
    }
    public class Material : Object
    {
        public Material() { }
    }
    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        /// <summary>Placeholder clips are silent and last 0 seconds.</summary>
        public float length { get; internal set; }
    }

    /// <summary>Resources.Load: (1) StandIn.PrefabProvider, (2) a file under StandIn.ResourcesRoot (any extension) as TextAsset,
    /// (3) a blank named placeholder for Sprite/AudioClip/Material/Texture/Texture2D; otherwise null.</summary>
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> s_Placeholders = new Dictionary<(Type, string), Object>();
        internal static void ResetState() { s_Placeholders.Clear(); }
        static readonly Type[] s_PlaceholderTypes = { typeof(Sprite), typeof(AudioClip), typeof(Material), typeof(Texture), typeof(Texture2D) };

        public static Object Load(string path) => Load(path, typeof(Object));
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
            // Unity returns null for a path with no asset. Here these types always get a blank
            // named object, cached so the same type and path give the same instance.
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
    }

    /// <summary>SetTrigger calls StandIn.AnimatorTrigger (when active and enabled) so the driver can fire animation events.</summary>
    public class Animator : Behaviour
    {
        public string lastPlayed;
        void Fire(string n) { lastPlayed = n; if (isActiveAndEnabled) StandIn.AnimatorTrigger?.Invoke(this, n); }
        public void SetTrigger(string name) { Fire(name); }
    }

    public class Animation : Behaviour
    {
        [NonSerialized] bool m_Playing;
        public bool isPlaying => m_Playing;
        public bool Play() { m_Playing = true; return true; }
        /// <summary>
        /// The animation name is ignored and true is always returned, while Unity returns false
        /// when no clip has that name; isPlaying here also stays true once set.
        /// </summary>
        public bool Play(string animation) { m_Playing = true; return true; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        [NonSerialized] bool m_Playing, m_Paused;
        /// <summary>
        /// Once Play has run, this stays true until Stop or Pause. In Unity it also turns false
        /// when a non-looping clip reaches its end.
        /// </summary>
        public bool isPlaying => m_Playing && !m_Paused;
        public void Play() { m_Playing = true; m_Paused = false; }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { if (m_Playing) m_Paused = true; }
        /// <summary>
        /// This plays nothing in this stub, unlike Unity, which plays the clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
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
        public bool isPlaying { get { Ensure(); return m_Playing && (loop || Engine.s_Time - m_StartTime < duration); } }
        public bool IsAlive() => isPlaying;
    }
}
