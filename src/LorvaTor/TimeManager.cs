/*
 * Keeps a network-synchronised UTC DateTime that advances locally with unscaled time between
 * refreshes. UpdateTime invalidates the clock and asks TimeUtils for network time. OnNetworkTime
 * stores the answer or, when allowed, falls back to the device clock. UpdateComplete then flushes
 * queued callbacks and schedules the next refresh after networkUpdateInterval seconds.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using LorvaTor;
using UnityEngine.Events;
using LorvaTor.Injection;

namespace LorvaTor {
  public class TimeManager : MonoBehaviour {

    [ReadOnly]
    public bool isValid;
    [ReadOnly]
    public bool isUpdating;

    public bool allowOfflineTime;

    private float nextUpdate;

    public bool autoUpdate = true;
    public float networkUpdateInterval = 30f;

    [NonSerialized]
    [Header("Events")]
    public UnityEvent onUpdate = new UnityEvent();
    [NonSerialized]
    public UnityEvent onInvalid = new UnityEvent();

    public static DateTime INVALID_TIME = DateTime.FromFileTimeUtc(0L);

    private DateTime time = INVALID_TIME;
    private List<UnityAction<DateTime>> updateCallbacks = new List<UnityEngine.Events.UnityAction<DateTime>>();

    void Start() {
      Injector.Inject(this);
      UpdateTime();
    }

    void Update() {
      // nextUpdate is -1 while a query is in flight, which pauses this countdown until
      // UpdateComplete resets it.
      if (autoUpdate && nextUpdate > 0) {
        nextUpdate -= Time.unscaledDeltaTime;
        if (nextUpdate <= 0) {
          UpdateTime();
          nextUpdate = networkUpdateInterval;
        }
      }

      if (isValid) {
        // Between queries the clock is extrapolated with unscaled frame time, so changing
        // timeScale does not affect it.
        time = time.AddSeconds(Time.unscaledDeltaTime);
      }
    }

    public bool ValidateStatus(bool required = true) {
      if (!isValid && required) {
        Debug.LogError("Please make sure that TimerManager.isValid");
      }

      return isValid;
    }

    public void Invalidate() {
      isValid = false;
      time = INVALID_TIME;
      onInvalid.Invoke();
    }

    public DateTime GetDateTime() {
      ValidateStatus();
      return time;
    }

    public void UpdateTime(UnityEngine.Events.UnityAction<DateTime> onComplete = null) {
      if (onComplete != null)
        updateCallbacks.Add(onComplete);

      // With a valid time and a refresh still scheduled, queued callbacks are served immediately
      // from the local clock instead of querying again.
      if (isValid && nextUpdate > 0) {
        UpdateComplete();
        return;
      }

      // While a query is running, further calls only queue their callback, which fires when that
      // query ends.
      if (isUpdating) return;
      isUpdating = true;

      nextUpdate = -1f;
      Invalidate();
      var query = TimeUtils.GetNetworkTime(OnNetworkTime);

      // The retry count is set after the query is created, overriding the one assigned in
      // TimeUtils.
      if (allowOfflineTime) {
        // Limit query processing only for some cases - offline time
        query.retries = 0;
      }
    }

    void OfflineTime() {
      isValid = true;
      time = DateTime.UtcNow;
    }

    protected void OnNetworkTime(DateTime networkTime, bool success) {
      if (success) {
        isValid = true;
        time = networkTime;
        Debug.Log("Network time updated : UTC " + time.ToShortTimeString());
      }
      else {
        isValid = false;
        time = INVALID_TIME;
        Debug.LogWarning("Invalid time");

        if (allowOfflineTime) {
          OfflineTime();
        }
      }

      UpdateComplete();
    }

    protected void UpdateComplete() {
      isUpdating = false;
      nextUpdate = networkUpdateInterval;

      // Callbacks are kept when the time is invalid, so they wait for a later successful update.
      if (isValid) {
        // A callback may ask for the time again: it goes to a new list
        var callbacks = updateCallbacks;
        updateCallbacks = new List<UnityAction<DateTime>>();
        foreach (var callback in callbacks) {
          callback(time);
        }

        onUpdate.Invoke();
      }
      else {
        onInvalid.Invoke();
      }

    }
  }
}
