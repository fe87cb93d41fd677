// Stand-in for the DOTween plug-in (DG.Tweening): the settings and controls that the game chains on a tween.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

        /// <summary>loops: how many times it plays (-1: for ever).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        /// <summary>Plays from the given end value to the current one: the target jumps there now.</summary>
        public static T From<T>(this T t) where T : Tweener { t.MakeFrom(); return t; }

        public static Tweener ChangeStartValue(this Tweener t, object newStartValue, float newDuration = -1)
        {
            t.SetStart(newStartValue);
            if (newDuration > 0) t.duration = newDuration;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) => s.Place(s.duration, t, null);
        public static Sequence Join(this Sequence s, Tween t) => s.Place(s.LastStart, t, null);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Place(atPosition, t, null);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Place(s.duration, null, callback);
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s.Place(atPosition, null, callback);
        public static Sequence AppendInterval(this Sequence s, float interval) => s.Place(s.duration + interval, null, () => { });
    }

    // The controls on a tween: each returns quietly on a null tween, as DOTween's do.
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
        public static void Complete(this Tween t) => t?.Complete();
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }

        /// <summary>Back to the start values, paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null) return;
            t.Rewind(includeDelay);
            t.playing = false;
        }

        /// <summary>To the given time (delay excluded), with no callbacks on the way.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null) return;
            t.delayElapsed = t.delay;
            t.Seek(to, false);
            t.playing = andPlay;
        }
    }
}
