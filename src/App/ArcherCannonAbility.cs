/*
 * When a projectile explodes, it deals direct damage to the projectile's target. If the
 * damage-over-time stat is nonzero, it also applies a timed health drain credited to this
 * transform.
 */
using UnityEngine;

namespace App
{
    public class ArcherCannonAbility : CannonAbility
    {
        public Stat damage = new Stat(1);
        public Stat dotDamage = new Stat(1);
        public Stat dotDuration = new Stat(2);

        public override void OnProjectileExplode(Projectile projectile)
        {
            Health.Modify(projectile.target, -damage.value, transform);
            if (dotDamage.value != 0) {
                HealthChangerOverTime.Apply(projectile.target, -dotDamage.value, dotDuration.value, transform);
            }
        }
    }
}
