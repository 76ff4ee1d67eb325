// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, DOTweenModuleUI, DOTweenModuleSprite, TMP module) (DOTween plug-in): DO* on Transform, RectTransform, Camera, Material, SpriteRenderer, CanvasGroup and Graphic.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The fixed seed is shared by every DOShakePosition, so the offsets form the same sequence
        /// in each run, unlike DOTween, whose shakes are random from run to run.
        /// </summary>
        static readonly System.Random s_ShakeRandom = new System.Random(1);

        static Color WithAlpha(Color c, float a) { c.a = a; return c; }

        // ---- Transform ----
        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored here and in the other shortcuts that take it. In
            // DOTween, true rounds every tweened value to whole numbers.
            return Plugins.Target(Plugins.V3(() => target.position, x => target.position = x, endValue, duration), target);
        }
        public static TweenerCore<float> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Plugins.Target(Plugins.Float(() => target.position.y, x => { var p = target.position; p.y = x; target.position = p; }, endValue, duration), target);
        }
        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Plugins.Target(Plugins.V3(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);
        }
        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Plugins.Target(Plugins.V3(() => target.localScale, x => target.localScale = x, endValue, duration), target);
        }
        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }
        public static TweenerCore<float> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Plugins.Target(Plugins.Float(() => target.localScale.y, x => { var s = target.localScale; s.y = x; target.localScale = s; }, endValue, duration), target);
        }

        public static TweenerCore<Vector3> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }
        public static TweenerCore<Vector3> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, true);
        }

        // Rotations tween Euler angles. Fast takes the short way on each axis; FastBeyond360 goes the
        // full way; the AxisAdd modes add endValue to the rotation found at start.
        static TweenerCore<Vector3> Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                Quaternion startRot = Quaternion.identity;
                DOSetter<Vector3> set = v =>
                {
                    if (local) target.localRotation = mode == RotateMode.LocalAxisAdd ? startRot * Quaternion.Euler(v) : Quaternion.Euler(v) * startRot;
                    else target.rotation = mode == RotateMode.LocalAxisAdd ? startRot * Quaternion.Euler(v) : Quaternion.Euler(v) * startRot;
                };
                var ta = Plugins.V3(() => Vector3.zero, set, endValue, duration);
                ta.onStartup = tw =>
                {
                    startRot = local ? target.localRotation : target.rotation;
                    if (tw.isRelative) { tw.endValue = endValue; tw.changeValue = endValue; }
                };
                return Plugins.Target(ta, target);
            }
            DOGetter<Vector3> get = () => local ? target.localEulerAngles : target.eulerAngles;
            DOSetter<Vector3> setE = v => { if (local) target.localRotation = Quaternion.Euler(v); else target.rotation = Quaternion.Euler(v); };
            var t = Plugins.V3(get, setE, endValue, duration);
            if (mode == RotateMode.Fast)
            {
                t.onStartup = tw =>
                {
                    if (tw.isRelative) return;
                    var c = tw.changeValue;
                    c.x = Shortest(c.x); c.y = Shortest(c.y); c.z = Shortest(c.z);
                    tw.changeValue = c;
                    tw.endValue = tw.startValue + c;
                };
            }
            return Plugins.Target(t, target);
        }

        static float Shortest(float d)
        {
            d %= 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        static Vector3 RandomShake(float fade, Vector3 strength)
        {
            float ax = (float)(s_ShakeRandom.NextDouble() * 2 - 1), ay = (float)(s_ShakeRandom.NextDouble() * 2 - 1), az = (float)(s_ShakeRandom.NextDouble() * 2 - 1);
            return new Vector3(ax * strength.x, ay * strength.y, az * strength.z) * fade;
        }

        // A shake wobbles around the position found at start and ends back on it.
        static TweenerCore<float> Shake(float duration, Vector3 strength, bool fadeOut, Func<Vector3> get, Action<Vector3> set, object target)
        {
            Vector3 origin = Vector3.zero;
            var t = Plugins.Float(() => 0f, p => set(p >= 1f ? origin : origin + RandomShake(fadeOut ? 1f - p : 1f, strength)), 1f, duration);
            t.easeType = Ease.Linear;
            t.onStartup = tw => origin = get();
            return Plugins.Target(t, target);
        }

        /// <summary>
        /// vibrato and randomness are ignored here. Each update sets a fresh random offset, scaled
        /// per axis by strength and by 1 minus progress when fadeOut is set. DOTween instead moves
        /// through a path of shake points, whose count comes from vibrato and duration and whose
        /// directions randomness limits.
        /// </summary>
        public static TweenerCore<float> DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return Shake(duration, new Vector3(strength, strength, strength), fadeOut, () => target.localPosition, v => target.localPosition = v, target);
        }

        // ---- Camera / Material / SpriteRenderer ----
        public static TweenerCore<float> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Plugins.Target(Plugins.Float(() => target.orthographicSize, x => target.orthographicSize = x, endValue, duration), target);
        }
        public static TweenerCore<Color> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Plugins.Target(Plugins.Col(() => target.color, x => target.color = x, endValue, duration), target);
        }
        public static TweenerCore<float> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Plugins.Target(Plugins.Float(() => target.color.a, x => target.color = WithAlpha(target.color, x), endValue, duration), target);
        }

        // ---- Control by target ----
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Complete(target, withCallbacks); }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Plugins.Target(Plugins.Float(() => target.alpha, x => target.alpha = x, endValue, duration), target);
        }
        public static TweenerCore<float> DOFade(this Graphic target, float endValue, float duration)
        {
            return Plugins.Target(Plugins.Float(() => target.color.a, x => { var c = target.color; c.a = x; target.color = c; }, endValue, duration), target);
        }
        public static TweenerCore<Color> DOColor(this Graphic target, Color endValue, float duration)
        {
            return Plugins.Target(Plugins.Col(() => target.color, x => target.color = x, endValue, duration), target);
        }
        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Plugins.Target(Plugins.V2(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration), target);
        }
        public static TweenerCore<float> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Plugins.Target(Plugins.Float(() => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration), target);
        }
        public static TweenerCore<float> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Plugins.Target(Plugins.Float(() => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration), target);
        }
        public static TweenerCore<Vector2> DOAnchorMin(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Plugins.Target(Plugins.V2(() => target.anchorMin, x => target.anchorMin = x, endValue, duration), target);
        }
        public static TweenerCore<Vector2> DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Plugins.Target(Plugins.V2(() => target.anchorMax, x => target.anchorMax = x, endValue, duration), target);
        }
        public static TweenerCore<Vector2> DOPivot(this RectTransform target, Vector2 endValue, float duration)
        {
            return Plugins.Target(Plugins.V2(() => target.pivot, x => target.pivot = x, endValue, duration), target);
        }
        /// <summary>
        /// This is the same simplification as DOShakePosition: vibrato, randomness and snapping are
        /// ignored. A new generator seeded with 2 on each call makes every such shake run through
        /// the same offsets.
        /// </summary>
        public static TweenerCore<float> DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            var t = DOTween.To(() => 0f, p => { }, 1f, duration);
            Vector2 origin = Vector2.zero;
            var rnd = new System.Random(2);
            t.easeType = Ease.Linear;
            t.setter = p =>
            {
                if (p >= 1f) { target.anchoredPosition = origin; return; }
                float f = fadeOut ? 1f - p : 1f;
                target.anchoredPosition = origin + new Vector2((float)(rnd.NextDouble() * 2 - 1), (float)(rnd.NextDouble() * 2 - 1)) * strength * f;
            };
            t.onStartup = tw => origin = target.anchoredPosition;
            return Plugins.Target(t, target);
        }
    }
}
