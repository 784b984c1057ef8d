// Stand-in for the way Unity finds and calls a script's messages (Awake, Start, Update, OnEnable, ...): by name,
// private ones and ones declared on base classes too; an exception in a message is logged and the game goes on,
// and a message returning IEnumerator is started as a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class MessageTable
    {
        public MethodInfo Awake;
        public MethodInfo OnEnable;
        public MethodInfo Start;
        public MethodInfo Update;
        public MethodInfo LateUpdate;
        public MethodInfo OnDisable;
        public MethodInfo OnDestroy;
        public MethodInfo OnApplicationPause;
        public MethodInfo OnApplicationQuit;
        public MethodInfo OnTriggerEnter2D;
        public MethodInfo OnTriggerExit2D;
    }

    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, MessageTable> s_Tables = new Dictionary<Type, MessageTable>();
        private static readonly Dictionary<string, int> s_Reported = new Dictionary<string, int>();

        public static MessageTable TableFor(Type type)
        {
            MessageTable table;
            if (s_Tables.TryGetValue(type, out table))
            {
                return table;
            }
            table = new MessageTable();
            table.Awake = Find(type, "Awake", null);
            table.OnEnable = Find(type, "OnEnable", null);
            table.Start = Find(type, "Start", null);
            table.Update = Find(type, "Update", null);
            table.LateUpdate = Find(type, "LateUpdate", null);
            table.OnDisable = Find(type, "OnDisable", null);
            table.OnDestroy = Find(type, "OnDestroy", null);
            table.OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool));
            table.OnApplicationQuit = Find(type, "OnApplicationQuit", null);
            table.OnTriggerEnter2D = Find(type, "OnTriggerEnter2D", typeof(Collider2D));
            table.OnTriggerExit2D = Find(type, "OnTriggerExit2D", typeof(Collider2D));
            s_Tables[type] = table;
            return table;
        }

        /// <summary>
        /// The instance method with that name on the type or a base class below the engine's own classes, taking
        /// no parameter or (if argType is given) one parameter that argType fits.
        /// </summary>
        public static MethodInfo Find(Type type, string name, Type argType)
        {
            for (Type t = type; IsUserTypeInStubs(t); t = t.BaseType)
            {
                MethodInfo found = FindDeclared(t, name, argType);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // Every class up to the engine's own base classes; stand-ins of other vendors (UI, a hidden DOTween runner)
        // have their messages found as the game's own.
        private static bool IsUserTypeInStubs(Type t)
        {
            return t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(Object) && t != typeof(object) && t != typeof(ScriptableObject);
        }

        private static MethodInfo FindDeclared(Type t, string name, Type argType)
        {
            MethodInfo best = null;
            foreach (MethodInfo m in t.GetMethods(Flags))
            {
                if (m.Name != name || m.IsGenericMethodDefinition)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    if (best == null)
                    {
                        best = m;
                    }
                }
                else if (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType))
                {
                    best = m;
                }
            }
            return best;
        }

        /// <summary>Calls a message (arg used when it takes one parameter); exceptions are logged, not thrown.</summary>
        public static void Send(Object target, MethodInfo method, object arg)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
                object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour mb = target as MonoBehaviour;
                if (routine != null && mb != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                ReportException(e, target);
            }
        }

        /// <summary>Logs an exception as Unity's console would; a repeated one is shown a few times only.</summary>
        public static void ReportException(Exception e, Object context)
        {
            EngineLoop.ExceptionCount++;
            EngineLoop.LastException = e;
            string key = e.GetType().FullName + e.Message + e.StackTrace;
            int count;
            s_Reported.TryGetValue(key, out count);
            s_Reported[key] = count + 1;
            if (count < 3)
            {
                string where = ReferenceEquals(context, null) ? string.Empty : " (in " + SafeName(context) + ")";
                Debug.LogError("Exception " + e.GetType().Name + ": " + e.Message + where + "\n" + ScriptFrames(e.StackTrace));
            }
            else if (count == 3)
            {
                Debug.LogError("(the exception above keeps repeating; not shown again)");
            }
        }

        // The stack down to the engine's reflection call, which says nothing about the script.
        private static string ScriptFrames(string stack)
        {
            if (stack == null)
            {
                return string.Empty;
            }
            int cut = stack.IndexOf("   at InvokeStub_", StringComparison.Ordinal);
            int reflection = stack.IndexOf("   at System.Reflection.", StringComparison.Ordinal);
            if (cut < 0 || (reflection >= 0 && reflection < cut))
            {
                cut = reflection;
            }
            return cut > 0 ? stack.Substring(0, cut).TrimEnd() : stack;
        }

        private static string SafeName(Object o)
        {
            try
            {
                return o.GetType().Name + " '" + o.name + "'";
            }
            catch (Exception)
            {
                return o.GetType().Name;
            }
        }
    }
}
