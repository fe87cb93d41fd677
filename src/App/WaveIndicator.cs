/*
 * Clickable marker that follows a lane's wave entry point on screen, shows the spawner's progress
 * on a circular gauge and pulses every 3 seconds. The first click selects it and raises onSelect;
 * a second click raises onConfirm and hides it. The hide destroys the object once the pop-out
 * ends, so each indicator is used once. isVisible and inTransition make clicks during the pop
 * animations or after hiding do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{
    [RequireComponent(typeof(UI.FollowObject))]
    public class WaveIndicator : MonoBehaviour
    {
        public Image icon;
        public Image arrow;
        public UI.CircularGauge gauge;
        public UI.FollowObject follow;

        [ReadOnly] public WaveInput input;
        [ReadOnly] public float value;
        [ReadOnly] public Wave wave;
        /// <summary>
        /// Stays -1 until assigned elsewhere; IsFirstWave is true only for 0.
        /// </summary>
        [ReadOnly] public int waveIndex = -1;
        [ReadOnly] public bool isConfirming;
        [ReadOnly] public bool isLocked;

        [Header("Audio")]
        public AudioClip showSound;
        public AudioClip confirmSound;
        public AudioClip selectedSound;

        [Inject(false)] Sound.GameSound sound;
        [Inject(false)] Gameplay gameplay;
        bool isVisible;
        bool inTransition;

        RectOffset offsetPadding;
        RectOffset topCornersOffsetPadding;

        [Header("Events")]
        public Event onSelect = new Event();
        public Event onConfirm = new Event();

        public class Event : UnityEvent<WaveIndicator> { }

        void Start()
        {
            Injector.Inject(this);

            Show();

            offsetPadding = follow.offsetPadding;
            // The top-corner padding adds 80 to the top offset for targets near the upper screen
            // corners.
            topCornersOffsetPadding = new RectOffset(offsetPadding.left, offsetPadding.right, offsetPadding.top + 80, offsetPadding.bottom);

            Pop();
        }

        void Pop()
        {
            UI.Animations.feedback.PopScale(transform, 0.5f, 1.3f, null, 1, true);
            // Pop reschedules itself, so the pulse repeats every 3 seconds.
            UI.Animations.DelayCallTo(Pop, 3f, transform);
        }

        void Update()
        {
            // Update reads follow.target every frame, so it needs a target, which Init assigns.
            Vector2 pos = UnityEngine.Camera.main.WorldToViewportPoint(follow.target.position);
            // For example, a target at viewport (0.9, 0.85) gets the larger top padding, while one
            // at (0.5, 0.9) keeps the normal padding.
            if (pos.y > 0.8f && (pos.x < 0.3f || pos.x > 0.8f)) // only move if really close to the screen borders
            {
                follow.offsetPadding = topCornersOffsetPadding;
            }
            else
            {
                follow.offsetPadding = offsetPadding;
            }

            UpdateTimer();
        }

        void UpdateTimer()
        {
            // The gauge mirrors the spawner's overall progress each frame.
            value = gameplay.waveSpawner.Progress();
            gauge.Fill(value);
        }

        public void Init(WaveInput input)
        {
            this.input = input;
            gauge.Value = value = 0;
            follow.target = input.lane.input.transform;
        }

        public bool IsFirstWave()
        {
            return waveIndex == 0;
        }

        public void Click()
        {
            if (!enabled || inTransition || !isVisible)
            {
                return; // ignore repeated clicks
            }

            // Second click: confirms, hands the input to listeners and hides the indicator.
            if (isConfirming)
            {
                isConfirming = false;
                sound.PlayAndLock(confirmSound, gameObject, 1.0f, locked: 0.7f);
                onConfirm.Invoke(this); //give input to spawner
                Hide();
            }
            else
            {
                // First click only arms the confirmation and raises onSelect.
                isConfirming = true;
                sound.Play(selectedSound, gameObject);
                UI.Animations.feedback.Bloop(transform, 0.25f, 1.10f, 1, true);
                onSelect.Invoke(this); //show menus and ui
            }
        }

        public void Show()
        {
            if (isVisible)
            {
                return;
            }

            isVisible = true;
            inTransition = true;
            UI.Animations.pop.PopIn(transform, 0.3f, 1f)
            .OnComplete(ShowComplete);
            sound.Play(showSound, gameObject);
        }

        void ShowComplete()
        {
            inTransition = false;
        }

        public void Hide()
        {
            if (!isVisible)
            {
                return;
            }

            isVisible = false;
            inTransition = true;
            UI.Animations.pop.PopOut(transform, 0.3f)
            .OnComplete(HideComplete);
            sound.PlayAndLock(confirmSound, gameObject, 1.0f, locked: 0.7f);
        }

        void HideComplete()
        {
            inTransition = false;
            // The indicator is destroyed after hiding, so Show cannot bring it back.
            Destroy(gameObject);
        }
    }
}
