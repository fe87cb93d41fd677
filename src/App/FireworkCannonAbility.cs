/*
 * On explosion, damages every collider within a radius of the impact, then scatters a rounded
 * number of cluster bomblets in a jittered ring around the destination. Each bomblet deals the
 * same area damage scaled by the cluster ratio when it explodes.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace App
{
	public class FireworkCannonAbility : CannonAbility
	{
		public ParabolaProjectile clusterPrefab;

		public Stat damage = new Stat(1f);
		public Stat damageRadius = new Stat(3f);
		public Stat clusterQuantity = new Stat(5);
		public Stat clusterDamageRatio = new Stat(0.3f);
		public Stat clusterRadius = new Stat(0.5f);
		public Stat clusterDistance = new Stat(2);

		public override void OnProjectileExplode(Projectile projectile)
		{
			Collider[] colliders = Physics.OverlapSphere(projectile.transform.position, damageRadius.value);
			foreach (var collider in colliders)
			{
				Health.Modify(collider, -damage.value, transform);
			}

			// The count is rounded. Zero skips the ring, which also keeps the angle step from
			// dividing by zero.
			var q = Mathf.RoundToInt(clusterQuantity.value);

			if (q != 0)
			{
				// Angle between neighbouring bomblets, e.g. 72 degrees for 5.
				var t = Mathf.PI * 2f / q;

				for (int i = 0; i < q; i++)
				{
					var newProjectile = clusterPrefab.FastInstantiate(projectile.transform.position, Quaternion.identity, null)
					                                 .GetComponent<ParabolaProjectile>();
					newProjectile.height = 2f;
					newProjectile.fallPart = 0.7f;
					newProjectile.prefab = clusterPrefab;
					
					newProjectile.onExplode.AddListener(OnClusterExplode);
					// Each landing point is placed on a circle of clusterDistance around the
					// destination, with up to ±0.2 random jitter on each horizontal axis.
					newProjectile.LaunchAt(
						projectile.destination +
						new Vector3(Mathf.Cos(t * i) * clusterDistance.value + Random.Range(-0.2f, 0.2f), 0.1f,
						            Mathf.Sin(t * i) * clusterDistance.value + Random.Range(-0.2f, 0.2f))
					);
					
				}
			}
		}

		public void OnClusterExplode(Projectile projectile)
		{
			Collider[] colliders = Physics.OverlapSphere(projectile.transform.position, clusterRadius.value);
			foreach (var collider in colliders)
			{
				// Bomblet damage is ratio × damage, e.g. 0.3 × 1 = 0.3 to each collider in
				// clusterRadius.
				Health.Modify(collider, -clusterDamageRatio.value * damage.value, transform);
			}
		}
	}
}
