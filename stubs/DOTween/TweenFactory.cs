// Stand-in for DOTween's value plugins: builds Tweeners that read a start value when their delay ends
// and move it to the end value (relative: start + end) along the eased progress; also the path and
// shake tweens behind DOPath/DOLocalPath and DOShakePosition/DOShakeAnchorPos.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each factory wraps a getter and setter in closures. startup captures the start value (and,
    /// for relative tweens, the end value), and setProgress interpolates by the eased progress.
    /// PathTween spaces progress by chord length, so CatmullRom paths do not keep the even speed
    /// along the curve that DOTween's path tweens keep.
    /// </summary>
    internal static class TweenFactory
    {
        private static int shakeSeed = 17;

        internal static Tweener FloatTween(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            var t = new Tweener(target, duration);
            float from = 0f;
            float to = end;
            t.startup = () =>
            {
                from = get();
                to = t.isRelative ? from + end : end;
            };
            t.setProgress = p => set(from + (to - from) * p);
            return t;
        }

        internal static Tweener Vector3Tween(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            var t = new Tweener(target, duration);
            Vector3 from = Vector3.zero;
            Vector3 to = end;
            t.startup = () =>
            {
                from = get();
                to = t.isRelative ? from + end : end;
            };
            t.setProgress = p => set(from + (to - from) * p);
            return t;
        }

        internal static Tweener Vector2Tween(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
        {
            var t = new Tweener(target, duration);
            Vector2 from = Vector2.zero;
            Vector2 to = end;
            t.startup = () =>
            {
                from = get();
                to = t.isRelative ? from + end : end;
            };
            t.setProgress = p => set(from + (to - from) * p);
            return t;
        }

        internal static Tweener ColorTween(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            var t = new Tweener(target, duration);
            Color from = end;
            Color to = end;
            t.startup = () =>
            {
                from = get();
                to = t.isRelative ? from + end : end;
            };
            t.setProgress = p => set(new Color(
                from.r + (to.r - from.r) * p,
                from.g + (to.g - from.g) * p,
                from.b + (to.b - from.b) * p,
                from.a + (to.a - from.a) * p));
            return t;
        }

        /// <summary>
        /// Moves along the waypoints, starting from where the transform is when the delay ends.
        /// Speed is even along the chords between waypoints; CatmullRom bends through them.
        /// </summary>
        internal static Tweener PathTween(Transform target, Vector3[] waypoints, float duration, PathType pathType, bool isLocal)
        {
            var t = new PathTweener(target, duration);
            t.options.pathType = pathType;
            t.options.mode = PathMode.Full3D;
            t.options.isLocal = isLocal;
            t.options.lookAhead = -1f;
            Vector3[] points = null;
            float[] cumulative = null;
            t.startup = () =>
            {
                points = new Vector3[waypoints.Length + 1];
                points[0] = isLocal ? target.localPosition : target.position;
                Array.Copy(waypoints, 0, points, 1, waypoints.Length);
                cumulative = new float[points.Length];
                for (int i = 1; i < points.Length; i++)
                {
                    cumulative[i] = cumulative[i - 1] + (points[i] - points[i - 1]).magnitude;
                }
            };
            t.setProgress = p =>
            {
                Vector3 pos = PointOnPath(points, cumulative, t.options.pathType, p);
                if (isLocal) target.localPosition = pos; else target.position = pos;

                // The forward and up vectors stored by SetLookAt are not read by this tween,
                // whereas DOTween uses them to orient the object.
                if (t.options.lookAhead >= 0f)
                {
                    Vector3 dir;
                    if (p + t.options.lookAhead <= 1f)
                    {
                        dir = PointOnPath(points, cumulative, t.options.pathType, p + t.options.lookAhead) - pos;
                    }
                    else
                    {
                        dir = pos - PointOnPath(points, cumulative, t.options.pathType, p - t.options.lookAhead);
                    }
                    if (dir.x * dir.x + dir.y * dir.y > 1e-10f)
                    {
                        // Planar look-at: the object's local up axis follows the direction of travel.
                        float angle = (float)(Math.Atan2(dir.y, dir.x) * 180d / Math.PI) - 90f;
                        Quaternion rot = Quaternion.Euler(0f, 0f, angle);
                        if (isLocal) target.localRotation = rot; else target.rotation = rot;
                    }
                }
            };
            return t;
        }

        private static Vector3 PointOnPath(Vector3[] points, float[] cumulative, PathType type, float p)
        {
            int last = points.Length - 1;
            float total = cumulative[last];
            if (last == 0 || total <= 0f)
            {
                return points[last];
            }
            p = Math.Max(0f, Math.Min(1f, p));
            float distance = p * total;
            int seg = 0;
            while (seg < last - 1 && cumulative[seg + 1] < distance)
            {
                seg++;
            }
            float segLength = cumulative[seg + 1] - cumulative[seg];
            float u = segLength > 0f ? (distance - cumulative[seg]) / segLength : 1f;

            Vector3 p1 = points[seg];
            Vector3 p2 = points[seg + 1];
            if (type == PathType.Linear)
            {
                return p1 + (p2 - p1) * u;
            }
            Vector3 p0 = seg > 0 ? points[seg - 1] : p1;
            Vector3 p3 = seg + 2 <= last ? points[seg + 2] : p2;
            float u2 = u * u;
            float u3 = u2 * u;
            return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }

        /// <summary>
        /// Shakes around the start value: a new random offset (x/y) vibrato times per second, shrinking
        /// to nothing by the end when fadeOut; ends exactly at the start value.
        /// </summary>
        internal static Tweener ShakeTween(object target, Func<Vector3> get, Action<Vector3> set, float duration, float strength, int vibrato, bool snapping, bool fadeOut)
        {
            var t = new Tweener(target, duration);
            t.ease = Ease.Linear;
            int seed = shakeSeed++;
            Vector3 from = Vector3.zero;
            t.startup = () => from = get();
            t.setProgress = p =>
            {
                if (p >= 1f || p <= 0f)
                {
                    set(from);
                    return;
                }
                int step = (int)(p * duration * Math.Max(1, vibrato));
                var rnd = new System.Random(seed * 7919 + step);
                double angle = rnd.NextDouble() * Math.PI * 2d;
                float amplitude = strength * (fadeOut ? 1f - p : 1f) * (0.5f + 0.5f * (float)rnd.NextDouble());
                Vector3 offset = new Vector3((float)Math.Cos(angle) * amplitude, (float)Math.Sin(angle) * amplitude, 0f);
                Vector3 pos = from + offset;
                if (snapping)
                {
                    pos = new Vector3((float)Math.Round(pos.x), (float)Math.Round(pos.y), pos.z);
                }
                set(pos);
            };
            return t;
        }
    }

    /// <summary>A Tweener along a path, with the options SetLookAt changes.</summary>
    internal sealed class PathTweener : Tweener
    {
        internal PathOptions options;

        internal PathTweener(object target, float duration) : base(target, duration)
        {
        }
    }
}
