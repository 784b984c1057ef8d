// Stand-in for DOTween's DG.Tweening.ShortcutExtensions: tween shortcuts on Transform (move, scale,
// rotate, path, shake), SpriteRenderer fade, and DOKill/DORestart/IsTweening on any Component.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// In these move shortcuts snapping is ignored, whereas in DOTween true rounds every
        /// tweened value to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Vector3Tween(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenFactory.FloatTween(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenFactory.FloatTween(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenFactory.Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return TweenFactory.FloatTween(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return TweenFactory.FloatTween(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return TweenFactory.FloatTween(target, () => target.localScale.z, z =>
            {
                Vector3 s = target.localScale;
                s.z = z;
                target.localScale = s;
            }, endValue, duration);
        }

        /// <summary>
        /// Fast: world euler angles to endValue the shortest way per axis (relative: adds them).
        /// LocalAxisAdd: adds endValue, beyond 360 if asked, to the local rotation.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = new Tweener(target, duration);
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                t.startup = () => start = target.localRotation;
                t.setProgress = p => target.localRotation = start * Quaternion.Euler(endValue * p);
                return t;
            }

            Vector3 from = Vector3.zero;
            Vector3 to = endValue;
            t.startup = () =>
            {
                from = target.eulerAngles;
                to = t.isRelative
                    ? from + endValue
                    : new Vector3(from.x + DeltaAngle(from.x, endValue.x), from.y + DeltaAngle(from.y, endValue.y), from.z + DeltaAngle(from.z, endValue.z));
            };
            t.setProgress = p => target.rotation = Quaternion.Euler(from + (to - from) * p);
            return t;
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            var t = new Tweener(target, duration);
            Quaternion start = Quaternion.identity;
            t.startup = () => start = target.rotation;
            t.setProgress = p => target.rotation = Quaternion.SlerpUnclamped(start, endValue, p);
            return t;
        }

        /// <summary>Moves through the world-space waypoints, from the current position.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathMode, resolution and gizmoColor are not passed on, whereas DOTween uses
            // resolution to set how finely a CatmullRom path is subdivided.
            return TweenFactory.PathTween(target, path, duration, pathType, false);
        }

        /// <summary>Moves through the local-space waypoints, from the current local position.</summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return TweenFactory.PathTween(target, path, duration, pathType, true);
        }

        /// <summary>Shakes the local position and returns it to where it started.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // randomness is not passed on, so the shake direction does not vary with it as it
            // would under DOTween's 0 to 180 randomness.
            return TweenFactory.ShakeTween(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, snapping, fadeOut);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return TweenFactory.FloatTween(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>True while a live tween has this component as its target.</summary>
        public static bool IsTweening(this Component target)
        {
            return DOTween.IsTweening(target);
        }

        /// <summary>Restarts the tweens whose target is this component; returns how many.</summary>
        public static int DORestart(this Component target, bool includeDelay = true)
        {
            // includeDelay is ignored, and completed tweens that were kept alive are left out
            // because WithTarget skips complete ones, whereas DOTween restarts those too.
            int count = 0;
            foreach (Tween t in TweenManager.WithTarget(target))
            {
                t.Restart();
                count++;
            }
            return count;
        }

        private static float DeltaAngle(float current, float target)
        {
            float delta = (target - current) % 360f;
            if (delta > 180f) delta -= 360f;
            if (delta < -180f) delta += 360f;
            return delta;
        }
    }
}
