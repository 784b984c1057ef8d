// Stand-in for Unity's UnityEngine.ScriptableObject: a data object made with CreateInstance, which (like Unity)
// sends it Awake and OnEnable; destroying it sends OnDisable and OnDestroy.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = CreateRaw(type);
            if (so != null)
            {
                so.SendCreateMessages();
            }
            return so;
        }

        /// <summary>A new instance without its messages (Instantiate fills it in first).</summary>
        internal static ScriptableObject CreateRaw(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("ScriptableObject.CreateInstance: '" + type + "' is not a ScriptableObject type that can be made.");
                return null;
            }
            try
            {
                return (ScriptableObject)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
        }

        internal void SendCreateMessages()
        {
            MessageTable table = Messages.TableFor(GetType());
            Messages.Send(this, table.Awake, null);
            Messages.Send(this, table.OnEnable, null);
        }

        internal void SendDestroyMessages()
        {
            MessageTable table = Messages.TableFor(GetType());
            Messages.Send(this, table.OnDisable, null);
            Messages.Send(this, table.OnDestroy, null);
        }
    }
}
