// Stand-in for UnityEngine.Coroutine: a running IEnumerator that EngineLoop resumes frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs a routine as a stack of enumerators, so a yielded IEnumerator runs to its end before
    /// the outer one resumes. A plain yield waits one frame, and WaitForSeconds waits on Time.time.
    /// WaitForEndOfFrame moves the routine to the end-of-frame pass. A yielded Coroutine or an
    /// unfinished AsyncOperation blocks until it is done. A routine that finishes resumes its
    /// waiters at once.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        internal bool m_EndOfFrame;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private int m_ResumeFrame;
        private float m_ResumeTime;
        private Coroutine m_WaitFor;
        private AsyncOperation m_WaitOperation;
        private List<Coroutine> m_Waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool IsReady()
        {
            if (Time.frameCount < m_ResumeFrame || Time.time < m_ResumeTime)
            {
                return false;
            }
            if (m_WaitFor != null && !m_WaitFor.m_Done)
            {
                return false;
            }
            if (m_WaitOperation != null && !m_WaitOperation.isDone)
            {
                return false;
            }
            return true;
        }

        internal void Finish()
        {
            m_Done = true;
            m_Stack.Clear();
            MonoBehaviour.s_Coroutines.Remove(this);
        }

        // Runs the routine to its next wait.
        internal void Advance()
        {
            m_WaitFor = null;
            m_WaitOperation = null;
            m_EndOfFrame = false;
            m_ResumeTime = 0f;
            while (!m_Done && m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                m_ResumeFrame = Time.frameCount + 1;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other)
                {
                    if (other.m_Done)
                    {
                        continue;
                    }
                    m_WaitFor = other;
                    m_ResumeFrame = 0;
                    if (other.m_Waiters == null)
                    {
                        other.m_Waiters = new List<Coroutine>();
                    }
                    other.m_Waiters.Add(this);
                    return;
                }
                if (current is WaitForSeconds wait)
                {
                    m_ResumeTime = Time.time + wait.m_Seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    m_EndOfFrame = true;
                    m_ResumeFrame = Time.frameCount;
                }
                else if (current is AsyncOperation op)
                {
                    if (op.isDone)
                    {
                        continue;
                    }
                    m_WaitOperation = op;
                    m_ResumeFrame = 0;
                }
                return;
            }
            Finish();
            // Those that waited for this one go on at once, in the same frame.
            if (m_Waiters != null)
            {
                foreach (Coroutine waiter in m_Waiters.ToArray())
                {
                    if (!waiter.m_Done && waiter.m_WaitFor == this)
                    {
                        waiter.Advance();
                    }
                }
                m_Waiters = null;
            }
        }
    }
}
