/*
 * Turns one shot into a creeping mortar barrage. When a projectile is created, it walks backward
 * along the target's lane from the target's current spot and records points spaced by the mortar
 * distance. A coroutine then fires one mortar at each point, one interval apart. Every explosion,
 * including the first shot's, deals area damage and scatters a ring of cluster bomblets, whose own
 * explosions deal a reduced area hit. The destination list is shared state: it is rebuilt on each
 * creation and read by the coroutine and the editor gizmos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace App
{
	public class FireworkAdvancedCannonAbility : CannonAbility
	{
		public ParabolaProjectile clusterPrefab;

		public Stat damage = new Stat(1f);
		public Stat damageRadius = new Stat(3f);
		public Stat clusterQuantity = new Stat(5);
		public Stat clusterDamageRatio = new Stat(0.3f);
		public Stat clusterRadius = new Stat(0.5f);
		public Stat clusterDistance = new Stat(2);
		public Stat mortarQuantity = new Stat(5);
		public Stat mortarDistance = new Stat(2);
		public Stat mortarInterval = new Stat(0.2f);

		/// <summary>
		/// Rebuilt by UpdateProjectileDestinations each time a projectile is created.
		/// </summary>
		private List<Vector3> projectileDestinations = new List<Vector3>();

		public override float GetSpeed()
		{
			return 0.5f;
		}

		public override void OnProjectileCreated(Projectile projectile)
		{
			// Requires the target to carry a LaneFollower.
			UpdateProjectileDestinations(projectile.target.GetComponent<LaneFollower>());
			StartCoroutine(LaunchProjectiles(projectile.transform.position));
		}

		private IEnumerator LaunchProjectiles(Vector3 startPosition)
		{
			foreach (var destination in projectileDestinations)
			{
				// The wait comes before each launch, so with 5 destinations and a 0.2 s interval
				// the last mortar leaves 1 s after the shot.
				yield return new WaitForSeconds(mortarInterval.value);
				CreateProjectile(startPosition, destination);
			}
		}

		private void UpdateProjectileDestinations(LaneFollower laneFollower)
		{
			projectileDestinations.Clear();

			LaneNode node = laneFollower.target;
			// Without a node to walk from, the barrage collapses to a single point at the
			// follower's position.
			if (node == null)
			{
				projectileDestinations.Add(laneFollower.transform.position);
				return;
			}

			// Rebuilds the follower's current position by stepping back from its target node along
			// the approach direction by the remaining distance.
			Vector3 last = node.transform.position - laneFollower.directionToTarget.normalized * laneFollower.distanceToTarget;
			
			for (int i=0; i<mortarQuantity.value; i++)
			{
				float distanceLeft = mortarDistance.value;

				while (true)
				{
					// Walks toward previous nodes, placing points behind the enemy along the path
					// it has already covered.
					LaneNode next = node.previous;
					// At the start of the lane, it stops early and keeps fewer points than
					// mortarQuantity.
					if (next == null)
						return;
					
					Vector3 nextPosition = next.transform.position;

					Vector3 direction = nextPosition - last;
					float distance = direction.magnitude;

					// With distanceLeft 2 and a 3-unit segment, the point lands 2 units in and the
					// node is kept, so the next point continues along the same segment. A 1.5-unit
					// segment instead leaves 0.5 to carry onto the next segment.
					if (distance > distanceLeft)
					{
						last += direction.normalized * distanceLeft;
						projectileDestinations.Add(last);

						break;
					}
							
					distanceLeft -= distance;
					last = nextPosition;
							
					node = next;
				}
			}
		}

		private void OnDrawGizmos()
		{
			foreach (var destination in projectileDestinations)
			{
				Gizmos.DrawSphere(destination, 0.2f);
			}
		}

		private float GetRandom()
		{
			return Random.Range(2f, 3f) * (Random.value < 0.5f ? 1 : -1);
		}

		public override void OnProjectileExplode(Projectile projectile)
		{
			Collider[] colliders = Physics.OverlapSphere(projectile.transform.position, damageRadius.value);
			foreach (var collider in colliders)
			{
				Health.Modify(collider, -damage.value, transform);
			}

			// Cluster count is rounded. A count of 0 skips the ring and avoids dividing by zero in
			// the angle step.
			var q = Mathf.RoundToInt(clusterQuantity.value);

			if (q != 0)
			{
				// Angular step between bomblets: 5 clusters gives 2π/5, or 72 degrees apart.
				var t = Mathf.PI * 2f / q;

				for (int i = 0; i < q; i++)
				{
					var newProjectile = clusterPrefab.FastInstantiate(projectile.transform.position, Quaternion.identity, null)
					                                 .GetComponent<ParabolaProjectile>();
					newProjectile.height = 2f;
					newProjectile.fallPart = 0.7f;
					newProjectile.prefab = clusterPrefab;
					
					newProjectile.onExplode.AddListener(OnClusterExplode);
					// Bomblets land on a circle of clusterDistance around the original
					// destination, raised 0.1 on the vertical axis.
					newProjectile.LaunchAt(
						projectile.destination +
						new Vector3(Mathf.Cos(t * i) * clusterDistance.value, 0.1f,
						            Mathf.Sin(t * i) * clusterDistance.value)
					);
					
				}
			}
		}

		public void OnClusterExplode(Projectile projectile)
		{
			Collider[] colliders = Physics.OverlapSphere(projectile.transform.position, clusterRadius.value);
			foreach (var collider in colliders)
			{
				// Each collider takes damage × ratio, e.g. 1 × 0.3 = 0.3.
				Health.Modify(collider, -clusterDamageRatio.value * damage.value, transform);
			}
		}
	}
}
