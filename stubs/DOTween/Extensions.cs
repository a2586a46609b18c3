// Replacement for the DOTween library's settings and shortcut extensions (DG.Tweening), working; only the ones
// the game calls. Shortcut tweens take their target's value when they start and die with a destroyed target.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Builds tweens for shortcut calls. Each shortcut registers a Tweener with DOTween whose build
    /// function runs when the tween first advances. That function reads the target's current value
    /// and returns a setter that interpolates from it to the end value by the eased fraction. Punch
    /// and shake tweens add an offset to the start value and force Linear ease. The settings
    /// methods write fields of the tween and return it for chaining.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            t.amplitude = amplitude;
            t.period = period;
            return t.SetEase(ease);
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isUnscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.isActive)
            {
                t.isPlaying = true;
            }
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> build)
        {
            return DOTween.Register(new Tweener(target, duration, build));
        }

        private static Tweener ToVector(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return Make(target, duration, () =>
            {
                Vector3 start = get();
                return p => set(Vector3.LerpUnclamped(start, end, p));
            });
        }

        private static Tweener ToFloat(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return Make(target, duration, () =>
            {
                float start = get();
                return p => set(Mathf.LerpUnclamped(start, end, p));
            });
        }

        /// <summary>Offset of a punch: oscillates <paramref name="vibrato"/> half-waves, fading to zero at the end;
        /// swings back past the start scaled by <paramref name="elasticity"/>.</summary>
        private static Vector3 PunchOffset(Vector3 punch, float p, int vibrato, float elasticity)
        {
            float wave = Mathf.Sin(p * Math.Max(1, vibrato) * Mathf.PI) * (1f - p);
            if (wave < 0f)
            {
                wave *= Mathf.Clamp01(elasticity);
            }
            return punch * wave;
        }

        private static Tweener Punch(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 punch,
            int vibrato, float elasticity)
        {
            Tweener t = Make(target, duration, () =>
            {
                Vector3 start = get();
                return p => set(start + PunchOffset(punch, p, vibrato, elasticity));
            });
            t.ease = Ease.Linear;
            return t;
        }

        /// <summary>
        /// The snapping argument is ignored here, while DOTween's snapping rounds the tweened
        /// values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return ToVector(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion end = Quaternion.Euler(endValue);
            return Make(target, duration, () =>
            {
                Quaternion start = target.rotation;
                return p => target.rotation = Quaternion.SlerpUnclamped(start, end, p);
            });
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1f)
        {
            return Punch(target, duration, () => target.localScale, v => target.localScale = v, punch, vibrato, elasticity);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1f)
        {
            Tweener t = Make(target, duration, () =>
            {
                Quaternion start = target.localRotation;
                return p => target.localRotation = start * Quaternion.Euler(PunchOffset(punch, p, vibrato, elasticity));
            });
            t.ease = Ease.Linear;
            return t;
        }

        /// <summary>Shakes the scale through random offsets (vibrato per second) within <paramref name="strength"/>,
        /// each turned by at most <paramref name="randomness"/> degrees from the last one, then back to the start.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true)
        {
            int steps = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[steps + 1];
            float angle = DOTween.NextRandom() * 360f;
            for (int i = 0; i < steps; i++)
            {
                float fade = fadeOut ? 1f - (float)i / steps : 1f;
                float rad = angle * Mathf.Deg2Rad;
                points[i] = new Vector3(Mathf.Cos(rad) * strength.x, Mathf.Sin(rad) * strength.y, 0f) * fade;
                angle += 180f + (DOTween.NextRandom() * 2f - 1f) * randomness;
            }
            points[0] = Vector3.zero;
            points[steps] = Vector3.zero;
            Tweener t = Make(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return p =>
                {
                    float at = Mathf.Clamp01(p) * steps;
                    int index = Math.Min(steps - 1, (int)at);
                    target.localScale = start + Vector3.LerpUnclamped(points[index], points[index + 1], at - index);
                };
            });
            t.ease = Ease.Linear;
            return t;
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.orthographicSize, v => target.orthographicSize = v, endValue);
        }

        public static Tweener DOPivotX(this RectTransform target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.pivot.x, v => target.pivot = new Vector2(v, target.pivot.y), endValue);
        }

        /// <summary>
        /// snapping is ignored, so values are never rounded to integers as DOTween does when it is
        /// true.
        /// </summary>
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ToFloat(target, duration, () => target.anchoredPosition.x,
                v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), endValue);
        }

        /// <summary>
        /// snapping is ignored, unlike DOTween.
        /// </summary>
        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ToVector(target, duration, () => target.normalizedPosition, v => target.normalizedPosition = v, endValue);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Color start = target.color;
                return p => target.color = Color.LerpUnclamped(start, endValue, p);
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ToFloat(target, duration, () => target.color.a,
                v => target.color = new Color(target.color.r, target.color.g, target.color.b, v), endValue);
        }
    }
}
