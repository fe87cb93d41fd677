/*
 * Keeps two animators in lockstep. Each setter clears all three triggers on both animators, then
 * fires the chosen one. Queries compare against the kid animator's state, cached each frame.
 */
using UnityEngine;

namespace App
{
    public class HeroState : MonoBehaviour
    {
        public Animator kidAnimator;
        public Animator accessoriesAnimator;

        int currentState;
        /// <summary>
        /// The hashes serve both as trigger names and for comparison with shortNameHash, so state
        /// and trigger names must match these strings exactly.
        /// </summary>
        int STATE_IDLE = Animator.StringToHash("Idle");
        int STATE_ATTACK = Animator.StringToHash("Attack");
        int STATE_WALK = Animator.StringToHash("Walk");
        int PARAM_ATTACK_SPEED = Animator.StringToHash("attackSpeed");
        int PARAM_WALK_SPEED = Animator.StringToHash("walkSpeed");

        void Update()
        {
            // Reads only layer 0 of the kid animator, so queries reflect the state from this
            // component's last Update.
            currentState = kidAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        }

        bool Is(int state)
        {
            return currentState == state;
        }

        void Set(int id)
        {
            // Clearing stale triggers keeps an earlier, unconsumed trigger from firing a
            // transition after the new one.
            kidAnimator.ResetTrigger(STATE_IDLE);
            kidAnimator.ResetTrigger(STATE_ATTACK);
            kidAnimator.ResetTrigger(STATE_WALK);
            kidAnimator.SetTrigger(id);

            accessoriesAnimator.ResetTrigger(STATE_IDLE);
            accessoriesAnimator.ResetTrigger(STATE_ATTACK);
            accessoriesAnimator.ResetTrigger(STATE_WALK);
            accessoriesAnimator.SetTrigger(id);
        }

        public bool IsIdle()
        {
            return Is(STATE_IDLE);
        }

        public void SetIdle()
        {
            Set(STATE_IDLE);
        }

        public bool IsAttack()
        {
            return Is(STATE_ATTACK);
        }

        public bool IsWalk()
        {
            return Is(STATE_WALK);
        }

        public void SetAttack(float speed = 1)
        {
            // The speed is set before the trigger, so the new state starts at the right playback
            // speed.
            kidAnimator.SetFloat(PARAM_ATTACK_SPEED, speed);
            accessoriesAnimator.SetFloat(PARAM_ATTACK_SPEED, speed);
            Set(STATE_ATTACK);
        }

        public void SetWalk(float speed = 1)
        {
            kidAnimator.SetFloat(PARAM_WALK_SPEED, speed);
            accessoriesAnimator.SetFloat(PARAM_WALK_SPEED, speed);
            Set(STATE_WALK);
        }
    }
}
