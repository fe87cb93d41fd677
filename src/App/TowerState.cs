/*
 * Mirrors tower and kid animations on two animators through shared triggers. Update caches the
 * tower animator's current base-layer state, and the Is queries compare against that cached value.
 * A query therefore reads true only after the animator has actually switched state and Update has
 * run, not right after the matching Set call.
 */
using UnityEngine;

namespace App
{
	public class TowerState : MonoBehaviour
	{
        public Animator towerAnimator;
        public Animator kidAnimator;

        /// <summary>
        /// Each hash serves both as a trigger parameter and as a state short name, so both
        /// animators need triggers and states with matching names.
        /// </summary>
        int STATE_IDLE = Animator.StringToHash("Idle");
        int STATE_STANDBY = Animator.StringToHash("Standby");
        int STATE_ATTACK = Animator.StringToHash("Attack");
        int PARAM_ATTACK_SPEED = Animator.StringToHash("attackSpeed");

        int currentState;

        public void SetAttackSpeed(float speed = 1)
        {
            towerAnimator.SetFloat(PARAM_ATTACK_SPEED, speed);
            kidAnimator.SetFloat(PARAM_ATTACK_SPEED, speed);
        }

        void Update()
        {
            // Only layer 0 of the tower animator is read; the kid animator's state is not checked.
            currentState = towerAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        }

        bool Is(int state)
        {
            return currentState == state;
        }

        void Set(int id)
        {
            // Clears the other triggers first so one left pending by an earlier Set cannot fire
            // after the new one.
            towerAnimator.ResetTrigger(STATE_IDLE);
            towerAnimator.ResetTrigger(STATE_ATTACK);
            towerAnimator.ResetTrigger(STATE_STANDBY);
            towerAnimator.SetTrigger(id);

            kidAnimator.ResetTrigger(STATE_IDLE);
            kidAnimator.ResetTrigger(STATE_ATTACK);
            kidAnimator.ResetTrigger(STATE_STANDBY);
            kidAnimator.SetTrigger(id);
        }

        public bool IsStandby()
        {
            return Is(STATE_STANDBY);
        }

        public void SetStandby()
        {
            Set(STATE_STANDBY);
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

        public void SetAttack()
        {
            Set(STATE_ATTACK);
        }
    }
}
