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
        public static LoopType defaultLoopType = LoopType.Restart;

        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Plugins.Float(getter, setter, endValue, duration);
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
        /// <summary>
        /// withCallbacks is ignored in this stub. In DOTween it matters only for Sequences, where
        /// it decides whether their internal callbacks fire when they complete.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            var list = Matching(targetOrId);
            foreach (var t in list) t.DoComplete();
            return list.Count;
        }
        public static int Play(object targetOrId) { var l = Matching(targetOrId); foreach (var t in l) t.DoPlay(); return l.Count; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return SetLoops(t, loops, DOTween.defaultLoopType); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.easeType = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started) t.delay = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.started) t.isRelative = isRelative; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { return t == null ? t : Plugins.Target(t, target); }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t) { t?.DoComplete(); }
        /// <summary>
        /// As with DOTween.Complete above, withCallbacks is ignored in this stub.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks) { t?.DoComplete(); }
        public static T Play<T>(this T t) where T : Tween { t?.DoPlay(); return t; }
    }
}
