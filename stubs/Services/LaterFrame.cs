// Stand-in support shared by the service stand-ins (PlayFab, Facebook, Unity Ads, PlayPhone): the real
// SDKs answer asynchronously, so their callbacks are queued here and run from a hidden MonoBehaviour's
// Update on a later frame, never inside the call that asked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StubServices
{
    internal static class LaterFrame
    {
        private struct Pending
        {
            public long Frame;
            public Action Callback;
        }

        private static readonly Queue<Pending> queue = new Queue<Pending>();
        private static LaterFramePump pump;

        // Advanced in the pump's LateUpdate; a callback queued while the counter reads N runs once it
        // reads more than N, which is always a later frame.
        internal static long Counter;

        /// <summary>Queues a callback for a later frame.</summary>
        public static void Post(Action callback)
        {
            if (callback == null)
            {
                return;
            }
            queue.Enqueue(new Pending { Frame = Counter, Callback = callback });
            EnsurePump();
        }

        private static void EnsurePump()
        {
            if (pump == null)
            {
                var go = new GameObject("[ServiceCallbacks]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                pump = go.AddComponent<LaterFramePump>();
            }
        }

        internal static void RunDue()
        {
            while (queue.Count > 0 && queue.Peek().Frame < Counter)
            {
                var item = queue.Dequeue();
                try
                {
                    item.Callback();
                }
                catch (Exception e)
                {
                    // As in the real SDKs, an exception thrown by game code in a callback is logged and
                    // the other answers still arrive.
                    Debug.LogError("Exception in service callback: " + e);
                }
            }
        }
    }

    internal class LaterFramePump : MonoBehaviour
    {
        private void Update()
        {
            LaterFrame.RunDue();
        }

        private void LateUpdate()
        {
            LaterFrame.Counter++;
        }
    }
}
