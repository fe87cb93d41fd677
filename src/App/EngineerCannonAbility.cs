/*
 * On projectile explosion, it optionally weakens the target for weakenDuration with a flat
 * modifier on the base value. Then it deals direct damage.
 */
using LorvaTor.VFX;
using UnityEngine;

namespace App
{
    public class EngineerCannonAbility : CannonAbility
    {
        public Stat damage = new Stat(1);
        public Stat weaken = new Stat(0);
        public Stat weakenDuration = new Stat(0);
        public Transform weakenVFX;

        public override void OnProjectileExplode(Projectile projectile)
        {
            if (weaken.value != 0) {
                // The stat is negated into a flat base reduction; weaken 3 becomes -3.
                StatModifier weakenModifier = new StatModifier(-weaken.value, StatModifierMode.Value, StatModifierTarget.Base);
                HealthArmorChanger.Apply(projectile.target, weakenModifier, weakenDuration.value, transform, weakenVFX);
            }
            Health.Modify(projectile.target, -damage.value, transform);
        }
    }
}
