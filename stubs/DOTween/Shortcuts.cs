// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, DOTweenModuleUI) used by the game: moves, fades, anchored positions, shakes.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here; DOTween rounds the moved value to whole numbers
        /// when it is true.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            var s = 0f;
            return new Tweener(target, duration, () => s = target.localPosition.x, e =>
            {
                var p = target.localPosition;
                p.x = s + (endValue - s) * e;
                target.localPosition = p;
            });
        }

        /// <summary>
        /// randomness is ignored: offsets only flip sign along the strength axes, where DOTween
        /// turns each shake's direction by up to that many degrees.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(target, duration, new Vector3(strength, strength, strength), vibrato, fadeOut, () => target.localScale, v => target.localScale = v);

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(target, duration, strength, vibrato, fadeOut, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v));

        // Swings around the start value through vibrato*duration points of alternating sign (fading out if asked), ending on the start value.
        static Tweener Shake(Transform target, float duration, Vector3 strength, int vibrato, bool fadeOut, Func<Vector3> get, Action<Vector3> set)
        {
            var s = Vector3.zero;
            Vector3[] points = null;
            var t = new Tweener(target, duration, () =>
            {
                s = get();
                var n = Math.Max(2, (int)(vibrato * duration));
                points = new Vector3[n + 1];
                for (var i = 1; i < n; i++)
                    points[i] = strength * ((fadeOut ? 1f - (float)i / n : 1f) * (i % 2 == 0 ? 1 : -1) * (0.5f + 0.5f * (float)DOTween.random.NextDouble()));
            }, e =>
            {
                var x = e * (points.Length - 1);
                var i = Math.Min((int)x, points.Length - 2);
                set(s + points[i] + (points[i + 1] - points[i]) * (x - i));
            });
            t.ease = Ease.Linear;
            return t;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            var s = 0f;
            return new Tweener(target, duration, () => s = target.color.a, e =>
            {
                var c = target.color;
                c.a = s + (endValue - s) * e;
                target.color = c;
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var s = Vector2.zero;
            return new Tweener(target, duration, () => s = target.anchoredPosition, e => target.anchoredPosition = s + (endValue - s) * e);
        }
    }
}
