// Stand-in for Unity's UnityEngine.GameObject: a named node holding a Transform and components, with
// activation (SetActive, activeSelf, activeInHierarchy and the Awake/OnEnable/OnDisable calls it causes),
// AddComponent (Awake and OnEnable at once on an active object, [RequireComponent] honoured),
// GetComponent(s)(InChildren/InParent), tag, layer and Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>Whether the behaviours have been told this object is active (OnEnable delivered).</summary>
        internal bool m_Activated;
        internal bool m_DontDestroyOnLoad;
        internal bool m_Dying;
        private string m_Tag = "Untagged";
        private int m_Layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = (Transform)Component.Create(typeof(Transform), this);
            m_Components.Add(m_Transform);
            m_Transform.LinkAsRoot();
            m_Activated = true;
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            if (components == null)
            {
                return;
            }
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        /// <summary>For Instantiate: a detached, not yet activated object with the given kind of Transform.</summary>
        internal GameObject(string name, Type transformType, bool activeSelf)
        {
            this.name = name;
            m_ActiveSelf = activeSelf;
            m_Transform = (Transform)Component.Create(transformType, this);
            m_Components.Add(m_Transform);
            m_Activated = false;
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any non-empty string is stored, and null or empty becomes "Untagged", while Unity
            // rejects with an error a tag that is not defined in the project's tag list.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            // A plain string comparison, so a tag that is not defined just gives false, whereas
            // Unity also reports an error when the tag is not defined.
            return m_Tag == tag;
        }

        public int layer
        {
            get { return m_Layer; }
            // Any int is stored, while Unity accepts only layers 0 to 31 and logs an error for
            // other values.
            set { m_Layer = value; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    GameObject g = t.m_GameObject;
                    if (g == null || !g.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return !m_Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            // On a destroyed object this returns without a word, whereas Unity throws
            // MissingReferenceException when SetActive is called on a destroyed GameObject.
            if (m_Destroyed || m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            UpdateActivation();
        }

        /// <summary>
        /// Brings the behaviours of this object and its children in line with activeInHierarchy: Awake (first
        /// time) and OnEnable for those becoming active, OnDisable and stopped coroutines for those becoming inactive.
        /// Safe against the callbacks changing activation again.
        /// </summary>
        internal void UpdateActivation()
        {
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(subtree, true);
            foreach (GameObject g in subtree)
            {
                if (g.m_Destroyed || g.m_Dying)
                {
                    continue;
                }
                bool now = g.activeInHierarchy;
                if (now == g.m_Activated)
                {
                    continue;
                }
                g.m_Activated = now;
                Component[] components = g.m_Components.ToArray();
                foreach (Component c in components)
                {
                    if (c.m_Destroyed || c.m_Dying)
                    {
                        continue;
                    }
                    if (now)
                    {
                        if (!g.m_Activated)
                        {
                            break;
                        }
                        g.ActivateOrDefer(c);
                    }
                    else
                    {
                        Behaviour b = c as Behaviour;
                        if (b != null)
                        {
                            b.RefreshLive();
                        }
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null)
                        {
                            Coroutines.StopAll(mb);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While a scene is being built, as while Unity loads one, Awake and OnEnable wait until the whole scene
        /// stands and its references are set; then they run in the order the components were added.
        /// </summary>
        internal static List<Component> s_Deferred;

        private void ActivateOrDefer(Component c)
        {
            if (s_Deferred != null)
            {
                s_Deferred.Add(c);
                return;
            }
            ActivateComponent(c);
        }

        internal static void RunDeferred()
        {
            List<Component> deferred = s_Deferred;
            s_Deferred = null;
            foreach (Component c in deferred)
            {
                if (!c.m_Destroyed && c.gameObject != null && c.gameObject.m_Activated)
                {
                    c.gameObject.ActivateComponent(c);
                }
            }
        }

        /// <summary>Awake (once) and OnEnable for one component of an activated object.</summary>
        internal void ActivateComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null)
            {
                return;
            }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                MonoBehaviour mb = b as MonoBehaviour;
                if (mb != null)
                {
                    Messages.Send(mb, mb.Table.Awake, null);
                }
            }
            if (!b.m_Destroyed && m_Activated)
            {
                b.RefreshLive();
            }
        }

        /// <summary>This object and every descendant, parents before children.</summary>
        internal void CollectSubtree(List<GameObject> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.Add(this);
            List<Transform> children = m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                GameObject child = children[i].m_GameObject;
                if (child != null)
                {
                    child.CollectSubtree(list, includeInactive);
                }
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponent(componentType, 0);
        }

        private Component AddComponent(Type componentType, int depth)
        {
            if (componentType == null)
            {
                throw new ArgumentNullException("componentType");
            }
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType.IsInterface)
            {
                Debug.LogError("AddComponent: '" + componentType.Name + "' is not a component type that can be added.");
                return null;
            }
            // A destroyed object gives null here with no error, while Unity throws
            // MissingReferenceException for AddComponent on a destroyed GameObject.
            if (m_Destroyed)
            {
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    ReplaceTransform(typeof(RectTransform));
                    return m_Transform;
                }
                return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            if (depth < 8)
            {
                AddRequiredComponents(componentType, depth);
            }
            // No [DisallowMultipleComponent] check is made, so a second component of such a type
            // is added, where Unity refuses it with an error and returns null.
            Component c = AddComponentRaw(componentType);
            if (m_Activated)
            {
                ActivateOrDefer(c);
            }
            return c;
        }

        /// <summary>Creates and attaches a component without running any of its messages.</summary>
        internal Component AddComponentRaw(Type componentType)
        {
            Component c = Component.Create(componentType, this);
            m_Components.Add(c);
            return c;
        }

        private void AddRequiredComponents(Type componentType, int depth)
        {
            foreach (object attribute in componentType.GetCustomAttributes(true))
            {
                if (attribute.GetType().Name != "RequireComponent")
                {
                    continue;
                }
                foreach (FieldInfo field in attribute.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (field.FieldType != typeof(Type))
                    {
                        continue;
                    }
                    Type required = (Type)field.GetValue(attribute);
                    if (required == null || GetComponent(required) != null)
                    {
                        continue;
                    }
                    if (required.IsAbstract && !typeof(Transform).IsAssignableFrom(required))
                    {
                        continue;
                    }
                    AddComponent(required, depth + 1);
                }
            }
        }

        /// <summary>Swaps the Transform for another kind (Transform -> RectTransform), keeping pose and links.</summary>
        internal void ReplaceTransform(Type transformType)
        {
            Transform old = m_Transform;
            Transform t = (Transform)Component.Create(transformType, this);
            t.CopyPoseFrom(old);
            t.m_Parent = old.m_Parent;
            t.m_Children.AddRange(old.m_Children);
            foreach (Transform child in t.m_Children)
            {
                child.m_Parent = t;
            }
            old.m_Children.Clear();
            List<Transform> siblings = old.SiblingList;
            if (siblings != null)
            {
                int index = Refs.IndexOf(siblings, old);
                if (index >= 0)
                {
                    siblings[index] = t;
                }
            }
            old.m_Parent = null;
            m_Components[Refs.IndexOf(m_Components, old)] = t;
            m_Transform = t;
            old.m_Dying = true;
            old.MarkDestroyed();
        }

        public T GetComponent<T>()
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                if (m_Components[i] is T)
                {
                    return (T)(object)m_Components[i];
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                if (type.IsInstanceOfType(m_Components[i]))
                {
                    return m_Components[i];
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            for (int i = 0; i < m_Components.Count; i++)
            {
                if (m_Components[i] is T)
                {
                    results.Add((T)(object)m_Components[i]);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            for (int i = 0; i < m_Components.Count; i++)
            {
                if (type.IsInstanceOfType(m_Components[i]))
                {
                    result.Add(m_Components[i]);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(subtree, includeInactive);
            foreach (GameObject g in subtree)
            {
                T found = g.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(subtree, includeInactive);
            foreach (GameObject g in subtree)
            {
                Component found = g.GetComponent(type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(subtree, includeInactive);
            List<T> result = new List<T>();
            foreach (GameObject g in subtree)
            {
                for (int i = 0; i < g.m_Components.Count; i++)
                {
                    if (g.m_Components[i] is T)
                    {
                        result.Add((T)(object)g.m_Components[i]);
                    }
                }
            }
            return result.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(subtree, includeInactive);
            List<Component> result = new List<Component>();
            foreach (GameObject g in subtree)
            {
                result.AddRange(g.GetComponents(type));
            }
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject g = t.m_GameObject;
                if (includeInactive || g.activeInHierarchy)
                {
                    T found = g.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject g = t.m_GameObject;
                if (includeInactive || g.activeInHierarchy)
                {
                    Component found = g.GetComponent(type);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        // ---- finding ----

        /// <summary>The first active GameObject with the name, or at the path "Root/Child/Grandchild".</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (name.IndexOf('/') >= 0)
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (Transform root in Transform.s_Roots.ToArray())
                {
                    if (root.name != rootName)
                    {
                        continue;
                    }
                    Transform found = slash < 0 ? root : root.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in FindObjectsOfType<GameObject>())
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        // ---- destruction ----

        /// <summary>Destroys this object and its children now: OnDisable, then OnDestroy, then unlinking.</summary>
        internal void DestroyHierarchy()
        {
            if (m_Dying || m_Destroyed)
            {
                return;
            }
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(subtree, true);
            foreach (GameObject g in subtree)
            {
                g.m_Dying = true;
            }
            foreach (GameObject g in subtree)
            {
                g.m_Activated = false;
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null)
                    {
                        b.RefreshLive();
                    }
                }
            }
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    c.m_Dying = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.CancelAll(mb);
                        if (mb.m_Awoken)
                        {
                            Messages.Send(mb, mb.Table.OnDestroy, null);
                        }
                    }
                }
            }
            m_Transform.Unlink();
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_Components)
                {
                    c.MarkDestroyed();
                }
                g.MarkDestroyed();
            }
        }
    }
}
