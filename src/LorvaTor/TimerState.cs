/*
 * A serializable countdown measured against wall-clock times supplied by the caller. Start records
 * the start ticks, and each Update recomputes elapsed and remaining from the given time, raising
 * onEnd once when remaining drops below zero.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LorvaTor {
  [Serializable]
  public class TimerState {

    public class TimerEvent : UnityEvent<TimerState> { }

    public string id;
    public long start = -1;
    public float elapsed;
    public float remaining;
    public float total;

    public bool running = true;
    public bool pending = true;

    [NonSerialized]
    public TimerEvent onEnd = new TimerEvent();
    private bool eventTriggered;

    /// <summary>
    /// Divides by total, so a total of zero gives NaN or infinity.
    /// </summary>
    public float progress { get { return elapsed / total; } }

    public void Start(DateTime time) {
      start = time.Ticks;
      pending = false;
      running = true;
      eventTriggered = false;
    }

    public void End() {
      remaining = 0;
      running = false;
      pending = false;
      onEnd.Invoke(this);
    }

    public void Update(DateTime time) {

      // onEnd is NonSerialized, so after deserialization it is null and is rebuilt here.
      if (onEnd == null) {
        onEnd = new TimerEvent();
      }

      var currentTime = time.Ticks;
      var startTime = start;

      elapsed = (float)TimeSpan.FromTicks(currentTime - startTime).TotalSeconds;
      remaining = total - elapsed;

      // eventTriggered is reset only by Start, so after crossing zero, repeated Updates do not
      // raise onEnd again.
      if (remaining < 0 && !eventTriggered) {
        eventTriggered = true;
        onEnd.Invoke(this);
      }
    }
  }
}
