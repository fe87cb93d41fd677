// Stand-in for the DOTween plug-in (DG.Tweening; not on this machine): real tweens on the stand-in engine's
// time. Every frame (Runtime.onFrame) each playing tween advances by Time.deltaTime, or by
// Time.unscaledDeltaTime under SetUpdate(true); it waits its delay, captures its start value when it starts,
// eases, loops (Restart, Yoyo), calls OnStart/OnUpdate/OnComplete/OnKill, and is killed when complete.
// Sequences place tweens and callbacks on one timeline (Append, Join, Insert, AppendCallback, InsertCallback,
// AppendInterval). As DOTween's safe mode does, a tween whose target was destroyed is killed, and an error
// inside a tween is logged and kills that tween only. Runtime.Reset forgets every tween.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>The options of a float tween; the game only imports this namespace (and DG.Tweening.Plugins).</summary>
    public struct FloatOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Each family holds In, Out, InOut in this order: Ease.Evaluate relies on it.
    public enum Ease
    {
        /// <summary>
        /// The enum ends at InOutBounce. DOTween's Ease also holds the Flash eases and internal
        /// values after it, and this stub has none of them.
        /// </summary>
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    /// <summary>
    /// DOTween's LoopType also has Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd, placed before LocalAxisAdd. So LocalAxisAdd is 2
    /// here but 3 in DOTween.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, delayElapsed, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.Unset;
        internal AnimationCurve curve;
        internal bool unscaled, active = true, playing = true, started, complete;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;
        internal Sequence parent;

        protected Tween() => DOTween.roots.Add(this);

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>A root tween's frame: its delay first, then its timeline.</summary>
        internal void Advance(float dt)
        {
            if (!playing || complete) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            Seek(position + dt, true);
        }

        /// <summary>Puts the tween at pos (delay excluded); with callbacks, reports update and completion.</summary>
        internal void Seek(float pos, bool callbacks)
        {
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
            }
            position = Math.Min(pos, FullDuration);
            Evaluate(position, callbacks);
            if (!callbacks) return;
            onUpdate?.Invoke();
            if (position >= FullDuration && !complete)
            {
                complete = true;
                onComplete?.Invoke();
                if (parent == null) Kill();
            }
        }

        /// <summary>A tween inside a sequence, at time t of its own span (delay included).</summary>
        internal void SeekNested(float t, bool callbacks)
        {
            if (!active) return;
            if (t < delay)
            {
                if (started && position > 0) Rewind(true);
                complete = false;
                return;
            }
            if (complete && t - delay >= FullDuration) return;
            Seek(t - delay, callbacks);
        }

        internal virtual void Startup() { }

        internal abstract void Evaluate(float pos, bool callbacks);

        /// <summary>The eased fraction of one loop at pos, and which loop pos falls in.</summary>
        internal float LoopFraction(float pos, out int loop)
        {
            if (duration <= 0)
            {
                loop = 0;
                return 1;
            }
            loop = (int)(pos / duration);
            float local = pos - loop * duration;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            float t = local / duration;
            if (curve != null) return curve.Evaluate(t);
            return Easing.Evaluate(ease != Ease.Unset ? ease : this is Sequence ? Ease.Linear : Ease.OutQuad, t);
        }

        internal virtual void Rewind(bool includeDelay)
        {
            if (started) Evaluate(0, false);
            position = 0;
            complete = false;
            if (includeDelay) delayElapsed = 0;
        }

        internal void Complete()
        {
            if (!active || complete || loops < 0) return;
            delayElapsed = delay;
            Seek(FullDuration, true);
        }

        internal virtual void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            active = false;
            DOTween.roots.Remove(this);
            onKill?.Invoke();
        }

        /// <summary>
        /// Only the tween's target is compared, because this stub keeps no id. DOTween also matches
        /// a tween whose id equals targetOrId.
        /// </summary>
        internal bool Targets(object targetOrId) => target != null && Equals(target, targetOrId);
    }

    public abstract class Tweener : Tween
    {
        internal abstract void MakeFrom();

        internal abstract void SetStart(object value);
    }

    /// <summary>A tween of one value of type T from its start to an end, through getter and setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Action startup;
        T start, end;
        bool startSet;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp,
                              Action startup = null)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.startup = startup;
        }

        internal override void Startup()
        {
            startup?.Invoke();
            if (!startSet) start = getter();
        }

        internal override void Evaluate(float pos, bool callbacks) => setter(lerp(start, end, LoopFraction(pos, out _)));

        internal override void MakeFrom()
        {
            startup?.Invoke();
            start = end;
            end = getter();
            startSet = true;
            setter(start);
        }

        internal override void SetStart(object value)
        {
            start = value is T same ? same : (T)Convert.ChangeType(value, typeof(T));
            startSet = true;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        float lastAt, previous = -1;
        int lastLoop;

        internal Sequence Place(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                if (!tween.active || tween.parent != null) return this;
                tween.parent = this;
                DOTween.roots.Remove(tween);
                duration = Math.Max(duration, at + tween.delay + tween.FullDuration);
            }
            else duration = Math.Max(duration, at);
            lastAt = at;
            items.Add((at, tween, callback));
            return this;
        }

        internal float LastStart => lastAt;

        internal override void Evaluate(float pos, bool callbacks)
        {
            float local = LoopFraction(pos, out int loop) * duration;
            if (loop != lastLoop)
            {
                // A loop ended: what lies between the last frame and its end happens first.
                if (loop > lastLoop && (loopType == LoopType.Restart || lastLoop % 2 == 0)) Pass(duration, callbacks);
                lastLoop = loop;
                previous = -1;
                foreach (var item in items)
                    if (item.tween != null) item.tween.complete = false;
            }
            Pass(local, callbacks);
        }

        void Pass(float local, bool callbacks)
        {
            for (int i = 0; i < items.Count; i++) // a callback may add to the sequence
            {
                var item = items[i];
                if (item.tween != null) item.tween.SeekNested(local - item.at, callbacks);
                else if (callbacks && previous < item.at && item.at <= local) item.callback();
            }
            previous = local;
        }

        internal override void Rewind(bool includeDelay)
        {
            base.Rewind(includeDelay);
            previous = -1;
            lastLoop = 0;
        }

        internal override void Kill(bool complete = false)
        {
            base.Kill(complete);
            foreach (var item in items) item.tween?.Kill();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> roots = new List<Tween>();

        static DOTween()
        {
            Runtime.onFrame += _ => Update();
            Runtime.onReset += roots.Clear;
        }

        static void Update()
        {
            foreach (var tween in roots.ToArray())
            {
                if (!tween.active) continue;
                try
                {
                    if (tween.target is UnityEngine.Object o && o == null) tween.Kill();
                    else tween.Advance(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: an error inside a tween was taken care of, and the tween killed: " + e);
                    tween.Kill();
                }
            }
        }

        /// <summary>
        /// The body is empty and all three arguments are ignored, unlike DOTween, which applies
        /// them as its global settings.
        /// </summary>
        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly) { }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            new ValueTweener<float>(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration,
                                    (a, b, t) => a + (b - a) * t);

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills the tweens of this target; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (var tween in roots.ToArray())
                if (tween.active && tween.Targets(targetOrId))
                {
                    tween.Kill(complete);
                    count++;
                }
            return count;
        }

        public static bool IsTweening(object targetOrId) =>
            roots.Exists(t => t.active && t.Targets(targetOrId));
    }

    static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Linear) return t;
            int family = ((int)ease - (int)Ease.InSine) / 3, kind = ((int)ease - (int)Ease.InSine) % 3;
            switch (kind)
            {
                case 0: return In(family, t);
                case 1: return 1 - In(family, 1 - t);
                default: return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
            }
        }

        // The In form of each family, in the order of the enum: Sine, Quad, Cubic, Quart, Quint, Expo, Circ,
        // Elastic, Back, Bounce.
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case 1: case 2: case 3: case 4: return Mathf.Pow(t, family + 1);
                case 5: return t <= 0 ? 0 : Mathf.Pow(2, 10 * t - 10);
                case 6: return 1 - Mathf.Sqrt(Math.Max(0, 1 - t * t));
                case 7: return t <= 0 || t >= 1 ? t : -Mathf.Pow(2, 10 * t - 10) * Mathf.Sin((10 * t - 10.75f) * 2 * Mathf.PI / 3);
                case 8: return 2.70158f * t * t * t - 1.70158f * t * t;
                default: return 1 - OutBounce(1 - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5 / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}
