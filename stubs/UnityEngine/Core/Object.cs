// Stand-in for Unity's UnityEngine.Object: base of every engine object, with Unity's null rules (a destroyed
// object compares equal to null and is false as a bool), Destroy at the end of the frame, Instantiate (see
// Cloner.cs), FindObject(s)OfType over the active objects and DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceId = 1;
        private static readonly List<Object> s_AllObjects = new List<Object>();
        private static int s_DestroyedSinceCompact;

        private int m_InstanceId;
        private string m_Name = string.Empty;
        internal bool m_Destroyed;

        public Object()
        {
            Register();
        }

        internal void Register()
        {
            // Ids here count up from 1 for every registered object, clones included, while Unity
            // gives objects made at run time negative ids; code should rely only on two live
            // objects never sharing an id.
            m_InstanceId = s_NextInstanceId++;
            m_Destroyed = false;
            s_AllObjects.Add(this);
        }

        /// <summary>A member-wise copy registered as a new object (Instantiate of plain assets).</summary>
        internal Object CloneRaw()
        {
            Object copy = (Object)MemberwiseClone();
            copy.Register();
            return copy;
        }

        /// <summary>True until the object has really been destroyed.</summary>
        internal bool IsAlive
        {
            get { return !m_Destroyed; }
        }

        internal static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Destroyed;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return m_Name;
        }

        internal virtual void SetName(string value)
        {
            m_Name = value ?? string.Empty;
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !Alive(x);
            bool yNull = !Alive(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return Alive(exists);
        }

        // ---- destruction ----

        /// <summary>Destroys the object at the end of the current frame (or after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!Alive(obj))
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!Alive(obj))
            {
                return;
            }
            DestroyNow(obj);
        }

        /// <summary>Runs the destruction: OnDisable/OnDestroy on behaviours, unlinking, marking as destroyed.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!Alive(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyHierarchy();
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + component.name + "'. Destroy the GameObject instead.");
                    return;
                }
                component.DestroyComponent();
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if (so != null)
            {
                so.SendDestroyMessages();
            }
            obj.MarkDestroyed();
        }

        internal void MarkDestroyed()
        {
            if (m_Destroyed)
            {
                return;
            }
            m_Destroyed = true;
            s_DestroyedSinceCompact++;
            if (s_DestroyedSinceCompact > 256 && s_DestroyedSinceCompact > s_AllObjects.Count / 4)
            {
                s_AllObjects.RemoveAll(o => o.m_Destroyed);
                s_DestroyedSinceCompact = 0;
            }
        }

        // ---- finding ----

        private static bool IsFindable(Object o)
        {
            if (o.m_Destroyed)
            {
                return false;
            }
            GameObject go = o as GameObject;
            if (go != null)
            {
                return go.activeInHierarchy;
            }
            Component c = o as Component;
            if (c != null)
            {
                GameObject owner = c.gameObject;
                return !ReferenceEquals(owner, null) && owner.activeInHierarchy;
            }
            // Scene objects only, as Unity (no assets); runtime ScriptableObjects are found too.
            return o is ScriptableObject;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> result = new List<Object>();
            for (int i = 0; i < s_AllObjects.Count; i++)
            {
                Object o = s_AllObjects[i];
                if (type.IsInstanceOfType(o) && IsFindable(o))
                {
                    result.Add(o);
                }
            }
            return result.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            for (int i = 0; i < s_AllObjects.Count; i++)
            {
                T o = s_AllObjects[i] as T;
                if (o != null && IsFindable(o))
                {
                    result.Add(o);
                }
            }
            return result.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            for (int i = 0; i < s_AllObjects.Count; i++)
            {
                Object o = s_AllObjects[i];
                if (type.IsInstanceOfType(o) && IsFindable(o))
                {
                    return o;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        /// <summary>Keeps a root GameObject (or the GameObject of a component) through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (!Alive(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_DontDestroyOnLoad = true;
        }

        // ---- instantiation (the work is in Cloner) ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Instantiate(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, null, true, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Instantiate(original, parent, true, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }
    }

    /// <summary>List search by reference (Object.Equals follows Unity's null rules, so two destroyed objects are "equal").</summary>
    internal static class Refs
    {
        public static int IndexOf<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        public static bool Remove<T>(List<T> list, T item) where T : class
        {
            int index = IndexOf(list, item);
            if (index < 0)
            {
                return false;
            }
            list.RemoveAt(index);
            return true;
        }
    }
}
