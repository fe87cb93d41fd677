/*
 * On impact, applies damage over time to the target. When stink damage is positive, it also puts a
 * stink effect on the target that periodically hurts things around it for the same duration.
 */
using UnityEngine;

namespace App
{
	public class GlueAdvancedCannonAbility : CannonAbility
	{
		
		public Stat dotDamage = new Stat(1);
		public Stat dotDuration = new Stat(2);
		public Transform dotVFX;
		public Stat stinkDamage = new Stat(0);
		public Stat stinkRadius = new Stat(1);
		public Stat stinkFrequency = new Stat(1);
		public Transform stinkVFX;

		public override void OnProjectileExplode(Projectile projectile)
		{
			HealthChangerOverTime.Apply(projectile.target, -dotDamage.value, dotDuration.value, transform, dotVFX);

			// Stink lasts as long as the damage over time, and the damage is passed negated.
			if (stinkDamage.value > 0)
				StinkEffect.Apply(projectile.target, dotDuration.value, stinkFrequency.value, stinkRadius.value, -stinkDamage.value, transform, stinkVFX);
		}
	}
}
