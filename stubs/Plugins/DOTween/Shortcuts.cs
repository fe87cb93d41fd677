// Stand-in for the DOTween plug-in (DG.Tweening): the DO* shortcuts that the game calls on its components. Each
// tweens one property of its target from the value it has when the tween starts; the component is the tween's
// target for DOKill, DORewind and DOTween.Kill/IsTweening. Snapping is not done (the game never asks for it).
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration,
                               Func<T, T, float, T> lerp, Action startup = null) =>
            new ValueTweener<T>(getter, setter, end, duration, lerp, startup) { target = target };

        static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration) =>
            Make(target, getter, setter, end, duration, Mathf.LerpUnclamped);

        static Tweener Vec3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration) =>
            Make(target, getter, setter, end, duration, Vector3.LerpUnclamped);

        static Tweener Vec2(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 end, float duration) =>
            Make(target, getter, setter, end, duration, Vector2.LerpUnclamped);

        /// <summary>A tween of its own progress 0..1 (eased), for moves that are no straight line between two values.</summary>
        static Tweener Progress(object target, float duration, Action startup, DOSetter<float> apply) =>
            Make(target, () => 0f, apply, 1f, duration, Mathf.LerpUnclamped, startup);

        // Transform

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec3(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Float(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Float(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);

        public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false) =>
            Float(t, () => t.position.z, z => { var p = t.position; p.z = z; t.position = p; }, endValue, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Float(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vec3(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            Float(t, () => t.localScale.x, x => { var s = t.localScale; s.x = x; t.localScale = s; }, endValue, duration);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            Float(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, endValue, duration);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, endValue, duration, mode, false);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, endValue, duration, mode, true);

        /// <summary>Fast: the shortest way to the end angles; FastBeyond360: from the current angles to the end
        /// angles as written (whole turns included); LocalAxisAdd: turns by endValue about the local axes.</summary>
        static Tweener Rotate(Transform t, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            Quaternion start = default;
            Vector3 from = default, to = default;
            return Progress(t, duration, () =>
            {
                start = local ? t.localRotation : t.rotation;
                from = local ? t.localEulerAngles : t.eulerAngles;
                to = mode != RotateMode.Fast ? endValue : from + new Vector3(Mathf.DeltaAngle(from.x, endValue.x),
                    Mathf.DeltaAngle(from.y, endValue.y), Mathf.DeltaAngle(from.z, endValue.z));
            }, p =>
            {
                var rotation = mode == RotateMode.LocalAxisAdd
                    ? start * Quaternion.Euler(endValue * p)
                    : Quaternion.Euler(Vector3.LerpUnclamped(from, to, p));
                if (local) t.localRotation = rotation;
                else t.rotation = rotation;
            });
        }

        /// <summary>Moves to endValue in numJumps hops of jumpPower height.</summary>
        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 from = default;
            var hops = Math.Max(1, numJumps);
            var sequence = DOTween.Sequence();
            sequence.target = t;
            return sequence.Append(Progress(t, duration, () => from = t.position, p =>
            {
                float hop = p * hops - Mathf.Floor(p * hops);
                t.position = Vector3.LerpUnclamped(from, endValue, p) + Vector3.up * (4 * jumpPower * hop * (1 - hop));
            }).SetEase(Ease.Linear));
        }

        /// <summary>
        /// The randomness argument is ignored, unlike DOTween, which uses it to vary the shake's
        /// direction. Here each offset is drawn with x and y each uniform in the range -1 to 1,
        /// times the current size.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10,
                                              float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3 origin = default;
            return Shake(t, duration, strength, vibrato, fadeOut, () => origin = t.localPosition,
                         offset => t.localPosition = origin + (Vector3)offset);
        }

        /// <summary>Jumps to a new random offset vibrato times a second (shrinking when fadeOut), back at the end.</summary>
        static Tweener Shake(object target, float duration, float strength, int vibrato, bool fadeOut, Action startup, Action<Vector2> apply)
        {
            int steps = Math.Max(1, Mathf.RoundToInt(vibrato * duration)), step = -1;
            var offset = Vector2.zero;
            return Progress(target, duration, startup, p =>
            {
                int now = Math.Min(steps, (int)(p * steps));
                if (now != step)
                {
                    step = now;
                    float size = now == steps ? 0 : strength * (fadeOut ? 1 - (float)now / steps : 1);
                    offset = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * size;
                }
                apply(offset);
            }).SetEase(Ease.Linear);
        }

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            Vec2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            Float(t, () => t.anchoredPosition.y, y => { var p = t.anchoredPosition; p.y = y; t.anchoredPosition = p; }, endValue, duration);

        public static Tweener DOAnchorMax(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            Vec2(t, () => t.anchorMax, v => t.anchorMax = v, endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            Vec2(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

        /// <summary>
        /// As in DOShakePosition, randomness is ignored here, unlike in DOTween, and each offset's
        /// x and y are drawn uniformly.
        /// </summary>
        public static Tweener DOShakeAnchorPos(this RectTransform t, float duration, float strength = 1, int vibrato = 10,
                                               float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector2 origin = default;
            return Shake(t, duration, strength, vibrato, fadeOut, () => origin = t.anchoredPosition,
                         offset => t.anchoredPosition = origin + offset);
        }

        // UI

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            Float(g, () => g.alpha, a => g.alpha = a, endValue, duration);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Float(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            Make(g, () => g.color, c => g.color = c, endValue, duration, Color.LerpUnclamped);

        public static Tweener DOFade(this Shadow s, float endValue, float duration) =>
            Float(s, () => s.effectColor.a, a => { var c = s.effectColor; c.a = a; s.effectColor = c; }, endValue, duration);

        // Light

        public static Tweener DOIntensity(this Light l, float endValue, float duration) =>
            Float(l, () => l.intensity, i => l.intensity = i, endValue, duration);

        // Any component

        /// <summary>Kills the tweens of this component (completing them first when complete); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        /// <summary>Rewinds the tweens of this component to their start, paused.</summary>
        public static int DORewind(this Component target, bool includeDelay = true)
        {
            int count = 0;
            foreach (var tween in DOTween.roots.ToArray())
                if (tween.active && tween.Targets(target))
                {
                    tween.Rewind(includeDelay);
                    tween.playing = false;
                    count++;
                }
            return count;
        }
    }
}
