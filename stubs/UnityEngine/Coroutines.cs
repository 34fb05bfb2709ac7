// Stand-in for the Unity engine (UnityEngine): coroutines and what they can yield (WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, AsyncOperation, Coroutine, nested enumerators), and Invoke.
// Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            // The wait is measured on Time.s_UnscaledTime, unlike Unity, which compares against
            // Time.realtimeSinceStartup.
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A yield that is itself an enumerator: the coroutine waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_WaitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0)
                {
                    m_WaitUntil = Time.s_UnscaledTime + waitTime;
                }
                bool wait = Time.s_UnscaledTime < m_WaitUntil - 1e-6;
                if (!wait)
                {
                    m_WaitUntil = -1;
                }
                return wait;
            }
        }
    }

    // A running operation (scene load, asset bundle load) that a coroutine can wait for.
    public class AsyncOperation : YieldInstruction
    {
        internal int m_DueFrame;
        internal Action m_OnComplete;

        public bool isDone { get; private set; }

        /// <summary>
        /// This stays 0 until Complete sets it to 1, unlike Unity, where progress climbs while
        /// loading and holds at 0.9 while scene activation is held back.
        /// </summary>
        public float progress { get; private set; }

        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            if (m_OnComplete != null)
            {
                m_OnComplete();
            }
            progress = 1f;
            isDone = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Waiting;
        internal int m_YieldFrame;
        internal double m_YieldTime;
        internal bool m_Done;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static readonly List<Invocation> s_Invokes = new List<Invocation>();

        private sealed class Invocation
        {
            internal MonoBehaviour m_Owner;
            internal string m_MethodName;
            internal double m_Due;
            internal int m_Frame;
        }

        // Runs the routine's first step at once, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            coroutine.m_Stack.Push(routine);
            s_Running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine coroutine in s_Running.ToArray())
            {
                if (coroutine.m_Owner == (object)owner && match(coroutine))
                {
                    coroutine.m_Done = true;
                    s_Running.Remove(coroutine);
                }
            }
        }

        // Moves the coroutine on until it yields something to wait for or ends.
        private static void Step(Coroutine coroutine)
        {
            while (true)
            {
                IEnumerator top = coroutine.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.m_Done = true;
                    s_Running.Remove(coroutine);
                    return;
                }
                if (coroutine.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.m_Stack.Pop();
                    if (coroutine.m_Stack.Count == 0)
                    {
                        coroutine.m_Done = true;
                        s_Running.Remove(coroutine);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    coroutine.m_Stack.Push(nested);
                    continue;
                }
                coroutine.m_Waiting = current;
                coroutine.m_YieldFrame = Time.frameCount;
                coroutine.m_YieldTime = Time.s_Time;
                return;
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            object waiting = coroutine.m_Waiting;
            bool nextFrame = Time.frameCount > coroutine.m_YieldFrame;
            if (waiting is WaitForSeconds seconds)
            {
                return nextFrame && Time.s_Time >= coroutine.m_YieldTime + seconds.m_Seconds - 1e-6;
            }
            if (waiting is AsyncOperation operation)
            {
                return nextFrame && operation.isDone;
            }
            if (waiting is Coroutine other)
            {
                return other.m_Done;
            }
            return nextFrame;
        }

        // After Update: resumes what waits on frames, time and operations; after LateUpdate
        // (endOfFrame): what waits on WaitForEndOfFrame.
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine coroutine in s_Running.ToArray())
            {
                if (coroutine.m_Done || (coroutine.m_Waiting is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (endOfFrame || IsReady(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            s_Invokes.Add(new Invocation { m_Owner = owner, m_MethodName = methodName, m_Due = Time.s_Time + time, m_Frame = Time.frameCount });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            s_Invokes.RemoveAll(i => i.m_Owner == (object)owner);
        }

        internal static void RunInvokes()
        {
            foreach (Invocation invocation in s_Invokes.ToArray())
            {
                if (Time.frameCount <= invocation.m_Frame || Time.s_Time < invocation.m_Due - 1e-6 || !s_Invokes.Contains(invocation))
                {
                    continue;
                }
                s_Invokes.Remove(invocation);
                MethodInfo method = Runtime.FindMethod(invocation.m_Owner.GetType(), invocation.m_MethodName, 0);
                if (method == null || method.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + invocation.m_Owner.GetType().Name + "." + invocation.m_MethodName + " couldn't be called.");
                    continue;
                }
                Runtime.Call(invocation.m_Owner, method, null);
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine coroutine in s_Running)
            {
                coroutine.m_Done = true;
            }
            s_Running.Clear();
            s_Invokes.Clear();
        }
    }
}
