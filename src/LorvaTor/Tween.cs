/*
 * Tweens a single float. The owner drives it by calling Update(dt) each frame, which counts down
 * any delay, adds dt to the elapsed time, clamps time/duration into progress and eases between
 * start and end. Along the way it fires onStart once, onUpdate on each advancing frame and
 * onComplete at the end. At the end a tween either loops (swapping start and end when yoyo is
 * set), hands control to a chained tween made by Then, or completes. Setters return the tween
 * itself, or the new chained tween in the case of Then, so calls can be chained.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LorvaTor
{
    public class Tween
    {
		/// <summary>
		/// Read when each tween is created, so changing it only affects tweens created afterward.
		/// </summary>
		public static Easing.Method defaultEasing = Easing.QuintOut;

        public Easing.Method easing = defaultEasing;
        public Tween next;
        public float start, end, value;
        public float duration;
        public float delay;
        public float time, progress;
        public float loopDelay = 0;

        private Action onComplete;
        private Action onStart;
        private Action<float> onUpdate;

        public bool yoyo;
		public bool isStarted;
		public bool isRunning;

		/// <summary>
		/// Positive counts down the remaining loops, negative loops forever, zero means no loops.
		/// </summary>
		private int loopLeft;
        private bool isComplete;

        public Tween(float start, float end, float duration)
        {
            Reset(start, end, duration);
        }

		public Tween()
		{
			Reset(0, 0, 0);
		}

		/// <summary>
		/// Resets timing and state flags, but not easing, yoyo, loop count or the chained tween.
		/// isRunning is set true, so the tween plays at once. To, FromTo and Loop pass false so
		/// registered callbacks survive.
		/// </summary>
		public Tween Reset(float start, float end, float duration, bool resetCallbacks = true)
		{ // or initialize
			this.start = start;
			this.end = end;
			this.duration = duration;
			delay = 0;
			time = 0;
			progress = 0;
			isComplete = false;
			isStarted = false;
			isRunning = true;

			if(resetCallbacks)
			{
				onComplete = null;
				onStart = null;
				onUpdate = null;
			}

			return this;
		}

		/// <summary>
		/// With a chain, the answer comes from the last tween in the chain.
		/// </summary>
		public bool IsComplete()
		{
			if(next != null)
			{
				return next.IsComplete();
			}

			return isComplete;
		}

        public Tween To(float end, float duration)
        {
            // Once started, it continues from the current value; before that, from the original
            // start.
            return Reset(isStarted ? value : start, end, duration, false);
        }

        public Tween FromTo(float start, float end, float duration)
        {
            return Reset(start, end, duration, false);
        }

        public Tween Play()
        {
            isRunning = true;
            return this;
        }

        public Tween Pause()
        {
            isRunning = false;
            return this;
        }

        public float Update(float dt)
        {
            if (isComplete || !isRunning)
            {
                return value;
            }

            // The frame that uses up the delay does not advance the tween: with a delay of 0.1 and
            // a dt of 0.25, that frame only returns the value, and the extra 0.15 is not added to
            // time.
            if (delay > 0)
            {
                delay -= dt;
                return value;
            }

            // Once this tween's own segment has finished, every frame is passed to the chained
            // tween, whose value becomes this tween's value; this tween completes when the chain
            // does.
            if(progress >= 1f && next != null)
            {
                value = next.Update(dt);

                if(onUpdate != null)
                    onUpdate(value);

                if(next.IsComplete())
                {
                    Complete();
                }

                return value;
            }

            time += dt;
            // For example, duration 2 and time 0.5 give progress 0.25. With duration 0, any
            // positive dt divides to infinity and clamps to 1, so the tween ends on its first
            // update.
            progress = Mathf.Clamp(time/duration, 0, 1);
            value = Easing.Interpolate(start, end, progress, easing);

			// Fires on the first frame with positive progress, which comes after any delay.
			if(!isStarted && progress > 0)
			{
				isStarted = true;

				if(onStart != null)
					onStart();
			}

            if(onUpdate != null)
                onUpdate(value);

            if (progress >= 1)
            {
				// SetLoops(2) runs two extra passes before chaining or completing. A negative
				// count keeps falling below zero, so it never reaches 0.
				if(loopLeft > 0 || loopLeft < 0) // Loop forever if < 0
                {
                    loopLeft--;

                    if(next != null && loopLeft < 0)
                    {
                        Debug.LogWarning("Chained tween is present and tween has infinite loops!");
                    }

                    Loop ();
                }
                else if(next != null)
                {
                    Next();
                }
                else
                {
                    Complete();
                }
            }

            return value;
        }

        void Next()
        {
            // The chained tween starts from the value actually reached, not from the end given
            // when Then was called.
            next.start = next.value = value;
        }

        /// <summary>
        /// Returns the new tween, so later fluent calls configure the chained part. If a chain
        /// already exists, it is returned unchanged.
        /// </summary>
        public Tween Then(float to, float duration)
        {
            if(next != null)
            {
                Debug.LogError("Chained tween already present");
                return next;
            }

            next = new Tween(end, to, duration);
            return next;
        }

        /// <summary>
        /// Yoyo swaps the endpoints on each pass (0→1, then 1→0). Reset clears isStarted, so
        /// onStart fires again each pass and SetDelay is accepted.
        /// </summary>
        private void Loop()
        {
            if (yoyo)
            {
                Reset(end, start, duration, false);
            }
            else
            {
                Reset(start, end, duration, false);
            }

            if (loopDelay > 0)
            {
                SetDelay(loopDelay);
            }
        }

        /// <summary>
        /// Changes state only when complete is true, by running Complete.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (complete)
                Complete();
        }

		/// <summary>
		/// Runs only once: it snaps progress to 1 and value to end, then invokes onComplete.
		/// </summary>
		public void Complete()
		{
			if(isComplete)
			{
				return;
			}

			isComplete = true;
			progress = 1;
			value = end;

			if(progress >= 1)
			{
				if(onComplete != null)
					onComplete();
			}
		}

        public Tween SetDelay(float seconds)
        {
            if(isStarted)
            {
                Debug.LogError("Tween already started");
                return this;
            }

            delay = seconds;
            return this;
        }

        public float Remaining()
        {
            // time is not clamped, so the result can be negative: duration 1 and time 1.2 give
            // −0.2.
            return duration - time;
        }

        public Tween SetLoops(int count, float delay = 0)
        {
            loopLeft = count;
            loopDelay = delay;
            return this;
        }

        /// <summary>
        /// Set tween to automatically yoyo (back to initial value)
        /// </summary>
        /// <param name="loopCount">Amount of loop to do if positive integer. Loop forever if negative</param>
        /// <param name="loopDelay">Delay between loops, if any</param>
        public Tween SetYoyo(int loopCount = -1, float loopDelay = 0)
        {
            yoyo = true;
            SetLoops(loopCount, loopDelay);
            return this;
        }

        /// <summary>
        /// Turning yoyo off clears the loop count; turning it on with no loops set makes it loop
        /// forever.
        /// </summary>
        public Tween SetYoyo(bool enabled)
        {
            if(!enabled && yoyo)
            { // Disable
                loopLeft = 0;
            }

            yoyo = enabled;    

            if(enabled && loopLeft == 0)
            { // Enable with no loop amount, make it loop forever
                loopLeft = -1;
            }

            return this;
        }

        public Tween SetEase(Easing.Method method)
        {
            if(method == null)
            {
                Debug.LogError("Null method received");
            }

            easing = method;
            return this;
        }

        public Tween SetEase(Easing.Ease easing)
        {
            SetEase(Easing.Get(easing));
            return this;
        }

        public Tween SetEase(DG.Tweening.Ease easing)
        {
            SetEase(Easing.Get(easing));
            return this;
        }

		/// <summary>
		/// Callbacks are added with +=, so several can stack; Reset with resetCallbacks true clears
		/// them.
		/// </summary>
		public Tween OnStart(Action callback)
		{
			if(isStarted)
			{
				Debug.LogWarning("Tween already started");
			}
			onStart += callback;
			return this;
		}

        public Tween OnComplete(Action callback)
		{
			if(isComplete)
			{
				Debug.LogWarning("Tween already complete");
			}
			onComplete += callback;
            return this;
        }

        public Tween OnUpdate(Action<float> callback)
        {
            onUpdate += callback;
            return this;
        }
    }
}
