// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent, UnityEvent<T0>):
// events holding real listener lists. Runtime listeners (AddListener) live only on this instance and are
// not serialized, so Instantiate does not carry them over; persistent listeners (what the Unity inspector
// wires: a target object plus a method name, and an int argument if the method takes one) are serialized
// fields, so a clone keeps them, pointed at the cloned target. Persistent listeners run first, then
// runtime ones, in the order they were added.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>One inspector-style listener: a method, found by name, on a Unity object.</summary>
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] private Object m_Target;
        [SerializeField] private string m_MethodName;
        // The inspector's int argument for a method taking one int; used when m_HasIntArgument is set.
        [SerializeField] private bool m_HasIntArgument;
        [SerializeField] private int m_IntArgument;

        public PersistentCall()
        {
        }

        public PersistentCall(Object target, string methodName)
        {
            m_Target = target;
            m_MethodName = methodName;
        }

        public PersistentCall(Object target, string methodName, int argument) : this(target, methodName)
        {
            m_HasIntArgument = true;
            m_IntArgument = argument;
        }

        public Object target { get { return m_Target; } }

        public string methodName { get { return m_MethodName; } }

        /// <summary>Calls the method on the target (skipped when the target is gone), with the args if it takes them.</summary>
        internal void Invoke(object[] args)
        {
            if (m_Target == null || string.IsNullOrEmpty(m_MethodName))
            {
                return;
            }
            if (m_HasIntArgument)
            {
                args = new object[] { m_IntArgument };
            }
            MethodInfo method = Find(m_Target.GetType(), m_MethodName, args.Length);
            object[] callArgs = args;
            if (method == null && args.Length > 0)
            {
                method = Find(m_Target.GetType(), m_MethodName, 0);
                callArgs = Array.Empty<object>();
            }
            if (method == null)
            {
                Debug.LogError("No method " + m_MethodName + " on " + m_Target.GetType().Name + " for a persistent listener");
                return;
            }
            try
            {
                method.Invoke(method.IsStatic ? null : m_Target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static MethodInfo Find(Type type, string name, int parameterCount)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name == name && method.GetParameters().Length == parameterCount)
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls;

        /// <summary>Removes every listener added with AddListener (persistent ones stay, as in Unity).</summary>
        public void RemoveAllListeners()
        {
            if (m_Calls != null)
            {
                m_Calls.Clear();
            }
        }

        public int GetPersistentEventCount()
        {
            return m_PersistentCalls == null ? 0 : m_PersistentCalls.Count;
        }

        protected void AddCall(Delegate call)
        {
            if (call == null)
            {
                return;
            }
            if (m_Calls == null)
            {
                m_Calls = new List<Delegate>();
            }
            m_Calls.Add(call);
        }

        /// <summary>Removes every runtime listener with the same target and method.</summary>
        protected void RemoveCall(Delegate call)
        {
            if (call == null || m_Calls == null)
            {
                return;
            }
            m_Calls.RemoveAll(c => c.Target == call.Target && c.Method == call.Method);
        }

        /// <summary>Stand-in for the inspector wiring a listener: the delegate must be a method of a Unity object.</summary>
        protected void AddPersistentCall(Delegate call, int? argument = null)
        {
            Object target = call == null ? null : call.Target as Object;
            if (target == null)
            {
                throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object");
            }
            if (m_PersistentCalls == null)
            {
                m_PersistentCalls = new List<PersistentCall>();
            }
            m_PersistentCalls.Add(argument.HasValue ? new PersistentCall(target, call.Method.Name, argument.Value) : new PersistentCall(target, call.Method.Name));
        }

        /// <summary>Runs the persistent listeners, then a snapshot of the runtime ones (listeners added meanwhile wait for the next Invoke).</summary>
        protected void InvokeAll(object[] args, Action<Delegate> invokeRuntime)
        {
            if (m_PersistentCalls != null && m_PersistentCalls.Count > 0)
            {
                foreach (PersistentCall persistent in m_PersistentCalls.ToArray())
                {
                    if (persistent != null)
                    {
                        persistent.Invoke(args);
                    }
                }
            }
            if (m_Calls != null && m_Calls.Count > 0)
            {
                foreach (Delegate call in m_Calls.ToArray())
                {
                    invokeRuntime(call);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void AddPersistentListener(UnityAction call)
        {
            AddPersistentCall(call);
        }

        /// <summary>An inspector listener with a fixed int argument, e.g. a tab button selecting tab 2.</summary>
        public void AddPersistentListener(UnityAction<int> call, int argument)
        {
            AddPersistentCall(call, argument);
        }

        public void Invoke()
        {
            InvokeAll(Array.Empty<object>(), call => ((UnityAction)call)());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void AddPersistentListener(UnityAction<T0> call)
        {
            AddPersistentCall(call);
        }

        public void AddPersistentListener(UnityAction call)
        {
            AddPersistentCall(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 }, call => ((UnityAction<T0>)call)(arg0));
        }
    }
}
