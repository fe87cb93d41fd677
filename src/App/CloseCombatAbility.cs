/*
 * A melee attack gated by a rate-based cooldown. UseOnTarget checks the cooldown and range, stores
 * the target and restarts the cooldown. The hit itself lands later, when an animation event calls
 * OnAnimationAttack, which runs OnHit, spawns the effect and sound, and clears the stored target.
 * Subclasses add damage by overriding OnHit.
 */
using UnityEngine;
using LorvaTor;
using LorvaTor.Injection;

namespace App
{

    public class CloseCombatAbility : Ability
    {
        public Stat range = new Stat(1.5f);
        public Stat rate = new Stat(1);
        public Transform VFXPrefab;

        public AudioClip VFXSound;

        protected Timer cooldown = new Timer(1);
        protected Target attackTarget;
        [Inject(false)]
        protected Sound.GameSound gameSound;

        protected void Start()
        {
            Injector.Inject(this);
        }

        public override float GetSpeed()
        {
            // Animation speed never drops below 1; a rate of 0.5 still reports 1.
            return Mathf.Max(1, rate.value);
        }

        public override float GetRange()
        {
            return range.value;
        }

        void ResetCooldDown()
        {
            if (rate.value > 0) {
                // The cooldown lasts one period of the rate: rate 2 gives 0.5 seconds. A rate of
                // zero or less stops the timer instead of dividing by zero.
                cooldown.duration = 1 / rate.value;
                cooldown.Start();
            } else {
                cooldown.Stop();
            }
        }

        void Update()
        {
            cooldown.Update(Time.deltaTime);
        }

        public override bool UseOnTarget(Target target = null)
        {
            if (cooldown.isRunning())
                return false;
            // Needs a non-null target despite the null default.
            float d = (target.transform.position - transform.position).magnitude;
            if (d > range.value)
                return false;
            // A pending target means the previous swing's animation event has not fired yet; it
            // gets overwritten here.
            if (attackTarget != null) {
                Debug.LogWarning("Rate of fire to high for animations!");
            }
            attackTarget = target;
            ResetCooldDown();
            return true;
        }

        public virtual void OnAnimationAttack()
        {
            // Events with no pending target do nothing, so in this class each accepted attack
            // produces at most one hit.
            if (attackTarget == null)
                return;
            OnHit(attackTarget);
            if (VFXPrefab != null)
                Instantiate(VFXPrefab, attackTarget.position, Quaternion.identity);
            if (VFXSound != null && gameSound != null)
                gameSound.Play(VFXSound, gameObject);
            attackTarget = null;
        }

        public virtual void OnHit(Target target) { }
    }
}
