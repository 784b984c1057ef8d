// Stand-in for DOTween's DG.Tweening.DOTween and DOVirtual statics, plus the internal list of running
// tweens that the hidden DOTweenComponent advances each frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Makes sure the tween driver exists; the settings are accepted and not needed here.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            DOTweenComponent.Ensure();
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Tweens any float through a getter and a setter.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenFactory.FloatTween(null, () => getter(), x => setter(x), endValue, duration);
        }

        /// <summary>Kills the running tweens whose target is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in TweenManager.WithTarget(targetOrId))
            {
                t.Kill(complete);
                count++;
            }
            return count;
        }

        /// <summary>Completes the running tweens whose target is the given object; returns how many.</summary>
        public static int Complete(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in TweenManager.WithTarget(targetOrId))
            {
                if (t.active && t.loops >= 0)
                {
                    t.Complete();
                    count++;
                }
            }
            return count;
        }

        /// <summary>True while a live (not killed, not finished) tween has this target.</summary>
        public static bool IsTweening(object targetOrId)
        {
            return TweenManager.WithTarget(targetOrId).Count > 0;
        }

        /// <summary>The top-level tweens currently playing, or null when there are none.</summary>
        public static List<Tween> PlayingTweens()
        {
            List<Tween> playing = TweenManager.Playing();
            return playing.Count > 0 ? playing : null;
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// Calls the callback once after the delay; by default the delay runs on unscaled time.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = new Tweener(null, delay);
            t.ignoreTimeScale = ignoreTimeScale;
            t.onComplete = callback;
            return t;
        }

        /// <summary>Tweens a float from one value to another, reporting each new value.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return TweenFactory.FloatTween(null, () => from, x => onVirtualUpdate(x), to, duration);
        }
    }

    /// <summary>
    /// The top-level tweens (tweens inside a Sequence are driven by it), advanced by DOTweenComponent.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            DOTweenComponent.Ensure();
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (t.TargetDestroyed)
                {
                    t.MarkKilled();
                    continue;
                }
                try
                {
                    t.Advance(t.ignoreTimeScale ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception ex)
                {
                    // Logged and counted like any script exception in a frame; the tween is dropped.
                    Messages.ReportException(ex, t.target as UnityEngine.Object);
                    t.MarkKilled();
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static List<Tween> WithTarget(object target)
        {
            var found = new List<Tween>();
            if (target == null)
            {
                return found;
            }
            foreach (Tween t in tweens)
            {
                if (t.active && !t.isComplete && ReferenceEquals(t.target, target))
                {
                    found.Add(t);
                }
            }
            return found;
        }

        internal static List<Tween> Playing()
        {
            var found = new List<Tween>();
            foreach (Tween t in tweens)
            {
                if (t.IsPlaying())
                {
                    found.Add(t);
                }
            }
            return found;
        }
    }
}
