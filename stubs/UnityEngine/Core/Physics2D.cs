// Stand-in for Unity's 2D trigger colliders (UnityEngine.Collider2D, CircleCollider2D) and the physics step's
// trigger contacts: each frame, enabled colliders on active objects are tested as circles in world space
// (centre = transform point of offset, radius scaled by the larger of the x/y lossy scale); when a contact
// involving at least one trigger begins, OnTriggerEnter2D(other) goes to every script on both objects (disabled
// ones too, as in Unity), and OnTriggerExit2D when it ends. No rigidbody is needed here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_All = new List<Collider2D>();

        private bool m_IsTrigger;
        private Vector2 m_Offset;

        public Collider2D()
        {
            s_All.Add(this);
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>Radius in local units of the circle standing in for this shape.</summary>
        internal virtual float LocalRadius
        {
            // A collider that is not a CircleCollider2D acts as a point here (radius 0), so it
            // only touches circles that reach its centre; in Unity every shape has its own extent.
            get { return 0f; }
        }

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f)); }
        }

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return LocalRadius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }

        /// <summary>Whether the collider takes part in contacts now.</summary>
        internal bool Participates
        {
            get { return !m_Destroyed && !m_Dying && m_Enabled && m_GameObject != null && !m_GameObject.m_Dying && m_GameObject.activeInHierarchy; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override float LocalRadius
        {
            get { return m_Radius; }
        }
    }

    internal static class TriggerContacts
    {
        private static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> s_Contacts = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        public static void Run()
        {
            Collider2D.s_All.RemoveAll(c => c.m_Destroyed);
            List<Collider2D> active = new List<Collider2D>();
            foreach (Collider2D c in Collider2D.s_All)
            {
                if (c.Participates)
                {
                    active.Add(c);
                }
            }
            int n = active.Count;
            Vector3[] centers = new Vector3[n];
            float[] radii = new float[n];
            for (int i = 0; i < n; i++)
            {
                centers[i] = active[i].WorldCenter;
                radii[i] = active[i].WorldRadius;
            }
            Dictionary<long, KeyValuePair<Collider2D, Collider2D>> current = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider2D a = active[i];
                    Collider2D b = active[j];
                    // Two solid colliders never make contact here; Unity reports a collision for
                    // such a pair, not a trigger, when a Rigidbody2D is involved.
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    if (ReferenceEquals(a.m_GameObject, b.m_GameObject))
                    {
                        continue;
                    }
                    float dx = centers[i].x - centers[j].x;
                    float dy = centers[i].y - centers[j].y;
                    float r = radii[i] + radii[j];
                    if (dx * dx + dy * dy <= r * r)
                    {
                        current[Key(a, b)] = Pair(a, b);
                    }
                }
            }

            foreach (KeyValuePair<long, KeyValuePair<Collider2D, Collider2D>> old in s_Contacts)
            {
                if (current.ContainsKey(old.Key))
                {
                    continue;
                }
                Collider2D a = old.Value.Key;
                Collider2D b = old.Value.Value;
                if (!a.m_Destroyed && !b.m_Destroyed)
                {
                    Send(a, b, false);
                    Send(b, a, false);
                }
            }

            List<long> keys = new List<long>(current.Keys);
            foreach (long key in keys)
            {
                if (s_Contacts.ContainsKey(key))
                {
                    continue;
                }
                Collider2D a = current[key].Key;
                Collider2D b = current[key].Value;
                // A callback earlier this frame may have switched one of them off.
                if (!a.Participates || !b.Participates)
                {
                    current.Remove(key);
                    continue;
                }
                Send(a, b, true);
                if (a.m_Destroyed || b.m_Destroyed)
                {
                    continue;
                }
                Send(b, a, true);
            }
            s_Contacts = current;
        }

        private static long Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID();
            int y = b.GetInstanceID();
            if (x > y)
            {
                int t = x;
                x = y;
                y = t;
            }
            return ((long)x << 32) | (uint)y;
        }

        private static KeyValuePair<Collider2D, Collider2D> Pair(Collider2D a, Collider2D b)
        {
            return new KeyValuePair<Collider2D, Collider2D>(a, b);
        }

        private static void Send(Collider2D self, Collider2D other, bool enter)
        {
            GameObject go = self.m_GameObject;
            if (go == null || go.m_Destroyed || go.m_Dying)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || mb.m_Dying)
                {
                    continue;
                }
                Messages.Send(mb, enter ? mb.Table.OnTriggerEnter2D : mb.Table.OnTriggerExit2D, other);
            }
        }
    }
}
