// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of scripts. Its messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause/Quit, OnTriggerEnter2D) are found by name and
// called by the engine loop; coroutines (StartCoroutine/StopCoroutine) and Invoke/InvokeRepeating/CancelInvoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each instance registers itself with the engine loop when it is constructed, and fetches its
    /// per-type message table the first time Table is read. Coroutine and invoke calls are handed
    /// on to the Coroutines and Invokes helpers. A coroutine named by string is found by name, then
    /// invoked to get its enumerator. A missing method, or one that returns no IEnumerator, logs an
    /// error and returns null.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        private MessageTable m_Table;
        internal bool m_Started;
        internal bool m_StartQueued;

        public MonoBehaviour()
        {
            EngineLoop.RegisterBehaviour(this);
        }

        internal MessageTable Table
        {
            get
            {
                if (m_Table == null)
                {
                    m_Table = Messages.TableFor(GetType());
                }
                return m_Table;
            }
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Messages.Find(GetType(), methodName, value == null ? null : value.GetType());
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
                routine = (IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Messages.ReportException(e, this);
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        // ---- invoke ----

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.CancelAll(this);
        }

        public void CancelInvoke(string methodName)
        {
            Invokes.Cancel(this, methodName);
        }

        public bool IsInvoking()
        {
            return Invokes.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Invokes.IsInvoking(this, methodName);
        }
    }
}
