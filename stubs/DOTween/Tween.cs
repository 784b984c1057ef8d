// Stand-in for DOTween's DG.Tweening.Tween, Tweener and Sequence: a tween is a timeline
// (delay, then duration x loops) whose position is advanced by the hidden DOTweenComponent; a
// Tweener eases a value from its start (read when the delay ends) to its end; a Sequence places
// tweens and callbacks on one timeline.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Advance moves a tween's position along its timeline. ApplyAt maps that position to a loop
    /// index and a fraction, and Tweener or Sequence applies the state for that loop and fraction.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool isRelative;
        internal bool ignoreTimeScale;
        internal TweenCallback onComplete;
        internal TweenCallback onPlay;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool started;
        internal bool isNested;

        /// <summary>Top-level position on the timeline, delay included.</summary>
        internal float position;

        /// <summary>Length of one loop.</summary>
        internal abstract float LoopDuration { get; }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + LoopDuration * loops; }
        }

        internal void DoKill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                DoComplete();
            }
            if (active)
            {
                MarkKilled();
            }
        }

        internal void DoComplete()
        {
            if (!active || isNested || loops < 0 || isComplete)
            {
                return;
            }
            position = FullDuration;
            ApplyAt(position, false);
            Finish();
        }

        internal void DoRestart()
        {
            if (!active || isNested)
            {
                return;
            }
            Rewind();
            position = 0f;
            isComplete = false;
            isPlaying = true;
        }

        internal virtual void MarkKilled()
        {
            active = false;
            isPlaying = false;
        }

        /// <summary>
        /// Top-level step by the manager.
        /// </summary>
        internal void Advance(float dt)
        {
            if (!active || !isPlaying || isComplete)
            {
                return;
            }
            position += dt;
            bool ends = loops >= 0 && position >= FullDuration;
            if (ends)
            {
                position = FullDuration;
            }
            ApplyAt(position, true);
            if (ends && active)
            {
                Finish();
            }
        }

        private void Finish()
        {
            isComplete = true;
            isPlaying = false;
            if (onComplete != null)
            {
                onComplete();
            }
            // Auto-kill: a finished tween is dropped.
            if (active)
            {
                // Every finished tween is killed here. DOTween keeps a finished tween alive when
                // autoKill has been turned off with SetAutoKill(false).
                MarkKilled();
            }
        }

        /// <summary>
        /// Puts the tween at position p of its own timeline (delay included).
        /// </summary>
        internal void ApplyAt(float p, bool fireCallbacks)
        {
            if (p < delay)
            {
                if (started)
                {
                    ApplyLoop(0, 0f, fireCallbacks);
                }
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
                if (fireCallbacks && onPlay != null)
                {
                    onPlay();
                }
            }

            float d = LoopDuration;
            int loopIndex;
            float frac;
            if (d <= 0f)
            {
                loopIndex = loops < 0 ? 0 : loops - 1;
                frac = 1f;
            }
            else
            {
                float local = p - delay;
                loopIndex = (int)Math.Floor(local / d);
                frac = (local - loopIndex * d) / d;
                if (loops >= 0 && loopIndex >= loops)
                {
                    loopIndex = loops - 1;
                    frac = 1f;
                }
            }
            ApplyLoop(loopIndex, frac, fireCallbacks);
        }

        /// <summary>Reads start values (once, when the delay has passed).</summary>
        internal abstract void Startup();

        /// <summary>Applies the state at fraction frac (0..1) of loop number loopIndex.</summary>
        internal abstract void ApplyLoop(int loopIndex, float frac, bool fireCallbacks);

        /// <summary>Returns values to their start, for Restart.</summary>
        internal abstract void Rewind();

        /// <summary>True when the tween's Unity target was destroyed.</summary>
        internal bool TargetDestroyed
        {
            get
            {
                var unityTarget = target as UnityEngine.Object;
                return !ReferenceEquals(unityTarget, null) && unityTarget == null;
            }
        }
    }

    public class Tweener : Tween
    {
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;

        /// <summary>Reads the start value (and the end value for relative tweens).</summary>
        internal Action startup;

        /// <summary>Sets the value at an eased progress: 0 = start, 1 = end (may leave 0..1).</summary>
        internal Action<float> setProgress;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            TweenManager.Add(this);
        }

        internal override float LoopDuration
        {
            get { return duration; }
        }

        internal override void Startup()
        {
            if (startup != null && !TargetDestroyed)
            {
                startup();
            }
        }

        internal override void ApplyLoop(int loopIndex, float frac, bool fireCallbacks)
        {
            if (setProgress == null || TargetDestroyed)
            {
                return;
            }
            bool backwards = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            float eased = Evaluate(backwards ? 1f - frac : frac);
            if (loopType == LoopType.Incremental)
            {
                eased += loopIndex;
            }
            setProgress(eased);
        }

        internal override void Rewind()
        {
            if (started)
            {
                ApplyLoop(0, 0f, false);
            }
        }

        private float Evaluate(float t)
        {
            if (easeCurve != null)
            {
                return easeCurve.Evaluate(t);
            }
            return EaseFunctions.Evaluate(ease, t);
        }
    }

    public sealed class Sequence : Tween
    {
        private class Entry
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool applied;
            public float lastLocal;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private float duration;
        private float timeline;
        private int currentLoop;
        private bool fresh = true;

        internal Sequence()
        {
            TweenManager.Add(this);
        }

        internal override float LoopDuration
        {
            get { return duration; }
        }

        /// <summary>Adds the tween (its delay included) at the end of the sequence.</summary>
        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        /// <summary>Adds the tween (its delay included) at the given time; tweens may overlap.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || !t.active || t.isNested)
            {
                return this;
            }
            t.isNested = true;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            TweenManager.Remove(t);
            entries.Add(new Entry { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            entries.Add(new Entry { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyLoop(int loopIndex, float frac, bool fireCallbacks)
        {
            while (currentLoop < loopIndex)
            {
                if (loopType == LoopType.Yoyo)
                {
                    Move(currentLoop % 2 == 0 ? duration : 0f, fireCallbacks);
                }
                else
                {
                    Move(duration, fireCallbacks);
                    Move(0f, false);
                    fresh = true;
                }
                currentLoop++;
            }
            bool backwards = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            // The sequence fraction maps linearly onto its timeline. DOTween instead eases a
            // Sequence's timeline by the ease given with SetEase.
            Move((backwards ? 1f - frac : frac) * duration, fireCallbacks);
        }

        internal override void Rewind()
        {
            Move(0f, false);
            currentLoop = 0;
            fresh = true;
        }

        internal override void MarkKilled()
        {
            base.MarkKilled();
            foreach (Entry e in entries)
            {
                if (e.tween != null)
                {
                    e.tween.MarkKilled();
                }
            }
        }

        /// <summary>
        /// Moves the playhead within one loop: forward in insertion order (callbacks passed are fired),
        /// backward in reverse order so the earliest tween's start value wins.
        /// </summary>
        private void Move(float to, bool fireCallbacks)
        {
            float from = timeline;
            bool forward = to >= from;
            if (forward)
            {
                foreach (Entry e in entries.ToArray())
                {
                    if (!active)
                    {
                        return;
                    }
                    if (e.tween != null)
                    {
                        MoveNested(e, to - e.at, fireCallbacks);
                    }
                    else if (fireCallbacks && e.callback != null && (e.at > from || (fresh && e.at >= from)) && e.at <= to)
                    {
                        e.callback();
                    }
                }
                fresh = false;
            }
            else
            {
                for (int i = entries.Count - 1; i >= 0; i--)
                {
                    if (entries[i].tween != null)
                    {
                        MoveNested(entries[i], to - entries[i].at, false);
                    }
                }
            }
            timeline = to;
        }

        private static void MoveNested(Entry e, float local, bool fireCallbacks)
        {
            Tween t = e.tween;
            if (!t.active || t.TargetDestroyed)
            {
                return;
            }
            if (local < 0f && !t.started)
            {
                return;
            }
            float full = t.FullDuration;
            float clamped = Math.Max(0f, Math.Min(local, full));
            if (e.applied && clamped == e.lastLocal)
            {
                return;
            }
            bool reachesEnd = clamped >= full && (!e.applied || e.lastLocal < full);
            t.ApplyAt(clamped, fireCallbacks);
            e.applied = true;
            e.lastLocal = clamped;
            if (reachesEnd && fireCallbacks && t.onComplete != null)
            {
                t.onComplete();
            }
        }
    }
}
