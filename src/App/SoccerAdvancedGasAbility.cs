/*
 * Centres a burst on the cannon itself and affects every collider within the cannon's range. Each
 * one receives a timed armor weakening that turns into a living bomb on death, plus direct damage.
 */
using UnityEngine;

namespace App
{
	public class SoccerAdvancedGasAbility : CannonAbility
	{

		public Transform livingBombVFX;
		public Transform weakenVFX;
		public Stat damage = new Stat(1);
		public Stat weaken = new Stat(1);
		public Stat weakenDuration = new Stat(1);
		public Stat livingBombRadius = new Stat(2);
		public Stat livingBombDamage = new Stat(30);

		public override void OnProjectileExplode(Projectile projectile)
		{
			foreach (var collider in Physics.OverlapSphere(projectile.transform.position, range.value))
			{
				// A separate modifier per collider lets each debuff remove its own instance.
				StatModifier modifier = new StatModifier(-weaken.value, StatModifierMode.Value, StatModifierTarget.Base);

				// The bomb damage is negated here because SoccerAdvancedGas applies it unchanged.
				SoccerAdvancedGas.Apply(collider, modifier, weakenDuration.value, livingBombRadius.value, -livingBombDamage.value,
					transform, weakenVFX, livingBombVFX);
				Health.Modify(collider, -damage.value, transform);
			}
		}

		public override void OnProjectileCreated(Projectile projectile)
		{
			projectile.target = null;
			// Clears the target and sends the projectile to the cannon's own output, so the
			// burst's sphere is centred on the tower.
			projectile.destination = cannon.output.position;
		}
	}
}
