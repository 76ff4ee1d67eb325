// Stand-in for DG.Tweening core (DOTween plug-in): Tween/Tweener/TweenerCore, enums, delegates and the runner that steps tweens on Engine.FrameUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum UpdateType { Normal, Late, Fixed, Manual }

    public abstract class Tween
    {
        public float timeScale = 1f;
        public bool isBackwards;
        public object id;
        public object target;
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
        public TweenCallback onStart;

        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool completed;
        internal bool autoKill = true;
        internal bool isRelative;
        internal bool unscaled;
        internal float duration;
        internal float delay;
        internal float elapsedDelay;
        internal float position;
        internal int loops = 1;
        internal int completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = DOTween.defaultEaseType;
        internal float easeOvershoot = DOTween.defaultEaseOvershootOrAmplitude;
        internal float easePeriod = DOTween.defaultEasePeriod;
        // A target that is a UnityEngine.Object: once destroyed, the tween is killed.
        internal bool hadUnityTarget;

        protected abstract void Startup();
        // Applies the value at eased progress t of the current loop.
        protected abstract void Apply(float t);
        // Called when a loop ends and another follows (Incremental moves the start on).
        protected abstract void NextIncrementalLoop();
        protected abstract void ResetToOriginalStart();

        static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); } catch (Exception e) { Debug.LogException(e); }
        }

        void ApplyPosition()
        {
            float t = duration <= 0f ? 1f : Mathf.Clamp01(position / duration);
            bool back = loopType == LoopType.Yoyo && (completedLoops % 2 == 1);
            if (back) t = 1f - t;
            isBackwards = back;
            Apply(EaseFunctions.Evaluate(easeType, t, easeOvershoot, easePeriod));
        }

        internal void DoStartup()
        {
            if (started) return;
            started = true;
            Startup();
            Fire(onStart);
        }

        // One frame of the runner.
        internal void Step(float scaledDt, float unscaledDt)
        {
            if (!active) return;
            if (hadUnityTarget && (target as UnityEngine.Object) == null) { Kill(false); return; }
            if (!playing || completed) return;
            float dt = (unscaled ? unscaledDt : scaledDt) * timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
            }
            DoStartup();
            if (!active) return;
            position += dt;
            while (position >= duration)
            {
                if (loops != -1 && completedLoops + 1 >= loops)
                {
                    position = duration;
                    ApplyPosition();
                    Fire(onUpdate);
                    completedLoops++;
                    Fire(onStepComplete);
                    Finish();
                    return;
                }
                if (duration <= 0f) { position = 0f; ApplyPosition(); Fire(onUpdate); return; }
                position -= duration;
                completedLoops++;
                if (loopType == LoopType.Incremental) NextIncrementalLoop();
                Fire(onStepComplete);
                if (!active) return;
            }
            ApplyPosition();
            Fire(onUpdate);
        }

        void Finish()
        {
            completed = true;
            playing = false;
            Fire(onComplete);
            if (autoKill && active) Kill(false);
        }

        internal void DoComplete()
        {
            if (!active || completed || loops == -1) return;
            DoStartup();
            while (completedLoops + 1 < loops)
            {
                completedLoops++;
                if (loopType == LoopType.Incremental) NextIncrementalLoop();
            }
            position = duration;
            ApplyPosition();
            completedLoops = loops;
            Fire(onUpdate);
            Finish();
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete) DoComplete();
            if (!active) return;
            active = false;
            playing = false;
            Fire(onKill);
        }
        /// <summary>
        /// A new tween starts with playing already true, and Step never fires onPlay, so onPlay
        /// fires only when this call resumes a paused tween. DOTween also fires onPlay when a tween
        /// first starts playing, after any delay.
        /// </summary>
        internal void DoPlay() { if (active && !playing && !completed) { playing = true; Fire(onPlay); } }

        internal bool MatchesTargetOrId(object targetOrId)
        {
            return Equals(target, targetOrId) || Equals(id, targetOrId);
        }
    }

    public abstract class Tweener : Tween { }

    // A tween of one value of type T between a start read at startup and an end value.
    public class TweenerCore<T> : Tweener
    {
        public DOGetter<T> getter;
        public DOSetter<T> setter;
        public T startValue, endValue, changeValue;
        T m_OriginalStart;
        internal Func<T, T, T> add;
        internal Func<T, T, T> sub;
        internal Func<T, T, float, T> lerp;
        // Optional: adjusts the change at startup (shortest-way rotation) or replaces startup logic.
        internal Action<TweenerCore<T>> onStartup;

        protected override void Startup()
        {
            startValue = getter();
            if (isRelative) endValue = add(startValue, endValue);
            changeValue = sub(endValue, startValue);
            onStartup?.Invoke(this);
            m_OriginalStart = startValue;
        }

        protected override void Apply(float t)
        {
            try { setter(lerp(startValue, changeValue, t)); }
            catch (Exception e)
            {
                // As DOTween's safe mode: a setter that fails (target gone) kills the tween.
                Debug.LogWarning("DOTween: target or field is missing/null, tween killed: " + e.Message);
                Kill(false);
            }
        }

        protected override void NextIncrementalLoop()
        {
            startValue = add(startValue, changeValue);
            endValue = add(endValue, changeValue);
        }

        protected override void ResetToOriginalStart()
        {
            var diff = sub(startValue, m_OriginalStart);
            startValue = m_OriginalStart;
            endValue = sub(endValue, diff);
        }
    }

    // Steps every live tween once a frame, in creation order.
    internal static class TweenRunner
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static bool s_Subscribed;

        internal static void Add(Tween t)
        {
            if (!s_Subscribed)
            {
                s_Subscribed = true;
                Engine.FrameUpdate += Update;
            }
            tweens.Add(t);
        }

        static void Update()
        {
            float dt = Time.deltaTime, udt = Time.unscaledDeltaTime;
            var snapshot = tweens.ToArray();
            foreach (var t in snapshot) t.Step(dt, udt);
            tweens.RemoveAll(t => !t.active);
        }
    }

    internal static class Plugins
    {
        internal static TweenerCore<float> Float(DOGetter<float> g, DOSetter<float> s, float end, float dur)
        {
            return Make(g, s, end, dur, (a, b) => a + b, (a, b) => a - b, (a, c, t) => a + c * t);
        }
        internal static TweenerCore<Vector2> V2(DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float dur)
        {
            return Make(g, s, end, dur, (a, b) => a + b, (a, b) => a - b, (a, c, t) => a + c * t);
        }
        internal static TweenerCore<Vector3> V3(DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float dur)
        {
            return Make(g, s, end, dur, (a, b) => a + b, (a, b) => a - b, (a, c, t) => a + c * t);
        }
        internal static TweenerCore<Color> Col(DOGetter<Color> g, DOSetter<Color> s, Color end, float dur)
        {
            return Make(g, s, end, dur, (a, b) => a + b, (a, b) => a - b, (a, c, t) => a + c * t);
        }

        internal static TweenerCore<T> Make<T>(DOGetter<T> g, DOSetter<T> s, T end, float dur, Func<T, T, T> add, Func<T, T, T> sub, Func<T, T, float, T> lerp)
        {
            var t = new TweenerCore<T> { getter = g, setter = s, endValue = end, duration = Mathf.Max(0f, dur), add = add, sub = sub, lerp = lerp };
            TweenRunner.Add(t);
            return t;
        }

        internal static T Target<T>(T t, object target) where T : Tween
        {
            t.target = target;
            t.hadUnityTarget = target is UnityEngine.Object;
            return t;
        }
    }
}
