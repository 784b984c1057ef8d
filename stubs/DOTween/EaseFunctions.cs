// Stand-in for DOTween's easing equations: the standard curves for the Ease values the game uses
// (Flash is eased linearly).
using System;

namespace DG.Tweening
{
    internal static class EaseFunctions
    {
        /// <summary>
        /// This is fixed at DOTween's default overshoot, whereas DOTween lets SetEase pass another
        /// overshoot for the Back eases, which this stub cannot take.
        /// </summary>
        private const float BackOvershoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2d);
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2d, -10d * t);
                case Ease.InOutExpo:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return t < 0.5f
                        ? (float)Math.Pow(2d, 20d * t - 10d) / 2f
                        : (2f - (float)Math.Pow(2d, -20d * t + 10d)) / 2f;
                case Ease.InBack:
                    return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f;
                    }
                case Ease.InOutBounce:
                    return t < 0.5f
                        ? (1f - OutBounce(1f - 2f * t)) / 2f
                        : (1f + OutBounce(2f * t - 1f)) / 2f;
                default:
                    return t;
            }
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
