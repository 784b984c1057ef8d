// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions: the chainable settings and callbacks
// (SetDelay, SetLoops, SetEase, SetRelative, SetLookAt, OnComplete, OnPlay) the game uses.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>Waits this long before starting; inside a Sequence it shifts the tween's start.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active)
            {
                t.delay = Mathf.Max(0f, delay);
            }
            return t;
        }

        /// <summary>Plays the tween this many times (-1: forever).</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.active)
            {
                t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            SetLoops(t, loops);
            if (t != null && t.active)
            {
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>Sets a Tweener's ease; a Sequence's own timeline always runs linearly here.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            var tweener = t as Tweener;
            if (tweener != null)
            {
                tweener.ease = ease;
                tweener.easeCurve = null;
            }
            return t;
        }

        /// <summary>Eases with the curve evaluated over 0..1.</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            var tweener = t as Tweener;
            if (tweener != null)
            {
                tweener.easeCurve = animCurve;
            }
            return t;
        }

        /// <summary>The end value is added to the start value read when the tween starts.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && t.active && !t.started)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        /// <summary>
        /// For path tweens: turns the object towards the point lookAhead (fraction of the path) ahead.
        /// Planar: the object's local up axis follows the travel direction in the x/y plane.
        /// </summary>
        public static Tweener SetLookAt(this Tweener t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            var path = t as PathTweener;
            if (path != null)
            {
                path.options.lookAhead = Mathf.Max(0f, lookAhead);
                path.options.forward = forwardDirection;
                path.options.up = up;
            }
            return t;
        }

        /// <summary>Called when the tween reaches its end (replaces an earlier OnComplete).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        /// <summary>Called when the tween starts playing, after its delay.</summary>
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onPlay = action;
            }
            return t;
        }
    }
}
