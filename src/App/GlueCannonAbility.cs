/*
 * Damages the target directly, then slows every collider within a radius of the target. Each
 * slowed collider may also be stunned by an independent random roll.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace App
{
	public class GlueCannonAbility : CannonAbility
	{
		public Transform slowVFXPrefab;
		
		
		public Stat damage = new Stat(1f);
		public Stat slowRadius = new Stat(3f);
		public Stat slow = new Stat(0.5f);
		public Stat slowDuration = new Stat(1f);
		public Stat stunChance = new Stat(0f);
		public Stat stunDuration = new Stat(1f);
		
		public override void OnProjectileExplode(Projectile projectile)
		{
			Health.Modify(projectile.target, -damage.value, transform);

			// One modifier holds the negated slow, e.g. a slow of 0.5 becomes a -0.5 percent
			// modifier on the base speed.
			StatModifier slowModifier = new StatModifier(-slow.value, StatModifierMode.Percent, StatModifierTarget.Base);


			// The slow is centred on the target's position rather than on the projectile.
			Collider[] colliders = Physics.OverlapSphere(projectile.target.position, slowRadius.value);
			foreach (var collider in colliders)
			{
				LaneFollowerSpeedChanger.Apply(collider, slowModifier, slowDuration.value, transform, slowVFXPrefab);
				// A zero chance skips the roll. Otherwise each collider rolls separately, so a
				// 0.25 chance stuns about a quarter of them.
				if (stunChance.value != 0f && Random.value < stunChance.value)
				{
					StunEffect.Apply(collider, stunDuration.value, transform);
				}
			}
		}
	}
}
