// Stand-in for DOTween's shortcut extensions and DOVirtual (DG.Tweening): written for this
// project, not the real library. Shakes and punches use their own System.Random so they leave
// the game's seeded UnityEngine.Random alone.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random(1);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localScale.y, x =>
            {
                Vector3 s = target.localScale;
                s.y = x;
                target.localScale = s;
            }, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration);
        }

        /// <summary>Tweens eulerAngles; Fast turns each axis the short way, the Add modes turn by endValue.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Func<Vector3, Vector3, float, Vector3> lerp = Lerp;
            if (mode == RotateMode.Fast)
                lerp = (a, b, t) => Lerp(a, new Vector3(a.x + Turn(b.x - a.x), a.y + Turn(b.y - a.y), a.z + Turn(b.z - a.z)), t);
            var tween = new TweenerCore<Vector3>(target, () => target.eulerAngles, x => target.eulerAngles = x,
                endValue, duration, lerp, Add);
            tween.relative = mode != RotateMode.Fast;
            return tween;
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato)
        {
            Vector3[] points = PunchPoints(punch, duration, vibrato);
            // This moves the world position, unlike DOTween, which punches the transform's
            // localPosition.
            return Offsets(target, () => target.position, x => target.position = x, duration, points, false);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3[] points = ShakePoints(new Vector3(strength, strength, 0), duration, vibrato, randomness, fadeOut);
            // This shakes the world position, unlike DOTween, which shakes localPosition.
            return Offsets(target, () => target.position, x => target.position = x, duration, points, snapping);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato,
            float randomness, bool fadeOut)
        {
            Vector3[] points = ShakePoints(strength, duration, vibrato, randomness, fadeOut);
            // This shakes eulerAngles in world space, unlike DOTween, which shakes localRotation.
            return Offsets(target, () => target.eulerAngles, x => target.eulerAngles = x, duration, points, false);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2>(target, () => target.anchoredPosition,
                x => target.anchoredPosition = snapping ? new Vector2(Snap(x.x), Snap(x.y)) : x,
                endValue, duration, Lerp, (a, b) => new Vector2(a.x + b.x, a.y + b.y));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        }

        /// <summary>
        /// Moves to endValue while hopping numJumps times jumpPower high. Like DOTween it returns a
        /// sequence, so SetEase eases the whole jump (OutQuad unless set).
        /// </summary>
        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps,
            float duration, bool snapping)
        {
            int halves = Math.Max(numJumps, 1) * 2;
            var jump = new TweenerCore<Vector2>(target, () => target.anchoredPosition,
                x => target.anchoredPosition = snapping ? new Vector2(Snap(x.x), Snap(x.y)) : x,
                endValue, duration, (a, b, t) =>
                {
                    int half = Math.Min((int)(t * halves), halves - 1);
                    float u = t * halves - half;
                    if (half % 2 == 1)
                        u = 1 - u;
                    float y = a.y + (b.y - a.y) * Tween.Evaluate(Ease.OutQuad, t, 0)
                        + jumpPower * Tween.Evaluate(Ease.OutQuad, u, 0);
                    return new Vector2(a.x + (b.x - a.x) * t, y);
                }, null);
            jump.ease = Ease.Linear;
            return DOTween.Sequence().Append(jump).SetEase(Ease.OutQuad);
        }

        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato)
        {
            Vector3[] points = PunchPoints(new Vector3(punch.x, punch.y, 0), duration, vibrato);
            return new TweenerCore<Vector2>(target, () => target.anchoredPosition, x => target.anchoredPosition = x,
                default(Vector2), duration, (a, b, t) =>
                {
                    Vector3 o = Sample(points, t);
                    return new Vector2(a.x + o.x, a.y + o.y);
                }, null).SetEase(Ease.Linear);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return FloatTween(target, () => target.fillAmount, x => target.fillAmount = x, endValue, duration);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return new TweenerCore<Color>(target, () => target.color, x => target.color = x, endValue, duration, (a, b, t) =>
            {
                Color c = a;
                c.r = a.r + (b.r - a.r) * t;
                c.g = a.g + (b.g - a.g) * t;
                c.b = a.b + (b.b - a.b) * t;
                c.a = a.a + (b.a - a.a) * t;
                return c;
            }, null);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration);
        }

        /// <summary>
        /// Types endValue over the text: the first characters of endValue replace the old text's
        /// as time goes, and a longer old text shrinks away. With From() it types the current text
        /// out from endValue (string.Empty).
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return new TweenerCore<string>(target, () => target.text, x => target.text = x, endValue, duration, (a, b, t) =>
            {
                int length = Math.Max(0, (int)Math.Round(b.Length * t));
                if (length >= b.Length)
                    return b;
                int tailEnd = a.Length > b.Length ? a.Length - (a.Length - b.Length) * length / b.Length : a.Length;
                return b.Substring(0, length) + (tailEnd > length ? a.Substring(length, tailEnd - length) : "");
            }, null);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return FloatTween(target, () => target.alpha, x => target.alpha = x, endValue, duration);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return FloatTween(target, () => target.volume, x => target.volume = x, endValue, duration);
        }

        static Tweener FloatTween(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        static Tweener Vector3Tween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, getter, setter, endValue, duration, Lerp, Add);
        }

        /// <summary>A linear tween that adds the offset path to the start value; it ends where it began.</summary>
        static Tweener Offsets(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration,
            Vector3[] points, bool snapping)
        {
            return new TweenerCore<Vector3>(target, getter,
                x => setter(snapping ? new Vector3(Snap(x.x), Snap(x.y), Snap(x.z)) : x),
                default(Vector3), duration, (a, b, t) => Add(a, Sample(points, t)), null).SetEase(Ease.Linear);
        }

        /// <summary>Offsets that swing back and forth, each shrinking, the last one zero.</summary>
        static Vector3[] PunchPoints(Vector3 punch, float duration, int vibrato)
        {
            var points = new Vector3[Math.Max(2, (int)(vibrato * duration))];
            for (int i = 0; i < points.Length - 1; i++)
            {
                float k = (1 - (float)i / (points.Length - 1)) * (i % 2 == 0 ? 1 : -1);
                points[i] = new Vector3(punch.x * k, punch.y * k, punch.z * k);
            }
            return points;
        }

        /// <summary>
        /// Random offsets, each turned about half a circle (give or take randomness degrees) from the
        /// one before, shrinking when fadeOut; the last one is zero.
        /// </summary>
        static Vector3[] ShakePoints(Vector3 strength, float duration, int vibrato, float randomness, bool fadeOut)
        {
            var points = new Vector3[Math.Max(2, (int)(vibrato * duration))];
            double angle = random.NextDouble() * 360;
            for (int i = 0; i < points.Length - 1; i++)
            {
                float k = fadeOut ? 1 - (float)i / (points.Length - 1) : 1;
                angle += 180 + (random.NextDouble() * 2 - 1) * randomness;
                double rad = angle * Math.PI / 180;
                float side = (i % 2 == 0 ? 1 : -1) * (float)(0.5 + 0.5 * random.NextDouble());
                points[i] = new Vector3(strength.x * k * (float)Math.Cos(rad), strength.y * k * (float)Math.Sin(rad),
                    strength.z * k * side);
            }
            return points;
        }

        /// <summary>The offset at fraction t, moving in equal steps from zero through the points.</summary>
        static Vector3 Sample(Vector3[] points, float t)
        {
            float f = t * points.Length;
            int i = Math.Max(0, Math.Min((int)f, points.Length - 1));
            return Lerp(i == 0 ? default(Vector3) : points[i - 1], points[i], f - i);
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        /// <summary>An angle difference brought into -180..180, the short way round.</summary>
        static float Turn(float degrees)
        {
            degrees %= 360;
            return degrees > 180 ? degrees - 360 : degrees < -180 ? degrees + 360 : degrees;
        }

        static float Snap(float value)
        {
            return (float)Math.Round(value);
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after delay seconds, on scaled time unless ignoreTimeScale. Killing it cancels the call.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = false)
        {
            Sequence s = DOTween.Sequence().AppendInterval(delay).AppendCallback(callback);
            // ignoreTimeScale defaults to false here, so the delay runs on scaled time. DOTween
            // defaults it to true, which runs the delay on unscaled time unless told otherwise.
            s.ignoreTimeScale = ignoreTimeScale;
            return s;
        }

        /// <summary>Tweens a float from one value to another, handing each new value to onVirtualUpdate.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(() => value, x =>
            {
                value = x;
                onVirtualUpdate(x);
            }, to, duration);
        }
    }
}
