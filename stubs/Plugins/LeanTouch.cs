// Stand-in for the Lean Touch plug-in (namespace Lean); the phone's touch screen is not on this machine, so the
// fingers come from the typed commands. `drag NAME DX DY` (Runtime.onDrag) is one finger that goes down on the
// named object (none: the middle of the screen), moves by the delta during the next frame (DragDelta) and goes
// up: a swipe when it moved SwipeThreshold pixels or more, a tap when it moved less than TapThreshold.
// `pinch F` (Runtime.onPinch) is a pinch of scale F during the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Lean
{
    public class LeanFinger
    {
        public int Index;
        public Vector2 ScreenPosition, SwipeDelta;
        /// <summary>Whether the finger is on a UI element.</summary>
        public bool IsOverGui;
    }

    public static class LeanTouch
    {
        const float SwipeThreshold = 50f, TapThreshold = 10f;
        static readonly Queue<Action> next = new Queue<Action>();
        static bool dragged;

        public static event Action<LeanFinger> OnFingerDown, OnFingerUp, OnFingerTap, OnFingerSwipe;
        public static event Action<float> OnPinch;

        /// <summary>How far the fingers moved this frame, in pixels.</summary>
        public static Vector2 DragDelta { get; private set; }

        static LeanTouch()
        {
            Runtime.onDrag += (name, delta) => next.Enqueue(() => Drag(name, delta));
            Runtime.onPinch += scale => next.Enqueue(() => OnPinch?.Invoke(scale));
            Runtime.onFrame += _ => Frame();
            Runtime.onReset += () =>
            {
                next.Clear();
                DragDelta = Vector2.zero;
                dragged = false;
                OnFingerDown = OnFingerUp = OnFingerTap = OnFingerSwipe = null;
                OnPinch = null;
            };
        }

        static void Frame()
        {
            if (dragged) DragDelta = Vector2.zero;
            dragged = false;
            while (next.Count > 0) next.Dequeue()();
        }

        static void Drag(string name, Vector2 delta)
        {
            var on = name == null ? null : GameObject.Find(name);
            var finger = new LeanFinger { Index = 0, SwipeDelta = delta, IsOverGui = on != null && on.GetComponentInParent<Canvas>() != null };
            var camera = Camera.main;
            finger.ScreenPosition = on == null || (!finger.IsOverGui && camera == null) ? new Vector2(Screen.width / 2f, Screen.height / 2f)
                : finger.IsOverGui ? (Vector2)on.transform.position : (Vector2)camera.WorldToScreenPoint(on.transform.position);
            OnFingerDown?.Invoke(finger);
            DragDelta = delta;
            dragged = true;
            finger.ScreenPosition += delta;
            OnFingerUp?.Invoke(finger);
            if (delta.magnitude < TapThreshold) OnFingerTap?.Invoke(finger);
            if (delta.magnitude >= SwipeThreshold) OnFingerSwipe?.Invoke(finger);
        }
    }
}
