// Stand-in for Unity's UnityEngine.ParticleSystem (with its main/emission/sizeOverLifetime modules, MinMaxCurve,
// ParticleCollisionEvent and ParticlePhysicsExtensions.GetCollisionEvents): keeps the play state on game time
// and draws nothing. Playing lasts main.duration (for ever when looping); particles live main.startLifetime
// longer unless cleared. With the collision module on, particles are emitted at rateOverTime and fly along the
// object's up axis at main.startSpeed; one entering a 2D collider of the collidesWith layers dies and reports
// the hit (SimulateCollision, which a test may also call).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Models a particle system as play-state numbers on game time rather than as real particles.
    /// Play, Stop and Clear set flags and end times, and isPlaying and IsAlive check them against
    /// Time.time. RunCollisions steps point particles only for systems whose collision module was
    /// on when they started playing. The module structs are views that read and write the
    /// serialized fields directly.
    /// </summary>
    public class ParticleSystem : Component
    {
        [SerializeField] internal float m_Duration = 5f;
        [SerializeField] internal bool m_Loop = true;
        [SerializeField] internal bool m_PlayOnAwake = true;
        [SerializeField] internal float m_StartLifetime = 5f;
        [SerializeField] internal bool m_EmissionEnabled = true;
        [SerializeField] internal float m_RateOverTime = 10f;
        [SerializeField] internal bool m_SizeOverLifetimeEnabled;
        [SerializeField] internal float m_SizeOverLifetimeX = 1f;
        [SerializeField] internal float m_StartSpeed = 5f;
        [SerializeField] internal bool m_CollisionEnabled;
        [SerializeField] internal int m_CollidesWith = -1;

        // Run state: a copy made by Instantiate starts fresh.
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_PlayStartTime;
        [NonSerialized] private bool m_HasParticles;
        [NonSerialized] private float m_ParticlesEndTime;
        [NonSerialized] private readonly List<KeyValuePair<GameObject, ParticleCollisionEvent>> m_Collisions = new List<KeyValuePair<GameObject, ParticleCollisionEvent>>();
        [NonSerialized] private List<Particle> m_Flying;
        [NonSerialized] private float m_EmitCarry;
        private static readonly List<ParticleSystem> s_Colliding = new List<ParticleSystem>();

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(this); } }

        /// <summary>Emitting: started and, unless looping, still within main.duration.</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing)
                {
                    return false;
                }
                if (!m_Loop && Time.time - m_PlayStartTime >= m_Duration)
                {
                    // The run has ended; its last particles live on for their lifetime.
                    m_Playing = false;
                    m_HasParticles = true;
                    m_ParticlesEndTime = m_PlayStartTime + m_Duration + m_StartLifetime;
                    return false;
                }
                return true;
            }
        }

        public bool isStopped { get { return !isPlaying && !HasLiveParticles(); } }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            ForSystems(withChildren, ps => ps.PlaySelf());
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            ForSystems(withChildren, ps => ps.StopSelf());
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            ForSystems(withChildren, ps =>
            {
                ps.m_HasParticles = false;
                ps.m_Flying = null;
            });
        }

        /// <summary>True while emitting or while emitted particles still live (children too when asked).</summary>
        public new bool IsAlive()
        {
            return IsAlive(true);
        }

        public new bool IsAlive(bool withChildren)
        {
            bool alive = false;
            ForSystems(withChildren, ps => alive |= ps.isPlaying || ps.HasLiveParticles());
            return alive;
        }

        /// <summary>
        /// Reports that this system's particles hit other at point: kept for GetCollisionEvents and sent as
        /// OnParticleCollision(other) to the behaviours on this object, as Unity's physics would.
        /// </summary>
        public void SimulateCollision(GameObject other, Vector3 point)
        {
            // Only intersection is filled; normal and velocity stay zero, unlike Unity, whose
            // collision events carry the surface normal and the particle's velocity.
            ParticleCollisionEvent e = new ParticleCollisionEvent();
            e.intersection = point;
            m_Collisions.Add(new KeyValuePair<GameObject, ParticleCollisionEvent>(other, e));
            try
            {
                // Only behaviours on the particle system's own object get OnParticleCollision
                // here; Unity also sends it to the scripts on the object whose collider was hit.
                foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                {
                    if (mb == null || !mb.isActiveAndEnabled)
                    {
                        continue;
                    }
                    MethodInfo method = FindMessage(mb.GetType());
                    if (method != null)
                    {
                        try
                        {
                            method.Invoke(mb, new object[] { other });
                        }
                        catch (TargetInvocationException ex)
                        {
                            Debug.LogException(ex.InnerException ?? ex);
                        }
                    }
                }
            }
            finally
            {
                m_Collisions.RemoveAll(p => ReferenceEquals(p.Key, other));
            }
        }

        internal int GetCollisionEvents(GameObject other, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            foreach (KeyValuePair<GameObject, ParticleCollisionEvent> p in m_Collisions)
            {
                if (ReferenceEquals(p.Key, other))
                {
                    collisionEvents.Add(p.Value);
                }
            }
            return collisionEvents.Count;
        }

        /// <summary>
        /// The physics step of the particles of every colliding system: emit, move, die of age, and report the first
        /// collider each one enters.
        /// </summary>
        internal static void RunCollisions()
        {
            s_Colliding.RemoveAll(ps => ps.m_Destroyed);
            foreach (ParticleSystem ps in s_Colliding.ToArray())
            {
                ps.StepParticles();
            }
        }

        private void StepParticles()
        {
            if (!gameObject.activeInHierarchy)
            {
                m_Flying = null;
                return;
            }
            m_Flying = m_Flying ?? new List<Particle>();
            if (isPlaying && m_EmissionEnabled)
            {
                for (m_EmitCarry += m_RateOverTime * Time.deltaTime; m_EmitCarry >= 1f; m_EmitCarry--)
                {
                    m_Flying.Add(new Particle { Position = transform.position, Velocity = transform.up * m_StartSpeed, DeathTime = Time.time + m_StartLifetime });
                }
            }
            foreach (Particle p in m_Flying.ToArray())
            {
                p.Position += p.Velocity * Time.deltaTime;
                // The collider is tested as a circle of WorldRadius around WorldCenter in the XY
                // plane, with z ignored, whereas Unity's collision module tests the collider's
                // real shape; the first match in s_All wins.
                Collider2D hit = Collider2D.s_All.Find(c => c.Participates && c.m_GameObject != gameObject
                    && (m_CollidesWith & (1 << c.m_GameObject.layer)) != 0
                    && (c.WorldCenter - new Vector3(p.Position.x, p.Position.y, c.WorldCenter.z)).sqrMagnitude <= c.WorldRadius * c.WorldRadius);
                if (hit != null || Time.time >= p.DeathTime)
                {
                    m_Flying.Remove(p);
                }
                if (hit != null)
                {
                    SimulateCollision(hit.m_GameObject, p.Position);
                }
            }
        }

        private static MethodInfo FindMessage(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod("OnParticleCollision", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(GameObject) }, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        private void PlaySelf()
        {
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (isPlaying)
            {
                return;
            }
            m_Playing = true;
            m_PlayStartTime = Time.time;
            // The system joins the collision list only here, so turning the collision module on
            // while already playing does nothing until the next Play, unlike Unity, where the
            // change takes effect at once.
            if (m_CollisionEnabled && !s_Colliding.Contains(this))
            {
                s_Colliding.Add(this);
            }
        }

        private void StopSelf()
        {
            if (!isPlaying)
            {
                return;
            }
            m_Playing = false;
            m_HasParticles = true;
            m_ParticlesEndTime = Time.time + m_StartLifetime;
        }

        private bool HasLiveParticles()
        {
            return m_HasParticles && Time.time < m_ParticlesEndTime;
        }

        private void ForSystems(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren || gameObject == null)
            {
                action(this);
                return;
            }
            foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
            {
                action(ps);
            }
        }

        /// <summary>One flying particle of a system with collision on.</summary>
        private sealed class Particle
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public float DeathTime;
        }

        /// <summary>A curve given as one constant, the only form used here.</summary>
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private float m_Constant;

            public MinMaxCurve(float constant)
            {
                m_Constant = constant;
            }

            public float constant
            {
                get { return m_Constant; }
                set { m_Constant = value; }
            }

            /// <summary>
            /// Time is ignored and the constant is always returned, while Unity's MinMaxCurve also
            /// has curve and random modes whose value depends on time.
            /// </summary>
            public float Evaluate(float time)
            {
                return m_Constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }

            public bool playOnAwake
            {
                get { return m_System.m_PlayOnAwake; }
                set { m_System.m_PlayOnAwake = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return new MinMaxCurve(m_System.m_StartSpeed); }
                set { m_System.m_StartSpeed = value.constant; }
            }

            public MinMaxCurve startLifetime
            {
                get { return new MinMaxCurve(m_System.m_StartLifetime); }
                set { m_System.m_StartLifetime = value.constant; }
            }
        }

        public struct CollisionModule
        {
            private readonly ParticleSystem m_System;

            internal CollisionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_CollisionEnabled; }
                set { m_System.m_CollisionEnabled = value; }
            }

            public LayerMask collidesWith
            {
                get { return m_System.m_CollidesWith; }
                set { m_System.m_CollidesWith = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return new MinMaxCurve(m_System.m_RateOverTime); }
                set { m_System.m_RateOverTime = value.constant; }
            }
        }

        public struct SizeOverLifetimeModule
        {
            private readonly ParticleSystem m_System;

            internal SizeOverLifetimeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_SizeOverLifetimeEnabled; }
                set { m_System.m_SizeOverLifetimeEnabled = value; }
            }

            public MinMaxCurve x
            {
                get { return new MinMaxCurve(m_System.m_SizeOverLifetimeX); }
                set { m_System.m_SizeOverLifetimeX = value.constant; }
            }
        }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection;
        public Vector3 normal;
        public Vector3 velocity;
    }

    public static class ParticlePhysicsExtensions
    {
        /// <summary>The collisions with other being reported right now (see ParticleSystem.SimulateCollision).</summary>
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            return ps.GetCollisionEvents(go, collisionEvents);
        }
    }
}
