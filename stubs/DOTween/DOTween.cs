// Stand-in for DG.Tweening.DOTween, TweenSettingsExtensions and TweenExtensions (DOTween plug-in): settings, callbacks and control of running tweens.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static float defaultEaseOvershootOrAmplitude = 1.70158f;
        public static float defaultEasePeriod = 0f;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static float timeScale = 1f;

        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Plugins.Float(getter, setter, endValue, duration);
        }
        public static TweenerCore<Vector2> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Plugins.V2(getter, setter, endValue, duration);
        }
        public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Plugins.V3(getter, setter, endValue, duration);
        }
        public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Plugins.Col(getter, setter, endValue, duration);
        }

        static List<Tween> Matching(object targetOrId)
        {
            return TweenRunner.tweens.FindAll(t => t.active && t.MatchesTargetOrId(targetOrId));
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var list = Matching(targetOrId);
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }
        public static int KillAll(bool complete = false)
        {
            var list = TweenRunner.tweens.FindAll(t => t.active);
            foreach (var t in list) t.Kill(complete);
            TweenRunner.tweens.Clear();
            return list.Count;
        }
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            var list = Matching(targetOrId);
            foreach (var t in list) t.DoComplete();
            return list.Count;
        }
        public static int Pause(object targetOrId) { var l = Matching(targetOrId); foreach (var t in l) t.DoPause(); return l.Count; }
        public static int Play(object targetOrId) { var l = Matching(targetOrId); foreach (var t in l) t.DoPlay(); return l.Count; }
        public static int Restart(object targetOrId, bool includeDelay = true) { var l = Matching(targetOrId); foreach (var t in l) t.DoRestart(includeDelay); return l.Count; }
        public static int Rewind(object targetOrId, bool includeDelay = true) { var l = Matching(targetOrId); foreach (var t in l) t.DoRewind(); return l.Count; }
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            return Matching(targetOrId).Exists(t => !alsoCheckIfIsPlaying || t.playing);
        }
        public static int TotalPlayingTweens() { return TweenRunner.tweens.FindAll(t => t.active && t.playing).Count; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object objectId) where T : Tween { if (t != null) t.id = objectId; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { return t == null ? t : Plugins.Target(t, target); }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return SetLoops(t, loops, DOTween.defaultLoopType); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.easeType = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { if (t != null) { t.easeType = ease; t.easeOvershoot = overshoot; } return t; }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween { if (t != null) { t.easeType = ease; t.easeOvershoot = amplitude; t.easePeriod = period; } return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started) t.delay = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.started) t.isRelative = isRelative; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.unscaled = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { if (t != null) t.unscaled = isIndependentUpdate; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t) { t?.DoComplete(); }
        public static void Complete(this Tween t, bool withCallbacks) { t?.DoComplete(); }
        public static void Kill(this Tween t, bool complete = false) { t?.Kill(complete); }
        public static T Pause<T>(this T t) where T : Tween { t?.DoPause(); return t; }
        public static T Play<T>(this T t) where T : Tween { t?.DoPlay(); return t; }
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1) { if (t == null) return; if (changeDelayTo >= 0) t.delay = changeDelayTo; t.DoRestart(includeDelay); }
        public static void Rewind(this Tween t, bool includeDelay = true) { t?.DoRewind(); }
        public static void TogglePause(this Tween t) { if (t == null) return; if (t.playing) t.DoPause(); else t.DoPlay(); }
        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }
        public static bool IsComplete(this Tween t) { return t != null && t.completed; }
        public static bool IsBackwards(this Tween t) { return t != null && t.isBackwards; }
        public static float Duration(this Tween t, bool includeLoops = true) { return t == null ? 0f : t.Duration(includeLoops); }
        public static float Elapsed(this Tween t, bool includeLoops = true) { return t == null ? 0f : t.Elapsed(includeLoops); }
        public static int CompletedLoops(this Tween t) { return t == null ? 0 : t.completedLoops; }
        public static int Loops(this Tween t) { return t == null ? 0 : t.loops; }
    }
}
