/*
 * Damages the exploding projectile's target, then, when the AOE radius stat is nonzero, splashes a
 * share of that damage onto the other colliders inside a sphere around the impact point.
 */
using UnityEngine;

namespace App
{
	public class BaseballCannonAbility : CannonAbility
	{
		public Stat damage = new Stat(1);
		public Stat damageAOE = new Stat(0);
		public Stat splashDamageRatio = new Stat(0.3f);

		public override void OnProjectileExplode(Projectile projectile)
		{
			Health.Modify(projectile.target, -damage.value, transform);
			
			if (damageAOE.value != 0)
			{
				Collider[] colliders = Physics.OverlapSphere(projectile.transform.position, damageAOE.value);
				foreach (Collider collider in colliders)
				{
					// With damage 1 and ratio 0.3, each neighbour takes 0.3. When the target is
					// null, no collider receives splash.
					if (projectile.target != null && collider.transform != projectile.target.transform)
						Health.Modify(collider, -damage.value * splashDamageRatio.value, transform);
				}
			}
		}
	}
}
