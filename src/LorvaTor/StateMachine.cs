using System;

namespace LorvaTor {
  /// <summary>
  /// Runs one state at a time. A state may finish by itself: it stays Current until the next Change.
  /// </summary>
  public class StateMachine<T> where T : class, IState {

    public Action<T> onEnter;
    public Action<T> onExit;

    public T Current { get; private set; }

    /// <summary>
    /// Exits the current state unless it has already exited, then enters the new one. onEnter is
    /// raised before the state's Enter, so its listeners see whatever the state does from there.
    /// </summary>
    public void Change(T state) {
      var previous = Current;
      if (previous != null) {
        if (previous.Phase == StatePhase.Enter || previous.Phase == StatePhase.Update) previous.Exit();
        if (onExit != null) onExit(previous);
      }

      Current = state;
      if (state == null) return;

      if (onEnter != null) onEnter(state);
      state.Enter();
    }

    public void Update() {
      if (Current != null) Current.Update();
    }
  }
}
