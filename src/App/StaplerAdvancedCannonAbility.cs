/*
 * Adds a seeded chance to refund the ammo just spent on each shot, on top of the base
 * alternating-cannon behaviour. Hits damage the target.
 */
using UnityEngine.Events;
using LorvaTor;

namespace App
{
	public class StaplerAdvancedCannonAbility : StaplerCannonBaseAbility
	{
		/// <summary>
		/// Seeded with 0 and static, so refund rolls repeat across runs.
		/// </summary>
		private static System.Random random = new System.Random(0);
		
		
		public Stat damage = new Stat(1f);
		public Stat freeAmmoChance = new Stat(1f);

		public override void OnProjectileCreated(Projectile projectile)
		{
			base.OnProjectileCreated(projectile);
			if (freeAmmoChance.value >= random.Value()) // Create free ammo
			{
				// Refunds exactly one shot's ammo cost, so a chance of 1 or more refunds every
				// roll that does not exceed it.
				cannon.ammo.value += cannon.ammoPerShoot.value;
			}
		}

		public override void OnProjectileExplode(Projectile projectile)
		{
			Health.Modify(projectile.target, -damage.value, transform);
		}
	}
}
