/*
 * Lifecycle phases of a state; StateMachine.Change calls Exit only in Enter or Update.
 */
namespace LorvaTor {
  public enum StatePhase {
    Enter,
    Update,
    Exit,
    Complete
  }
}
