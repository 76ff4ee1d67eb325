// Stand-in for DG.Tweening.Ease and DOTween's easing equations (DOTween plug-in): Penner's formulas.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    internal static class EaseFunctions
    {
        const float PiOver2 = (float)(Math.PI / 2);
        const float TwoPi = (float)(Math.PI * 2);

        // t in 0..1 -> eased 0..1 (Back/Elastic overshoot). period 0 means the default.
        internal static float Evaluate(Ease ease, float t, float overshoot, float period)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * PiOver2);
                case Ease.OutSine: return (float)Math.Sin(t * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: { if (t < 0.5f) return 4f * t * t * t; float u = 2f * t - 2f; return 0.5f * u * u * u + 1f; }
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: { float u = t - 1f; return -(u * u * u * u - 1f); }
                case Ease.InOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float u = t - 1f; return -8f * u * u * u * u + 1f; }
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: { float u = t - 1f; return u * u * u * u * u + 1f; }
                case Ease.InOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float u = 2f * t - 2f; return 0.5f * u * u * u * u * u + 1f; }
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0f || t == 1f) return t;
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 0.5f * (2f - (float)Math.Pow(2, -20 * t + 10));
                case Ease.InCirc: return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(1f - u * u); }
                case Ease.InOutCirc:
                    if (t < 0.5f) return -0.5f * ((float)Math.Sqrt(1f - 4f * t * t) - 1f);
                    { float u = 2f * t - 2f; return 0.5f * ((float)Math.Sqrt(1f - u * u) + 1f); }
                case Ease.InElastic: return Elastic(t, overshoot, period == 0 ? 0.3f : period, 0);
                case Ease.OutElastic: return Elastic(t, overshoot, period == 0 ? 0.3f : period, 1);
                case Ease.InOutElastic: return Elastic(t, overshoot, period == 0 ? 0.45f : period, 2);
                case Ease.InBack: return t * t * ((overshoot + 1f) * t - overshoot);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((overshoot + 1f) * u + overshoot) + 1f; }
                case Ease.InOutBack:
                    {
                        float s = overshoot * 1.525f;
                        if (t < 0.5f) { float u = 2f * t; return 0.5f * (u * u * ((s + 1f) * u - s)); }
                        { float u = 2f * t - 2f; return 0.5f * (u * u * ((s + 1f) * u + s) + 2f); }
                    }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) * 0.5f : OutBounce(2f * t - 1f) * 0.5f + 0.5f;
                case Ease.INTERNAL_Zero: return 1f;
                case Ease.Unset: return Evaluate(DOTween.defaultEaseType == Ease.Unset ? Ease.OutQuad : DOTween.defaultEaseType, t, overshoot, period);
                // In DOTween the Flash eases are not linear: they blink back and forth, with
                // overshoot read as the number of flashes and period shaping them over time.
                // INTERNAL_Custom follows the tween's custom curve there.
                default: return t; // Flash eases and custom curves: linear
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        // kind 0 in, 1 out, 2 in-out; amplitude below 1 means 1, as in Penner's equations.
        static float Elastic(float t, float amplitude, float period, int kind)
        {
            if (t == 0f || t == 1f) return t;
            float a = amplitude, s;
            if (a < 1f) { a = 1f; s = period / 4f; }
            else s = period / TwoPi * (float)Math.Asin(1f / a);
            if (kind == 0)
            {
                float u = t - 1f;
                return -(a * (float)Math.Pow(2, 10 * u) * (float)Math.Sin((u - s) * TwoPi / period));
            }
            if (kind == 1) return a * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * TwoPi / period) + 1f;
            float v = 2f * t - 1f;
            if (v < 0f) return -0.5f * (a * (float)Math.Pow(2, 10 * v) * (float)Math.Sin((v - s) * TwoPi / period));
            return a * (float)Math.Pow(2, -10 * v) * (float)Math.Sin((v - s) * TwoPi / period) * 0.5f + 1f;
        }
    }
}
