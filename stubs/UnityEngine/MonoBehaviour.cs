// Part of the Unity stand-in: MonoBehaviour, coroutines and the yield instructions the scheduler understands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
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
        internal bool m_AllowSceneActivation = true;
        public bool isDone => m_IsDone;
        public float progress => m_IsDone ? 1f : (m_AllowSceneActivation ? 0f : 0.9f);
        public bool allowSceneActivation { get => m_AllowSceneActivation; set => m_AllowSceneActivation = value; }
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { if (m_IsDone) return; m_IsDone = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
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

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (IsDead) return null;
            if (m_GameObject != null && !m_GameObject.activeInHierarchy && !m_GameObject.m_IsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = this, m_Routine = routine };
            co.m_Stack.Push(routine);
            m_Coroutines.Add(co);
            Engine.s_Coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0, true);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            var e = m.Invoke(this, args) as IEnumerator;
            if (e == null) return null;
            var co = StartCoroutine(e);
            if (co != null) co.m_MethodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.Kill(routine); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in m_Coroutines.ToArray()) if (co.m_Routine == routine) Engine.Kill(co);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in m_Coroutines.ToArray()) if (co.m_MethodName == methodName) Engine.Kill(co);
        }
        public void StopAllCoroutines() { foreach (var co in m_Coroutines.ToArray()) Engine.Kill(co); }

        public static void print(object message) => Debug.Log(message);
    }
}
