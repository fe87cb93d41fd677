/*
 * Exposes Attack and Skill as animation-event targets and forwards each to a UnityEvent, so other
 * components can react to animation timing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace App
{
    public class HeroAnimatorEventHandler : MonoBehaviour
    {
        public UnityEvent onAttack = new UnityEvent();
        public UnityEvent onSkill = new UnityEvent();

        void Attack()
        {
            onAttack.Invoke();
        }

        void Skill()
        {
            onSkill.Invoke();
        }


    }
}
