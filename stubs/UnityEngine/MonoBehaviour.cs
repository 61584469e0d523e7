// Part of the Unity stand-in: MonoBehaviour, coroutines and the yield instructions the scheduler understands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's coroutine API: StartCoroutine puts the routine on a new Coroutine's stack,
    /// records it on its owner and in Engine.s_Coroutines, and advances it at once, while the
    /// Coroutine fields keep what it waits on between frames.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        /// <summary>Waits this many seconds of scaled game time (Time.time).</summary>
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Yielded: the coroutine asks keepWaiting each frame and goes on once it is false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        public bool isDone => m_IsDone;
        public event Action<AsyncOperation> completed;
        internal void Complete() { if (m_IsDone) return; m_IsDone = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Finished;
        internal enum Wait { None, Frame, Seconds, EndOfFrame, Async, Coroutine }
        internal Wait m_Wait;
        internal long m_ResumeFrame;
        internal double m_ResumeTime;
        internal AsyncOperation m_Async;
        internal Coroutine m_WaitOn;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnabledState, m_Held, m_Registered;
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        [NonSerialized] internal Action m_UpdateFn, m_LateUpdateFn;
        [NonSerialized] internal bool m_FnResolved;


        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (IsDead) return null;
            if (m_GameObject != null && !m_GameObject.activeInHierarchy && !m_GameObject.m_IsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = this };
            co.m_Stack.Push(routine);
            m_Coroutines.Add(co);
            Engine.s_Coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines.ToArray()) Engine.Kill(co);
        }
    }
}
