// Stand-in for Unity's MonoBehaviour.Invoke/InvokeRepeating timers: a method found by name is called after a
// delay of game (scaled) time, once or repeatedly, until cancelled or the script is destroyed. As in Unity the
// timers keep running while the object is inactive or the script disabled.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every pending call as an entry in one shared list. Add looks the method up once
    /// through Messages.Find and sets its due time from Time.s_Time; the frame loop's RunFramePhase
    /// then calls whatever is due. Cancel and CancelAll only flag entries, and flagged ones leave
    /// the list at the end of RunFramePhase.
    /// </summary>
    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour Target;
            public string Name;
            public MethodInfo Method;
            public double Due;
            public float Repeat;
            public bool Cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        public static void Add(MonoBehaviour target, string methodName, float time, float repeatRate)
        {
            MethodInfo method = Messages.Find(target.GetType(), methodName, null);
            if (method == null || method.GetParameters().Length != 0)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Entry e = new Entry();
            e.Target = target;
            e.Name = methodName;
            e.Method = method;
            e.Due = Time.s_Time + Math.Max(0f, time);
            e.Repeat = repeatRate;
            s_Entries.Add(e);
        }

        public static void Cancel(MonoBehaviour target, string methodName)
        {
            foreach (Entry e in s_Entries)
            {
                if (ReferenceEquals(e.Target, target) && e.Name == methodName)
                {
                    e.Cancelled = true;
                }
            }
        }

        public static void CancelAll(MonoBehaviour target)
        {
            foreach (Entry e in s_Entries)
            {
                if (ReferenceEquals(e.Target, target))
                {
                    e.Cancelled = true;
                }
            }
        }

        public static bool IsInvoking(MonoBehaviour target, string methodName)
        {
            foreach (Entry e in s_Entries)
            {
                if (!e.Cancelled && ReferenceEquals(e.Target, target) && (methodName == null || e.Name == methodName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Calls every timer that is due (a repeating one possibly several times in a long frame).</summary>
        public static void RunFramePhase()
        {
            Entry[] snapshot = s_Entries.ToArray();
            foreach (Entry e in snapshot)
            {
                for (int guard = 0; guard < 1000 && !e.Cancelled && e.Due <= Time.s_Time; guard++)
                {
                    if (e.Target.m_Destroyed || e.Target.m_Dying)
                    {
                        e.Cancelled = true;
                        break;
                    }
                    if (e.Repeat > 0f)
                    {
                        e.Due += e.Repeat;
                    }
                    else
                    {
                        e.Cancelled = true;
                    }
                    Messages.Send(e.Target, e.Method, null);
                }
            }
            s_Entries.RemoveAll(x => x.Cancelled);
        }
    }
}
