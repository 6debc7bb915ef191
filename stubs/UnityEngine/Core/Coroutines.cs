// Stand-in for UnityEngine.Coroutine and the yield instructions (Unity engine): YieldInstruction,
// WaitForSeconds (game time), WaitForEndOfFrame, CustomYieldInstruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits while keepWaiting is true (checked at once, then once a frame after Update).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset()
        {
        }
    }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits on.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly string m_methodName;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        List<Coroutine> m_waiters;
        internal object m_wait;
        internal double m_resumeAt;
        internal int m_frame;
        internal int m_pass;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_root = routine;
            m_methodName = methodName;
            m_stack.Push(routine);
        }

        /// <summary>Runs the routine up to its next yield that waits.</summary>
        internal void Advance()
        {
            while (!m_done)
            {
                if (m_stack.Count == 0)
                {
                    Stop();
                    return;
                }
                var top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_done)
                {
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other && (other.m_done || other == this))
                {
                    continue;
                }
                m_wait = y;
                m_frame = Time.frameCount;
                m_pass = EngineLoop.s_pass;
                if (y is WaitForSeconds w)
                {
                    m_resumeAt = Time.s_time + w.m_seconds;
                }
                else if (y is Coroutine awaited)
                {
                    (awaited.m_waiters ??= new List<Coroutine>()).Add(this);
                }
                return;
            }
        }

        /// <summary>Ends the coroutine (finished or stopped); coroutines waiting on it go on at once.</summary>
        internal void Stop()
        {
            if (m_done)
            {
                return;
            }
            m_done = true;
            m_stack.Clear();
            var waiters = m_waiters;
            m_waiters = null;
            if (waiters != null)
            {
                foreach (var w in waiters)
                {
                    if (!w.m_done && w.m_wait == this)
                    {
                        w.Advance();
                    }
                }
            }
        }
    }
}
