// Stand-in for DOTween's shortcut extensions (DOScale, DOAnchorPos, DOFade, DORotate, DOShakeScale, DOKill...) on Unity components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return p => target.localScale = Lerp(start, endValue, p);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Vector2 start = target.anchoredPosition;
                return p => target.anchoredPosition = new Vector2(Lerp(start.x, endValue.x, p), Lerp(start.y, endValue.y, p));
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.anchoredPosition.x;
                return p => target.anchoredPosition = new Vector2(Lerp(start, endValue, p), target.anchoredPosition.y);
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.anchoredPosition.y;
                return p => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Lerp(start, endValue, p));
            });
        }

        // snapping rounds the size to whole units.
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return To(target, duration, () =>
            {
                Vector2 start = target.sizeDelta;
                return p =>
                {
                    Vector2 v = new Vector2(Lerp(start.x, endValue.x, p), Lerp(start.y, endValue.y, p));
                    if (snapping)
                    {
                        v = new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
                    }
                    target.sizeDelta = v;
                };
            });
        }

        // Image, Text and TMP_Text all fade through their Graphic colour's alpha.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.color.a;
                return p =>
                {
                    Color c = target.color;
                    c.a = Lerp(start, endValue, p);
                    target.color = c;
                };
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(target, duration, () =>
            {
                Vector3 start = target.eulerAngles;
                Vector3 end = RotationEnd(start, endValue, mode);
                return p => target.rotation = Quaternion.Euler(Lerp(start, end, p));
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(target, duration, () =>
            {
                Vector3 start = target.localEulerAngles;
                Vector3 end = RotationEnd(start, endValue, mode);
                return p => target.localRotation = Quaternion.Euler(Lerp(start, end, p));
            });
        }

        // Swings the scale out and back around its start value, vibrato swings a second, each swing
        // smaller than the last, and ends on the start value.
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10)
        {
            // Unlike the real DOShakeScale, which has randomness and fadeOut parameters and shakes
            // with random variation, this one is fixed: for example duration 0.5 and vibrato 10
            // give 5 swings, reaching +0.8, -0.6, +0.4 and -0.2 times strength before returning to
            // the start value.
            int swings = Math.Max(2, (int)Math.Round(vibrato * duration));
            Tweener tween = To(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return p =>
                {
                    float x = Math.Min(Math.Max(p, 0f), 1f) * swings;
                    int k = Math.Min((int)x, swings - 1);
                    float offset = Lerp(SwingPoint(k, swings, strength), SwingPoint(k + 1, swings, strength), x - k);
                    // The same offset goes on all three axes, so the shape is kept while it
                    // pulses.
                    target.localScale = start + Vector3.one * offset;
                };
            });
            return tween.SetEase(Ease.Linear);
        }

        // Offset at the k-th turning point of a shake: 0 at both ends, alternating sides in between.
        private static float SwingPoint(int k, int swings, float strength)
        {
            if (k <= 0 || k >= swings)
            {
                return 0f;
            }
            float amplitude = strength * (1f - (float)k / swings);
            return k % 2 == 1 ? amplitude : -amplitude;
        }

        // Kills the tweens whose target is this component. Returns how many were killed.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static Tweener To(object target, float duration, Func<Action<float>> begin)
        {
            return DOTween.Add(new Tweener(target, duration, begin));
        }

        // Fast turns each axis the short way; FastBeyond360 turns the whole given distance.
        private static Vector3 RotationEnd(Vector3 start, Vector3 end, RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360)
            {
                return end;
            }
            return new Vector3(start.x + ShortAngle(start.x, end.x), start.y + ShortAngle(start.y, end.y), start.z + ShortAngle(start.z, end.z));
        }

        private static float ShortAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        private static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }
    }
}
