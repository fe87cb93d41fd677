/*
 * Makes one real projectile look like a volley and gives the target a chance to drop candy on a
 * hit. At creation, it launches three decoy projectiles near the real one after short random
 * delays. The decoys have the explode handler and VFX stripped, so only the real projectile
 * damages and drops. On a hit, a seeded random roll decides whether the target's dropper fires,
 * and a static event broadcasts the dropped quantity.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;

namespace App
{
	public class BaseballAdvancedCannonAbility : CannonAbility
	{
		/// <summary>
		/// Captured from the first projectile created. Every later real projectile is given this
		/// same VFX.
		/// </summary>
		private ParticleSystem explodeVFX;

		public Stat damage = new Stat(1);
		public Stat dropChance = new Stat(1);
		public Stat dropQuantity = new Stat(1);
		public Stat dropAutoPickup = new Stat(0);
		public Stat rangeAlterator = new Stat(0);

		/// <summary>
		/// Seeded with 0 and static, so all instances share one repeatable sequence of drop rolls.
		/// </summary>
		private static System.Random random = new System.Random(0);

		public static CandyCreatedEvent onCandyCreated = new CandyCreatedEvent();

		public override void OnProjectileCreated(Projectile projectile)
		{
			if (explodeVFX == null)
				explodeVFX = projectile.explodeVFX;

			projectile.explodeVFX = explodeVFX;
			
			StartCoroutine(LaunchFakeProjectiles(projectile));
		}

		private IEnumerator LaunchFakeProjectiles(Projectile projectile)
		{
			for (int i = 0; i < 3; i++)
			{
				yield return new WaitForSeconds(Random.Range(0.01f, 0.05f));
				Projectile fake = CreateProjectile(projectile.transform.position + new Vector3(GetRandom(), GetRandom(), GetRandom()), projectile.destination, projectile.target);
				// Decoys fly to the same destination but trigger no hit logic from this ability
				// and show no explosion.
				fake.onExplode.RemoveListener(OnProjectileExplode);
				fake.explodeVFX = null;
			}
		}

		private float GetRandom()
		{
			// Each axis gets an offset of 0.3 to 0.5 with a random sign, so decoys never overlap
			// the real projectile's position.
			return Random.Range(0.3f, 0.5f) * (Random.value < 0.5f ? 1 : -1);
		}

		public override void OnProjectileExplode(Projectile projectile)
		{
			if (projectile.target == null)
				return;

			Health.Modify(projectile.target, -damage.value, transform);

			ResourceDropper resourceDropper = projectile.target.GetComponent<ResourceDropper>();
			// Drops when the chance is at least the roll, so higher chances pass more rolls.
			if (resourceDropper != null && dropChance.value >= random.Value())
			{
				// Quantity is rounded with Mathf.RoundToInt, e.g. 2.4 becomes 2. Any nonzero
				// auto-pickup stat turns auto pickup on.
				resourceDropper.Drop(Mathf.RoundToInt(dropQuantity.value), 0.5f, dropAutoPickup.value != 0f);
				onCandyCreated.Invoke(Mathf.RoundToInt(dropQuantity.value));
			}
		}

		private void Destroy()
		{
			StopAllCoroutines();
		}
	}
}
