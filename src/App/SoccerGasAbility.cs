/*
 * Bursts at the cannon and applies damage over time to every collider within the cannon's range. A
 * single critical roll per burst can multiply the damage for all of them.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace App
{
	public class SoccerGasAbility : CannonAbility
	{
		public Transform dotVFX;
		public ParticleSystem criticalVFX;

		public Stat dotDamage = new Stat(1);
		public Stat dotDuration = new Stat(2);
		public Stat criticalChance = new Stat(0);
		public Stat criticalMultiplier = new Stat(0);

		private static System.Random random = new System.Random(0);
		
		public override void OnProjectileExplode(Projectile projectile)
		{
			float value = dotDamage.value;

			// The roll is made once, so either every collider in the burst gets the critical
			// damage or none does.
			if (criticalChance.value != 0f && LorvaTor.RandomUtils.Value(random) < criticalChance.value)
			{
				criticalVFX.Play();
				value *= criticalMultiplier.value;
			}

			foreach (var collider in Physics.OverlapSphere(projectile.transform.position, range.value))
			{
				// The amount is negated, so positive stat values damage. Critical 2 × 1 gives -2
				// over the duration.
				HealthChangerOverTime.Apply(collider, -value, dotDuration.value, transform, dotVFX);
			}
		}

		public override void OnProjectileCreated(Projectile projectile)
		{
			projectile.target = null;
			// With no target, the projectile flies to the cannon's output, centring the burst on
			// the tower.
			projectile.destination = cannon.output.position;
		}
	}
}
