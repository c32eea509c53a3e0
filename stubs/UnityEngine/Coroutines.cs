// Stand-in for Unity's coroutine machinery: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, and IEngineWait (an engine-internal wait such as a WWW download). A routine
// yielding null (or anything else) goes on next frame; WaitForSeconds after that much game time;
// WaitForEndOfFrame after LateUpdate; a nested IEnumerator or Coroutine when that one ends.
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
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A coroutine yielding one of these waits while KeepWaiting is true.
    internal interface IEngineWait
    {
        bool KeepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        // Running coroutines, in start order.
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        private readonly MonoBehaviour m_Owner;
        private readonly IEnumerator m_Routine;
        private readonly string m_MethodName;
        private bool m_Done;
        // What the routine waits for since its last yield.
        private int m_ReadyFrame;
        private float m_ResumeTime;
        private bool m_EndOfFrame;
        private Coroutine m_WaitFor;
        private IEngineWait m_EngineWait;

        private Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine(owner, routine, methodName);
            s_Running.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        // Runs the routine to its next yield and records what it waits for.
        private void Advance()
        {
            while (!m_Done)
            {
                m_ReadyFrame = Time.frameCount + 1;
                m_ResumeTime = float.NegativeInfinity;
                m_EndOfFrame = false;
                m_WaitFor = null;
                m_EngineWait = null;
                bool more;
                try
                {
                    more = m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    more = false;
                }
                if (m_Done)
                {
                    return;
                }
                if (!more)
                {
                    Finish();
                    return;
                }
                object current = m_Routine.Current;
                if (current is WaitForSeconds)
                {
                    m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    m_EndOfFrame = true;
                    m_ReadyFrame = Engine.BeforeEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                }
                else if (current is Coroutine)
                {
                    m_WaitFor = (Coroutine)current;
                }
                else if (current is IEnumerator)
                {
                    m_WaitFor = Start(m_Owner, (IEnumerator)current, null);
                }
                else if (current is IEngineWait)
                {
                    m_EngineWait = (IEngineWait)current;
                }
                if ((object)m_WaitFor == null || !m_WaitFor.m_Done)
                {
                    return;
                }
                // The awaited one already ended: go on at once.
            }
        }

        // The routine ended: those waiting on it go on at once.
        private void Finish()
        {
            Stop();
            foreach (Coroutine waiter in s_Running.ToArray())
            {
                if (waiter.m_WaitFor == this && !waiter.m_Done)
                {
                    waiter.Advance();
                }
            }
        }

        private void Stop()
        {
            m_Done = true;
            s_Running.Remove(this);
        }

        private bool Ready(bool endOfFrame)
        {
            return m_EndOfFrame == endOfFrame
                && Time.frameCount >= m_ReadyFrame
                && Time.time >= m_ResumeTime
                && ((object)m_WaitFor == null || m_WaitFor.m_Done)
                && (m_EngineWait == null || !m_EngineWait.KeepWaiting);
        }

        // The frame's coroutine pass (after Update), or its end-of-frame pass (after LateUpdate).
        internal static void RunPass(bool endOfFrame)
        {
            foreach (Coroutine coroutine in s_Running.ToArray())
            {
                if (coroutine.m_Done)
                {
                    continue;
                }
                if (!coroutine.m_Owner.IsAlive || !coroutine.m_Owner.gameObject.activeInHierarchy)
                {
                    coroutine.Stop();
                }
                else if (coroutine.Ready(endOfFrame))
                {
                    coroutine.Advance();
                }
            }
        }

        // Stops the owner's coroutines (those started by methodName, or all when it is null).
        internal static void StopAll(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine coroutine in s_Running.ToArray())
            {
                if (ReferenceEquals(coroutine.m_Owner, owner) && (methodName == null || coroutine.m_MethodName == methodName))
                {
                    coroutine.Stop();
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine coroutine in s_Running)
            {
                coroutine.m_Done = true;
            }
            s_Running.Clear();
        }
    }
}
