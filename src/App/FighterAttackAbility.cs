/*
 * A melee attack that deals damage on each hit. It has a chance to multiply that damage as a
 * critical and play a particle effect.
 */
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;

namespace App
{
    public class FighterAttackAbility : CloseCombatAbility
    {
        /// <summary>
        /// Shared by every instance and seeded with 0, so the sequence of critical rolls repeats
        /// each run.
        /// </summary>
        static System.Random random = new System.Random(0);
        public Stat damage = new Stat(1);
        public Stat criticalChance = new Stat(0);
        public Stat criticalMultiplier = new Stat(0);
        public ParticleSystem criticalVFX;

        public override void OnHit(Target target)
        {
            float dmg = damage.value;
            if (criticalChance.value != 0 && RandomUtils.Value(random) < criticalChance.value) {
                criticalVFX.Play();
                // Damage 10 with multiplier 2 deals 20; the default multiplier of 0 deals nothing.
                dmg *= criticalMultiplier.value;
            }
            Health.Modify(target, -dmg, transform);
        }
    }
}
