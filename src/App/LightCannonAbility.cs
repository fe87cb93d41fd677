/*
 * Damages the projectile's target on explosion. A seeded random roll can play a critical VFX and
 * multiply the damage.
 */
using UnityEngine;

namespace App
{
	public class LightCannonAbility : CannonAbility
	{
		/// <summary>
		/// Seeded with 0 and static, so critical rolls repeat the same sequence each run.
		/// </summary>
		private static System.Random random = new System.Random(0);
		
		public ParticleSystem criticalVFX;
		
		public Stat damage = new Stat(1f);
		public Stat criticalChance = new Stat(0f);
		public Stat criticalMultiplier = new Stat(0f);

		public override void OnProjectileExplode(Projectile projectile)
		{
			float value = damage.value;

			if (criticalChance.value != 0f && LorvaTor.RandomUtils.Value(random) < criticalChance.value)
			{
				criticalVFX.Play();
				// The multiplier scales the damage, e.g. 2 × 1.5 = 3.
				value *= criticalMultiplier.value;
			}
			
			Health.Modify(projectile.target, -value, transform);
		}
	}
}
