// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject (gameObject,
// transform, name, tag and the GetComponent family forwarded to the object); a Behaviour can be enabled and
// disabled, which sends OnEnable/OnDisable to a MonoBehaviour on an active object.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic]
        private static GameObject s_PendingOwner;

        internal GameObject m_GameObject;
        internal bool m_Dying;

        /// <summary>
        /// A component made with new rather than through Create gets a null gameObject and nothing
        /// is logged, whereas Unity also logs a warning when a MonoBehaviour is created with new.
        /// </summary>
        public Component()
        {
            m_GameObject = s_PendingOwner;
            s_PendingOwner = null;
        }

        /// <summary>Creates a component of the type already attached to owner (gameObject is set inside the constructor).</summary>
        internal static Component Create(Type type, GameObject owner)
        {
            s_PendingOwner = owner;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.m_GameObject = owner;
                return c;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                s_PendingOwner = null;
            }
        }

        public GameObject gameObject
        {
            // This getter makes no destroyed check and returns whatever m_GameObject holds, while
            // Unity throws MissingReferenceException when gameObject is read from a destroyed
            // component.
            get { return m_GameObject; }
        }

        public Transform transform
        {
            // There is no destroyed check here either: this stub returns the owner's current
            // Transform or null, where Unity throws MissingReferenceException for a destroyed
            // component.
            get { return m_GameObject == null ? null : m_GameObject.m_Transform; }
        }

        internal override string GetName()
        {
            return m_GameObject == null ? string.Empty : m_GameObject.name;
        }

        internal override void SetName(string value)
        {
            if (m_GameObject != null)
            {
                m_GameObject.name = value;
            }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> results)
        {
            m_GameObject.GetComponents(results);
        }

        public Component[] GetComponents(Type type)
        {
            return m_GameObject.GetComponents(type);
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren(type, includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren(type, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInParent<T>(includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            return m_GameObject.GetComponentInParent(type, includeInactive);
        }

        /// <summary>Destroys this component now (OnDisable, OnDestroy) and detaches it from its object.</summary>
        internal void DestroyComponent()
        {
            if (m_Dying || m_Destroyed)
            {
                return;
            }
            m_Dying = true;
            Behaviour b = this as Behaviour;
            if (b != null)
            {
                b.RefreshLive();
            }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                Invokes.CancelAll(mb);
                if (mb.m_Awoken)
                {
                    Messages.Send(mb, mb.Table.OnDestroy, null);
                }
            }
            if (m_GameObject != null)
            {
                Refs.Remove(m_GameObject.m_Components, this);
            }
            MarkDestroyed();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        /// <summary>Awake has run (the object has been active once).</summary>
        internal bool m_Awoken;
        /// <summary>OnEnable delivered and OnDisable not yet.</summary>
        internal bool m_Live;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_Awoken && m_GameObject != null && m_GameObject.m_Activated)
                {
                    RefreshLive();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        /// <summary>Sends OnEnable or OnDisable when the enabled-and-active state has changed.</summary>
        internal void RefreshLive()
        {
            bool want = m_Enabled && m_Awoken && !m_Dying && !m_Destroyed
                && m_GameObject != null && m_GameObject.m_Activated && !m_GameObject.m_Dying;
            if (want == m_Live)
            {
                return;
            }
            m_Live = want;
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            if (want)
            {
                EngineLoop.QueueStart(mb);
                Messages.Send(mb, mb.Table.OnEnable, null);
            }
            else
            {
                Messages.Send(mb, mb.Table.OnDisable, null);
            }
        }
    }
}
