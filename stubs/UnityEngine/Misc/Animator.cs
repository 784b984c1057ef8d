// Stand-in for Unity's UnityEngine.Animator: no animation runs; it remembers its parameters, the triggers set
// (LastTrigger, TriggerHistory) and the state asked for by Play. Scene code may hang an action on OnTrigger to do
// what an animation's events would have done (e.g. hide a window after "Close").
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Parameters and history are run state: a copy made by Instantiate starts fresh.
        [NonSerialized] private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        [NonSerialized] private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        [NonSerialized] private readonly HashSet<string> m_PendingTriggers = new HashSet<string>();

        /// <summary>Called with the trigger name each time SetTrigger runs.</summary>
        public Action<string> OnTrigger;

        /// <summary>The last trigger set, or null.</summary>
        [field: NonSerialized]
        public string LastTrigger { get; private set; }

        /// <summary>Every trigger set, oldest first.</summary>
        [NonSerialized] public readonly List<string> TriggerHistory = new List<string>();

        /// <summary>The state last asked for by Play, or null.</summary>
        [field: NonSerialized]
        public string CurrentState { get; private set; }

        public float speed = 1f;

        public void SetTrigger(string name)
        {
            m_PendingTriggers.Add(name);
            LastTrigger = name;
            TriggerHistory.Add(name);
            if (OnTrigger != null)
            {
                OnTrigger(name);
            }
        }

        public void ResetTrigger(string name)
        {
            m_PendingTriggers.Remove(name);
        }

        /// <summary>True while a trigger is set and not reset.</summary>
        public bool IsTriggerSet(string name)
        {
            return m_PendingTriggers.Contains(name);
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            m_Ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return m_Ints.TryGetValue(name, out value) ? value : 0;
        }

        public void Play(string stateName)
        {
            CurrentState = stateName;
        }

        public void Play(string stateName, int layer)
        {
            CurrentState = stateName;
        }
    }
}
