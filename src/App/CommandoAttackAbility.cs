/*
 * A melee attack that can stun before dealing damage. Each accepted attack can land two hits:
 * after the first animation event, the target is restored so the next event strikes it too.
 */
using UnityEngine;

namespace App
{
    public class CommandoAttackAbility : CloseCombatAbility
    {
        public Stat damage = new Stat(1);
        public Stat stunChance = new Stat(0);
        public Stat stunDuration = new Stat(0);

        private int attackCounter;

        public override void OnHit(Target target)
        {
            // The stun applies when the roll is below the chance; a chance of 0.25 stuns on about
            // a quarter of hits.
            if (stunChance.value != 0 && Random.value < stunChance.value) {
                StunEffect.Apply(target, stunDuration.value, transform);
            }
            Health.Modify(target, -damage.value, transform);
        }

        public override bool UseOnTarget(Target target = null)
        {
            if (!base.UseOnTarget(target)) {
                return false;
            }
            // Resets the counter so the restore below happens once per accepted attack.
            attackCounter = 0;
            return true;
        }

        public override void OnAnimationAttack()
        {
            attackCounter++;
            Target oldTarget = attackTarget;
            base.OnAnimationAttack();
            // The base class just cleared the target, so restoring it lets the second event hit
            // again. The third and later events find null and do nothing.
            if (attackCounter == 1) {
                attackTarget = oldTarget;
            }
        }
    }
}
