// Stand-in for Unity's coroutine machinery: Coroutine, YieldInstruction, WaitForSeconds (game time),
// WaitForSecondsRealtime, WaitUntil, WaitWhile, WaitForEndOfFrame, CustomYieldInstruction, and the scheduler
// the engine loop runs. A coroutine runs at once up to its first yield; `yield return null` resumes on the next
// frame after Update; nested IEnumerators run inside the coroutine; yielding a Coroutine waits for it to end.
// Coroutines stop when their object is deactivated or destroyed (not when the script is only disabled).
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
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A yield that keeps the coroutine waiting while keepWaiting is true (checked once a frame).</summary>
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

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_WaitUntil = -1;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0)
                {
                    m_WaitUntil = Time.s_Realtime + waitTime;
                }
                bool wait = Time.s_Realtime < m_WaitUntil;
                if (!wait)
                {
                    m_WaitUntil = -1;
                }
                return wait;
            }
        }

        public override void Reset()
        {
            m_WaitUntil = -1;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            OtherCoroutine,
        }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        internal bool m_Done;
        internal WaitKind m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;
        internal List<Coroutine> m_Waiters;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_All = new List<Coroutine>();
        private static readonly Dictionary<MonoBehaviour, List<Coroutine>> s_ByOwner = new Dictionary<MonoBehaviour, List<Coroutine>>(ReferenceEqualityComparer.Instance);

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.m_Destroyed || owner.m_Dying || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_MethodName = methodName;
            c.m_Stack.Add(routine);
            s_All.Add(c);
            List<Coroutine> list;
            if (!s_ByOwner.TryGetValue(owner, out list))
            {
                list = new List<Coroutine>();
                s_ByOwner[owner] = list;
            }
            list.Add(c);
            Resume(c);
            return c;
        }

        /// <summary>Runs the coroutine until its next wait (or its end).</summary>
        private static void Resume(Coroutine c)
        {
            c.m_Wait = Coroutine.WaitKind.None;
            // A coroutine that makes 100000 moves without ever waiting is left with m_Wait at
            // None, which neither frame phase resumes, so it stays parked; Unity sets no such step
            // limit.
            for (int guard = 0; guard < 100000; guard++)
            {
                if (c.m_Done)
                {
                    return;
                }
                IEnumerator top = c.m_Stack[c.m_Stack.Count - 1];
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Messages.ReportException(e, c.m_Owner);
                    Finish(c);
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current == null)
                {
                    // `yield return null`, or a CustomYieldInstruction still waiting.
                    WaitFrame(c);
                    return;
                }
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c.m_Stack.Add(nested);
                    continue;
                }
                Coroutine other = current as Coroutine;
                if (other != null)
                {
                    if (other.m_Done || other == c)
                    {
                        continue;
                    }
                    c.m_Wait = Coroutine.WaitKind.OtherCoroutine;
                    if (other.m_Waiters == null)
                    {
                        other.m_Waiters = new List<Coroutine>();
                    }
                    other.m_Waiters.Add(c);
                    return;
                }
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    c.m_Wait = Coroutine.WaitKind.Seconds;
                    c.m_WaitFrame = Time.frameCount;
                    c.m_WaitUntil = Time.s_Time + seconds.m_Seconds;
                    return;
                }
                if (current is WaitForEndOfFrame)
                {
                    c.m_Wait = Coroutine.WaitKind.EndOfFrame;
                    c.m_WaitFrame = EngineLoop.InFrame ? Time.frameCount : Time.frameCount + 1;
                    return;
                }
                // Anything else (an unknown YieldInstruction, a number, ...) waits one frame, as Unity does.
                WaitFrame(c);
                return;
            }
        }

        private static void WaitFrame(Coroutine c)
        {
            c.m_Wait = Coroutine.WaitKind.NextFrame;
            c.m_WaitFrame = Time.frameCount;
        }

        private static void Finish(Coroutine c)
        {
            if (c.m_Done)
            {
                return;
            }
            c.m_Done = true;
            c.m_Stack.Clear();
            List<Coroutine> list;
            if (s_ByOwner.TryGetValue(c.m_Owner, out list))
            {
                list.Remove(c);
                if (list.Count == 0)
                {
                    s_ByOwner.Remove(c.m_Owner);
                }
            }
            if (c.m_Waiters != null)
            {
                List<Coroutine> waiters = c.m_Waiters;
                c.m_Waiters = null;
                foreach (Coroutine w in waiters)
                {
                    if (!w.m_Done && w.m_Wait == Coroutine.WaitKind.OtherCoroutine)
                    {
                        Resume(w);
                    }
                }
            }
        }

        /// <summary>After Update: resumes coroutines waiting a frame or for seconds of game time.</summary>
        public static void RunFramePhase()
        {
            Coroutine[] snapshot = s_All.ToArray();
            int frame = Time.frameCount;
            foreach (Coroutine c in snapshot)
            {
                if (c.m_Done)
                {
                    continue;
                }
                if (c.m_Wait == Coroutine.WaitKind.NextFrame && frame > c.m_WaitFrame)
                {
                    Resume(c);
                }
                else if (c.m_Wait == Coroutine.WaitKind.Seconds && frame > c.m_WaitFrame && Time.s_Time >= c.m_WaitUntil)
                {
                    Resume(c);
                }
            }
            s_All.RemoveAll(x => x.m_Done);
        }

        /// <summary>At the end of the frame: resumes coroutines that yielded WaitForEndOfFrame.</summary>
        public static void RunEndOfFramePhase()
        {
            Coroutine[] snapshot = s_All.ToArray();
            int frame = Time.frameCount;
            foreach (Coroutine c in snapshot)
            {
                if (!c.m_Done && c.m_Wait == Coroutine.WaitKind.EndOfFrame && frame >= c.m_WaitFrame)
                {
                    Resume(c);
                }
            }
            s_All.RemoveAll(x => x.m_Done);
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return;
            }
            foreach (Coroutine c in OwnedBy(owner))
            {
                if (c.m_Routine == routine)
                {
                    Finish(c);
                }
            }
        }

        public static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner)
            {
                Finish(routine);
            }
        }

        public static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in OwnedBy(owner))
            {
                if (c.m_MethodName == methodName)
                {
                    Finish(c);
                }
            }
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in OwnedBy(owner))
            {
                Finish(c);
            }
        }

        private static Coroutine[] OwnedBy(MonoBehaviour owner)
        {
            List<Coroutine> list;
            return s_ByOwner.TryGetValue(owner, out list) ? list.ToArray() : new Coroutine[0];
        }

        /// <summary>Number of running coroutines (for checks).</summary>
        public static int RunningCount
        {
            get { return s_All.FindAll(c => !c.m_Done).Count; }
        }
    }
}
