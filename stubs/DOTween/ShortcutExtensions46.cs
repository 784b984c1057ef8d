// Stand-in for DOTween's DG.Tweening.ShortcutExtensions46 (UI shortcuts): CanvasGroup/Graphic fades,
// Graphic colour, Image fill, RectTransform anchored position, size and shake. Graphic covers Image
// and TMPro's TMP_Text.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut builds its Tweener through TweenFactory from a getter and setter on the
    /// target's property. The snapping flags of DOAnchorPosX, DOAnchorPosY and DOSizeDelta are
    /// ignored here, unlike DOTween, which rounds the values to integers when snapping is on.
    /// DOShakeAnchorPos also ignores randomness, which in DOTween limits how far each shake
    /// direction may turn.
    /// </summary>
    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenFactory.FloatTween(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return TweenFactory.FloatTween(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return TweenFactory.ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return TweenFactory.FloatTween(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return TweenFactory.FloatTween(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return TweenFactory.FloatTween(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenFactory.Vector2Tween(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        /// <summary>Shakes the anchored position and returns it to where it started.</summary>
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return TweenFactory.ShakeTween(target, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(v.x, v.y), duration, strength, vibrato, snapping, fadeOut);
        }
    }
}
