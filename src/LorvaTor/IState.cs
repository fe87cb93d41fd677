namespace LorvaTor {
  /// <summary>
  /// A state that a StateMachine enters, updates and exits.
  /// </summary>
  public interface IState {
    StatePhase Phase { get; }

    void Enter();
    void Update();
    void Exit();
  }
}
