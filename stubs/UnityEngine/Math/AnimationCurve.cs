// Stand-in for UnityEngine.AnimationCurve, Keyframe, Gradient and its keys (Unity engine): curves and gradients that evaluate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum GradientMode { Blend, Fixed }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent, inWeight, outWeight;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; inWeight = outWeight = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this(time, value) { this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Keys = new List<Keyframe>();
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }
        }

        /// <summary>
        /// Times before the first key or after the last always give the end values here; Unity
        /// applies the curve's pre- and post-wrap modes (such as Loop or PingPong) and clamps like
        /// this only under its default mode.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_Color = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_Alpha = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode;

        public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_Color.Clone(); set => m_Color = Sorted(value, k => k.time); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])m_Alpha.Clone(); set => m_Alpha = Sorted(value, k => k.time); }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        static T[] Sorted<T>(T[] a, Func<T, float> time)
        {
            var r = (T[])(a ?? new T[0]).Clone();
            Array.Sort(r, (p, q) => time(p).CompareTo(time(q)));
            return r;
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = m_Color.Length;
            if (n > 0)
            {
                if (time <= m_Color[0].time) c = m_Color[0].color;
                else if (time >= m_Color[n - 1].time) c = m_Color[n - 1].color;
                else
                {
                    int i = 1;
                    while (m_Color[i].time < time) i++;
                    var a = m_Color[i - 1]; var b = m_Color[i];
                    c = mode == GradientMode.Fixed ? b.color : Color.LerpUnclamped(a.color, b.color, (time - a.time) / (b.time - a.time));
                }
            }
            float al = 1f;
            n = m_Alpha.Length;
            if (n > 0)
            {
                if (time <= m_Alpha[0].time) al = m_Alpha[0].alpha;
                else if (time >= m_Alpha[n - 1].time) al = m_Alpha[n - 1].alpha;
                else
                {
                    int i = 1;
                    while (m_Alpha[i].time < time) i++;
                    var a = m_Alpha[i - 1]; var b = m_Alpha[i];
                    al = mode == GradientMode.Fixed ? b.alpha : Mathf.LerpUnclamped(a.alpha, b.alpha, (time - a.time) / (b.time - a.time));
                }
            }
            c.a = al;
            return c;
        }
    }
}
