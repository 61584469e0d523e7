// Part of the Unity stand-in: UnityEngine.Events (UnityAction<T>, UnityEvent<T>).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Keeps listeners as delegates in insertion order and calls each one with DynamicInvoke,
    /// logging an exception a listener throws.
    /// </summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners are kept in order; Instantiate copies them, rebinding targets inside the copied tree.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();
        internal UnityEventBase CloneRemapped(Func<Delegate, Delegate> remap)
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.m_Calls = new List<Delegate>();
            foreach (var d in m_Calls) c.m_Calls.Add(remap(d));
            return c;
        }
        protected void InvokeAll(params object[] args)
        {
            foreach (var d in m_Calls.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { if (call != null) m_Calls.Add(call); }
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}
