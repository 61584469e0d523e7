// Part of the Unity stand-in: the engine core (object registry, lifecycle, frame loop, coroutines, destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        // ---- registry ----
        internal static readonly List<Transform> s_Roots = new List<Transform>();          // scene roots (incl. DontDestroyOnLoad), draw order
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>(); // creation order
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> s_PendingDestroy = new List<(Object, double)>();
        internal static readonly List<MonoBehaviour> s_PendingBuild = new List<MonoBehaviour>();
        internal static readonly List<Action> s_NextFrame = new List<Action>();
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        internal static int s_BuildDepth;
        internal static long s_Creation;
        internal static bool s_InStep;

        // ---- time ----
        internal static long s_Frame;
        internal static double s_Time;
        internal static float s_DeltaTime, s_TimeScale = 1f;

        // ---- scenes ----
        internal static string s_ActiveScene = "";
        internal static string s_PendingScene;
        internal static readonly List<AsyncOperation> s_PendingSceneOps = new List<AsyncOperation>();

        internal static bool Building => s_BuildDepth > 0;

        internal static void RegisterGameObject(GameObject go, bool addToRoots = true)
        {
            go.m_CreationIndex = ++s_Creation;
            if (addToRoots) s_Roots.Add(go.m_Transform);
        }

        internal static Component AttachNew(GameObject go, Type type, bool runLifecycle)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                mb.m_Registered = true;
                s_Behaviours.Add(mb);
                if (Building) { mb.m_Held = true; s_PendingBuild.Add(mb); }
                else if (runLifecycle && !go.m_IsAsset) RefreshBehaviour(mb);
            }
            return c;
        }

        internal static void ReplaceTransform(GameObject go, Type type)
        {
            var old = go.m_Transform;
            var nt = (Transform)Activator.CreateInstance(type, true);
            nt.m_GameObject = go;
            nt.m_LocalPosition = old.m_LocalPosition; nt.m_LocalRotation = old.m_LocalRotation; nt.m_LocalScale = old.m_LocalScale;
            nt.m_Parent = old.m_Parent;
            var sib = old.m_Parent != null ? old.m_Parent.m_Children : s_Roots;
            int i = sib.IndexOf(old); if (i >= 0) sib[i] = nt;
            foreach (var ch in old.m_Children) { ch.m_Parent = nt; nt.m_Children.Add(ch); }
            old.m_Children.Clear();
            go.m_Components[go.m_Components.IndexOf(old)] = nt;
            go.m_Transform = nt;
            old.m_Destroyed = true;
        }

        internal static void Reparent(Transform t, Transform p)
        {
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else s_Roots.Remove(t);
            t.m_Parent = p;
            if (p != null) p.m_Children.Add(t);
            else if (t.m_GameObject == null || !t.m_GameObject.m_IsAsset) s_Roots.Add(t);
        }

        internal static List<Transform> RootTransforms(Transform t) => s_Roots.Contains(t) ? s_Roots : null;

        internal static void MoveSibling(Transform t, List<Transform> list, int index)
        {
            list.Remove(t);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, t);
        }

        internal static void MarkAsset(GameObject go)
        {
            foreach (var g in Subtree(go))
            {
                g.m_IsAsset = true;
                foreach (var c in g.m_Components) if (c is MonoBehaviour mb) { s_Behaviours.Remove(mb); s_PendingBuild.Remove(mb); mb.m_Held = false; }
            }
            if (go.m_Transform.m_Parent == null) s_Roots.Remove(go.m_Transform);
        }

        // ---- queries ----
        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            var stack = new Stack<Transform>(); stack.Push(go.m_Transform);
            var result = new List<GameObject>();
            while (stack.Count > 0)
            {
                var t = stack.Pop(); result.Add(t.m_GameObject);
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
            return result;
        }
        internal static IEnumerable<GameObject> SceneRoots() =>
            s_Roots.Select(t => t.m_GameObject).Where(g => g != null && !g.m_Destroyed && !g.m_IsAsset && !g.m_Unloading).ToList();
        internal static List<GameObject> SceneObjectsInOrder()
        {
            var list = new List<GameObject>();
            foreach (var r in SceneRoots()) list.AddRange(Subtree(r).Where(g => !g.m_Destroyed));
            return list;
        }
        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (var g in SceneObjectsInOrder())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) { yield return g; continue; }
                foreach (var c in g.m_Components.ToArray()) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        internal static IEnumerable<Component> ComponentsInChildren(GameObject go, Type type, bool includeInactive)
        {
            var result = new List<Component>();
            void Walk(Transform t)
            {
                var g = t.m_GameObject;
                if (!includeInactive && !g.activeInHierarchy) return;
                foreach (var c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
                foreach (var ch in t.m_Children.ToArray()) Walk(ch);
            }
            Walk(go.m_Transform);
            return result;
        }

        // ---- reflection helpers ----
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        /// <summary>Most-derived instance method (public or not) with that name and parameter count.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out var cached)) return cached;
                MethodInfo found = null;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                              .Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
                    found = ms.FirstOrDefault(m => m.GetParameters().Length == paramCount);
                    if (found != null) break;
                }
                s_Methods[key] = found;
                return found;
            }
        }

        internal static object Call(MonoBehaviour mb, string method)
        {
            var m = FindMethod(mb.GetType(), method, 0);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---- lifecycle ----
        internal static void RefreshTree(GameObject go)
        {
            foreach (var g in Subtree(go))
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) RefreshBehaviour(mb);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            var go = mb.m_GameObject;
            if (mb.m_Destroyed || mb.m_Held || go == null || go.m_Destroyed || go.m_IsAsset) return;
            bool goActive = go.activeInHierarchy;
            if (goActive && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
                if (mb.IsDead) return;
                goActive = go.activeInHierarchy;
            }
            bool should = goActive && mb.m_Enabled;
            if (should && !mb.m_EnabledState) { mb.m_EnabledState = true; Call(mb, "OnEnable"); }
            else if (!should && mb.m_EnabledState) { mb.m_EnabledState = false; Call(mb, "OnDisable"); }
            if (!go.activeInHierarchy) mb.StopAllCoroutines();
        }

        internal static void BeginBuild() => s_BuildDepth++;
        internal static void EndBuild()
        {
            if (s_BuildDepth == 0) return;
            if (--s_BuildDepth > 0) return;
            var list = s_PendingBuild.ToList();
            s_PendingBuild.Clear();
            foreach (var mb in list) mb.m_Held = false;
            foreach (var mb in list) if (!mb.IsDead && !mb.m_GameObject.m_IsAsset) RefreshBehaviour(mb);
        }

        // ---- messages ----
        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go == null || go.IsDead || go.m_IsAsset || !go.activeInHierarchy) return;
            bool received = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.IsDead) continue;
                MethodInfo m = null;
                if (hasValue)
                {
                    var m1 = FindMethod(mb.GetType(), name, 1);
                    if (m1 != null)
                    {
                        var pt = m1.GetParameters()[0].ParameterType;
                        if (value == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(value)) m = m1;
                    }
                    if (m == null) m = FindMethod(mb.GetType(), name, 0);
                }
                else
                {
                    m = FindMethod(mb.GetType(), name, 0);
                    if (m == null && FindMethod(mb.GetType(), name, 1) != null)
                    {
                        Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + "\nCalling function " + name + " with no parameters but the function requires 1.");
                        received = true;
                        continue;
                    }
                }
                if (m == null) continue;
                received = true;
                try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is GameObject g && g.m_IsAsset || obj is Component c && c.m_GameObject != null && c.m_GameObject.m_IsAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            s_PendingDestroy.Add((obj, s_Time + Math.Max(0f, delay)));
        }

        internal static void DestroyNow(Object obj, bool callbacks)
        {
            switch (obj)
            {
                case null: return;
                case GameObject go: DestroyGameObject(go, callbacks); break;
                case Transform t when t.m_GameObject != null && !t.m_GameObject.m_Destroyed:
                    Debug.LogError("Destroying the transform component is not allowed. Destroy the game object instead.");
                    break;
                case Component c: DestroyComponent(c, callbacks); break;
                default: obj.m_Destroyed = true; break;
            }
        }

        static void DestroyComponent(Component c, bool callbacks)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (callbacks && mb.m_EnabledState) { mb.m_EnabledState = false; Call(mb, "OnDisable"); }
                if (callbacks && mb.m_Awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
            c.m_GameObject?.m_Components.Remove(c);
        }

        static void DestroyGameObject(GameObject go, bool callbacks)
        {
            if (go.m_Destroyed) return;
            var all = Subtree(go).ToList();
            if (callbacks)
            {
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_EnabledState) { mb.m_EnabledState = false; Call(mb, "OnDisable"); }
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) Call(mb, "OnDestroy");
            }
            foreach (var g in all)
            {
                foreach (var c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
            }
            var t = go.m_Transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else s_Roots.Remove(t);
            s_Behaviours.RemoveAll(b => b.IsDead);
        }

        // ---- coroutines ----
        internal static void Kill(Coroutine co)
        {
            if (co.m_Finished) return;
            co.m_Finished = true;
            co.m_Stack.Clear();
            co.m_Owner?.m_Coroutines.Remove(co);
        }

        internal static void Advance(Coroutine co)
        {
            co.m_Wait = Coroutine.Wait.None;
            while (true)
            {
                if (co.m_Finished) return;
                if (co.m_Stack.Count == 0) { Kill(co); return; }
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Kill(co); return; }
                if (co.m_Finished) return;
                if (!moved) { if (co.m_Stack.Count > 0) co.m_Stack.Pop(); continue; }
                object y = top.Current;
                switch (y)
                {
                    case null:
                        co.m_Wait = Coroutine.Wait.Frame; co.m_ResumeFrame = s_Frame + 1; return;
                    case WaitForSeconds w:
                        co.m_Wait = Coroutine.Wait.Seconds; co.m_ResumeFrame = s_Frame + 1; co.m_ResumeTime = s_Time + w.m_Seconds; return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = Coroutine.Wait.EndOfFrame; return;
                    case Coroutine c:
                        if (c.m_Finished) continue;
                        co.m_Wait = Coroutine.Wait.Coroutine; co.m_WaitOn = c; return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        co.m_Wait = Coroutine.Wait.Async; co.m_Async = op; return;
                    case IEnumerator e:
                        co.m_Stack.Push(e); continue;
                    default:
                        co.m_Wait = Coroutine.Wait.Frame; co.m_ResumeFrame = s_Frame + 1; return;
                }
            }
        }

        static bool OwnerAlive(Coroutine co)
        {
            var o = co.m_Owner;
            return o != null && !o.IsDead && o.m_GameObject.activeInHierarchy;
        }

        static void RunCoroutines()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Finished) continue;
                if (!OwnerAlive(co)) { Kill(co); continue; }
                bool ready;
                switch (co.m_Wait)
                {
                    case Coroutine.Wait.Frame: ready = s_Frame >= co.m_ResumeFrame; break;
                    case Coroutine.Wait.Seconds: ready = s_Frame >= co.m_ResumeFrame && s_Time >= co.m_ResumeTime - 1e-6; break;
                    case Coroutine.Wait.Async: ready = co.m_Async == null || co.m_Async.isDone; break;
                    case Coroutine.Wait.Coroutine: ready = co.m_WaitOn == null || co.m_WaitOn.m_Finished; break;
                    case Coroutine.Wait.EndOfFrame: ready = false; break;
                    default: ready = true; break;
                }
                if (ready) Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Finished);
        }

        static void RunEndOfFrame()
        {
            foreach (var co in s_Coroutines.Where(c => !c.m_Finished && c.m_Wait == Coroutine.Wait.EndOfFrame).ToArray())
            {
                if (co.m_Finished) continue;
                if (!OwnerAlive(co)) { Kill(co); continue; }
                Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Finished);
            var due = s_PendingDestroy.Where(p => p.due <= s_Time + 1e-9).ToList();
            s_PendingDestroy.RemoveAll(p => p.due <= s_Time + 1e-9);
            foreach (var p in due) if (!p.obj.IsDead) DestroyNow(p.obj, true);
        }

        // ---- per-frame phases ----
        static bool Runnable(MonoBehaviour mb) =>
            !mb.IsDead && !mb.m_Held && mb.m_Awoken && mb.m_EnabledState && !mb.m_GameObject.m_IsAsset;

        static void RunStarts()
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || !Runnable(mb)) continue;
                mb.m_Started = true;
                var r = Call(mb, "Start");
                if (r is IEnumerator e && !mb.IsDead) mb.StartCoroutine(e);
            }
        }

        static void Resolve(MonoBehaviour mb)
        {
            if (mb.m_FnResolved) return;
            mb.m_FnResolved = true;
            mb.m_UpdateFn = Fn(mb, "Update");
            mb.m_LateUpdateFn = Fn(mb, "LateUpdate");
        }
        static Action Fn(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            if (m.ReturnType == typeof(void)) return (Action)m.CreateDelegate(typeof(Action), mb);
            return () => m.Invoke(mb, null);
        }

        static void RunUpdates(bool late)
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started || !Runnable(mb)) continue;
                Resolve(mb);
                var fn = late ? mb.m_LateUpdateFn : mb.m_UpdateFn;
                if (fn == null) continue;
                try { fn(); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunNextFrameActions()
        {
            var list = s_NextFrame.ToList(); s_NextFrame.Clear();
            foreach (var a in list)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void Step(float dt)
        {
            if (s_InStep) throw new InvalidOperationException("StandIn.Step called from inside a frame");
            s_InStep = true;
            try
            {
                s_Frame++;
                // Delta time comes only from the dt the caller passes, scaled by s_TimeScale,
                // unlike Unity, which measures the real time elapsed between frames.
                s_DeltaTime = dt * s_TimeScale;
                s_Time += s_DeltaTime;
                ProcessSceneLoad();
                Input.NextFrame();
                RunStarts();
                RunUpdates(false);
                RunNextFrameActions();
                WWW.WaitForPending();
                RunCoroutines();
                RunUpdates(true);
                RunEndOfFrame();
            }
            finally { s_InStep = false; }
        }

        // ---- scenes ----
        internal static void RequestScene(string name, AsyncOperation op)
        {
            s_PendingScene = name;
            if (op != null) s_PendingSceneOps.Add(op);
        }

        static void ProcessSceneLoad()
        {
            if (s_PendingScene == null) return;
            string name = s_PendingScene;
            s_PendingScene = null;
            var ops = s_PendingSceneOps.ToList(); s_PendingSceneOps.Clear();
            if (LoadSceneNow(name)) foreach (var op in ops) op.Complete();
        }

        internal static bool LoadSceneNow(string name)
        {
            var old = SceneRoots().Where(g => !g.m_DontDestroy).ToList();
            foreach (var g in old) g.m_Unloading = true;
            long before = s_Creation;
            bool ok = false;
            BeginBuild();
            try
            {
                // A scene exists only if the StandIn.SceneBuilder callback builds it and returns
                // true, unlike Unity, which loads scenes added to the build. When the callback
                // fails or throws, the objects it created are destroyed without callbacks and the
                // old roots stay loaded.
                try { ok = StandIn.SceneBuilder != null && StandIn.SceneBuilder(name); }
                catch (Exception e) { Debug.LogException(e); ok = false; }
                if (!ok)
                {
                    foreach (var t in s_Roots.ToList())
                    {
                        var g = t.m_GameObject;
                        if (g != null && g.m_CreationIndex > before && !g.m_IsAsset) DestroyNow(g, false);
                    }
                    foreach (var g in old) g.m_Unloading = false;
                }
                else
                {
                    foreach (var g in old) DestroyNow(g, true);
                    s_ActiveScene = name;
                }
            }
            finally { EndBuild(); }
            if (!ok) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return ok;
        }

        internal static GameObject GetPrefab(string path)
        {
            if (s_Prefabs.TryGetValue(path, out var cached) && cached != null) return cached;
            if (StandIn.PrefabProvider == null) return null;
            GameObject go = null;
            BeginBuild();
            try { go = StandIn.PrefabProvider(path); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                if ((object)go != null) MarkAsset(go);
                EndBuild();
            }
            if (go != null) s_Prefabs[path] = go;
            return go;
        }

        internal static void ResetAll()
        {
            foreach (var t in s_Roots.ToList()) if (t.m_GameObject != null) DestroyNow(t.m_GameObject, false);
            foreach (var p in s_Prefabs.Values.ToList()) if ((object)p != null) { foreach (var g in Subtree(p)) { g.m_Destroyed = true; foreach (var c in g.m_Components) c.m_Destroyed = true; } }
            s_Roots.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_PendingDestroy.Clear(); s_PendingBuild.Clear();
            s_NextFrame.Clear(); s_Prefabs.Clear();
            s_BuildDepth = 0; s_Frame = 0; s_Time = 0; s_DeltaTime = 0; s_TimeScale = 1f;
            s_ActiveScene = ""; s_PendingScene = null; s_PendingSceneOps.Clear();
        }
    }
}
