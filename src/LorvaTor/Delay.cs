/*
 * Runs an Action after a delay. It spawns a GameObject with a Delay component that counts down
 * each frame and destroys itself when done. When seconds is zero or negative, DelayCallTo calls
 * the action at once and returns null, so callers must allow for a null return.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LorvaTor {
  public class Delay : MonoBehaviour {

    public float total;
    public float remaining;

    [Header("Events")]
    public Action onComplete;

    public bool unscaledTime = true;

    public static Delay DelayCallTo(Action to, float seconds, Transform context) {
      if (seconds <= 0) {
        to();
        return null;
      }

      var o = new GameObject();
      o.name = "Delay_" + to.Method.Name;

      if (context != null)
        o.transform.SetParent(context);

      var delayed = o.AddComponent<Delay>();
      delayed.total = seconds;
      delayed.onComplete = to;

      return delayed;
    }

    void Start() {
      // remaining is first set here, so changing total before Start still sets the countdown
      // length.
      remaining = total;
    }

    void Update() {
      if (remaining > 0) {
        remaining -= unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (remaining <= 0) Complete();
      }
    }

    void Complete() {
      // Destroy is deferred to the end of the frame, so the callback below still runs on a live
      // object.
      Destroy(gameObject);

      if (onComplete != null)
        onComplete();

      onComplete = null;
    }

    public Delay SetUpdate(bool unscaledTime = true) {
      this.unscaledTime = unscaledTime;
      return this;
    }

    public Delay Cancel(bool complete = false) {
      // Cancel(false) drops the callback so Complete only destroys the object; Cancel(true) fires
      // the callback early.
      if (!complete) onComplete = null;
      Complete();
      return this;
    }
  }
}
