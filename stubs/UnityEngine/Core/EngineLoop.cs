// Stand-in for the Unity player's frame loop (no Unity counterpart by this name): EngineLoop.Step runs one frame
// in Unity's order — Start for new scripts, Update, coroutines (null / WaitForSeconds), Invoke timers,
// LateUpdate, 2D trigger contacts, particle collisions, WaitForEndOfFrame coroutines, then the frame's Destroy
// calls and a scene load asked for during the frame. Also sends OnApplicationPause/OnApplicationQuit to the scripts for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private struct LaterDestroy
        {
            public Object Target;
            public double Due;
        }

        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        private static List<Object> s_DestroyNow = new List<Object>();
        private static readonly List<LaterDestroy> s_DestroyLater = new List<LaterDestroy>();

        /// <summary>True while Step runs a frame.</summary>
        public static bool InFrame { get; private set; }

        /// <summary>Exceptions thrown by scripts' messages and coroutines (logged, not rethrown, as in Unity).</summary>
        public static int ExceptionCount { get; internal set; }

        public static Exception LastException { get; internal set; }

        internal static void RegisterBehaviour(MonoBehaviour behaviour)
        {
            s_Behaviours.Add(behaviour);
        }

        internal static void QueueStart(MonoBehaviour behaviour)
        {
            if (!behaviour.m_Started && !behaviour.m_StartQueued)
            {
                behaviour.m_StartQueued = true;
                s_StartQueue.Add(behaviour);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                LaterDestroy later = new LaterDestroy();
                later.Target = obj;
                later.Due = Time.s_Time + t;
                s_DestroyLater.Add(later);
            }
            else
            {
                s_DestroyNow.Add(obj);
            }
        }

        /// <summary>Runs one frame lasting deltaTime seconds (before timeScale).</summary>
        public static void Step(float deltaTime)
        {
            if (InFrame)
            {
                throw new InvalidOperationException("EngineLoop.Step called from inside a frame.");
            }
            InFrame = true;
            try
            {
                Time.Advance(deltaTime);
                RunStarts();
                MonoBehaviour[] behaviours = s_Behaviours.ToArray();
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (mb.m_Started && mb.m_Live && !mb.m_Destroyed)
                    {
                        Messages.Send(mb, mb.Table.Update, null);
                    }
                }
                Coroutines.RunFramePhase();
                Invokes.RunFramePhase();
                behaviours = s_Behaviours.ToArray();
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (mb.m_Started && mb.m_Live && !mb.m_Destroyed)
                    {
                        Messages.Send(mb, mb.Table.LateUpdate, null);
                    }
                }
                TriggerContacts.Run();
                ParticleSystem.RunCollisions();
                Coroutines.RunEndOfFramePhase();
                RunDestroys();
            }
            finally
            {
                InFrame = false;
                Input.EndFrame();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            SceneManagement.SceneManager.LoadPendingScenes();
        }

        /// <summary>Runs frames of frameTime seconds until `seconds` of (unscaled) time have passed.</summary>
        public static void Run(float seconds, float frameTime = 1f / 30f)
        {
            if (frameTime <= 0f)
            {
                throw new ArgumentOutOfRangeException("frameTime");
            }
            double remaining = seconds;
            while (remaining > frameTime * 0.001)
            {
                float dt = (float)Math.Min(frameTime, remaining);
                Step(dt);
                remaining -= dt;
            }
        }

        /// <summary>Start, once, for every script that became enabled and active and has not started yet.</summary>
        private static void RunStarts()
        {
            for (int round = 0; round < 16 && s_StartQueue.Count > 0; round++)
            {
                MonoBehaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_Live)
                    {
                        continue;
                    }
                    mb.m_Started = true;
                    Messages.Send(mb, mb.Table.Start, null);
                }
            }
        }

        private static void RunDestroys()
        {
            for (int round = 0; round < 64; round++)
            {
                List<Object> batch = s_DestroyNow;
                s_DestroyNow = new List<Object>();
                for (int i = s_DestroyLater.Count - 1; i >= 0; i--)
                {
                    if (s_DestroyLater[i].Due <= Time.s_Time)
                    {
                        batch.Add(s_DestroyLater[i].Target);
                        s_DestroyLater.RemoveAt(i);
                    }
                }
                if (batch.Count == 0)
                {
                    return;
                }
                foreach (Object obj in batch)
                {
                    Object.DestroyNow(obj);
                }
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to the scripts on active objects (as the player does on pause/resume).</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy)
                {
                    Messages.Send(mb, mb.Table.OnApplicationPause, paused);
                }
            }
        }

        /// <summary>Sends OnApplicationQuit to the scripts on active objects (as the player does before quitting).</summary>
        public static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy)
                {
                    Messages.Send(mb, mb.Table.OnApplicationQuit, null);
                }
            }
        }
    }
}
