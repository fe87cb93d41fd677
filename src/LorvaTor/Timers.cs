using System;
using System.Collections.Generic;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;

namespace LorvaTor {
  /// <summary>
  /// Keeps the timers by id in the save and ticks them on the trusted time of TimeManager.
  /// A timer created while the time is not valid starts at the first valid update.
  /// </summary>
  public class Timers : BaseManager {
    public const string STORAGE_KEY = "timers";

    [NonSerialized]
    [Header("Events")]
    public UnityEvent onUpdate = new UnityEvent();

    [Inject(false)]
    protected TimeManager time;

    private Dictionary<string, TimerState> states = new Dictionary<string, TimerState>();

    void Awake() {
      storageKey = STORAGE_KEY;
    }

    void Update() {
      if (!isLoaded || !time.isValid) return;

      var now = time.GetDateTime();
      foreach (var timer in new List<TimerState>(states.Values)) {
        if (timer.pending) timer.Start(now);
        if (timer.running) timer.Update(now);
      }

      onUpdate.Invoke();
    }

    /// <summary>
    /// A unique timer gets its id followed by a guid: keep the returned timer's id.
    /// </summary>
    public TimerState Create(float seconds, string id, bool unique = false) {
      var timer = new TimerState();
      timer.id = unique ? id + "_" + DataUtils.GetGuid() : id;
      Reset(timer, seconds);
      states[timer.id] = timer;
      return timer;
    }

    public TimerState Get(string id, bool required = false) {
      TimerState timer;
      if (!states.TryGetValue(id, out timer) && required) {
        Debug.LogError("Timers : no timer '" + id + "'");
      }
      return timer;
    }

    public void Remove(string id) {
      states.Remove(id);
    }

    public void Remove(TimerState timer) {
      if (Get(timer.id) == timer) Remove(timer.id);
    }

    /// <summary>
    /// Restarts the timer with a new total from now.
    /// </summary>
    public void Reset(TimerState timer, float seconds) {
      timer.total = timer.remaining = seconds;
      timer.elapsed = 0;
      timer.pending = true;
      if (time.isValid) timer.Start(time.GetDateTime());
    }

    protected override void Load() {
      states = storage.Get<Dictionary<string, TimerState>>(storageKey);
      if (states == null) {
        states = new Dictionary<string, TimerState>();
        Save();
      }
      LoadComplete();
    }

    public override void Save() {
      storage.Set(storageKey, states);
    }
  }
}
