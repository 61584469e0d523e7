// Part of the Unity stand-in: Instantiate's deep copy of a GameObject tree with serialized-field copying and reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly s_StandIn = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null || original.IsDead) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // This is a shallow memberwise copy, so reference fields stay shared with the
                // original, unlike Unity, which copies the serialized state of an asset such as a
                // ScriptableObject.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.m_InstanceID = new Object().m_InstanceID;
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(srcGo, map);
            foreach (var kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);

            var src = srcGo.m_Transform; var dst = clone.m_Transform;
            Engine.s_Roots.Add(dst);
            if (pos.HasValue) { dst.m_LocalPosition = pos.Value; dst.m_LocalRotation = rot ?? Quaternion.identity; }
            else { dst.m_LocalPosition = src.position; dst.m_LocalRotation = src.rotation; }
            clone.m_Name = srcGo.m_Name + "(Clone)";

            if (!Engine.Building) Engine.RefreshTree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.m_Name, false, src.m_Transform.GetType());
            dst.m_ActiveSelf = src.m_ActiveSelf; dst.m_Tag = src.m_Tag; dst.layer = src.layer;
            map[src] = dst; map[src.m_Transform] = dst.m_Transform;
            foreach (var c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                map[c] = Engine.AttachNew(dst, c.GetType(), false);
            }
            foreach (var ch in src.m_Transform.m_Children.ToArray())
            {
                if (ch.m_GameObject == null || ch.m_GameObject.m_Destroyed) continue;
                var cc = CloneTree(ch.m_GameObject, map);
                cc.m_Transform.m_Parent = dst.m_Transform;
                dst.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return dst;
        }

        /// <summary>Copies the serialized state: for the stand-in's own types every field not marked [NonSerialized];
        /// for game types public fields without [NonSerialized] and [SerializeField] private ones.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = t.Assembly == s_StandIn;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!standIn && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    object v = f.GetValue(src);
                    if (TryCopy(v, standIn, map, depth, out var nv)) f.SetValue(dst, nv);
                }
            }
        }

        static bool TryCopy(object v, bool lenient, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            if (v == null) return true;
            if (v is Object uo) { result = map.TryGetValue(uo, out var m) ? m : uo; return true; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || t.IsValueType) return true;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) if (TryCopy(arr.GetValue(i), lenient, map, depth + 1, out var e)) na.SetValue(e, i);
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) nl.Add(TryCopy(item, lenient, map, depth + 1, out var e) ? e : null);
                result = nl; return true;
            }
            if (v is Events.UnityEventBase ev) { result = ev.CloneRemapped(d => RemapDelegate(d, map)); return true; }
            if (v is Delegate del) { result = RemapDelegate(del, map); return lenient; }
            // Nested [Serializable] objects are copied only to depth 8 here, while Unity's
            // serializer goes to depth 10. Unity also gives a null serializable-class field a
            // fresh instance, which this copy leaves null.
            if (depth < 8 && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(t.FullName ?? "").StartsWith("System."))
            {
                object o;
                try { o = Activator.CreateInstance(t, true); } catch { o = RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, o, map, depth + 1);
                result = o; return true;
            }
            return lenient;
        }

        internal static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            if (d == null) return null;
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                Delegate np = part;
                if (part.Target != null && map.TryGetValue(part.Target, out var nt))
                {
                    try { np = Delegate.CreateDelegate(part.GetType(), nt, part.Method); } catch { np = part; }
                }
                result = Delegate.Combine(result, np);
            }
            return result;
        }
    }
}
