/*
 * Puts a lingering aura on a target that periodically applies damage to the colliders around it,
 * excluding itself. Refresh splits the total damage evenly over duration ÷ frequency ticks and
 * restarts the coroutine. The coroutine removes the component after the last tick. Apply adds the
 * component, or replaces an existing one only when the new total is not below the damage still
 * pending, and raises a static event when it succeeds.
 */
using System;
using System.Collections;
using UnityEngine;
using App;
using Random = UnityEngine.Random;

namespace App
{
	public class StinkEffect : MonoBehaviour
	{
		private int occurences;
		private float damagePerOccurence;

		[HideInInspector]
		public static EnemyEvent onEnemyApply = new EnemyEvent();
		
		public Transform source;
		public Transform vfxPrefab;
		public float damage = 1f;
		public float duration = 1f;
		public float frequency = 1f;
		public float radius = 1f;

		public void Refresh(float duration, float frequency, float radius, float damage,
		                    Transform source = null, Transform vfxPrefab = null)
		{
			StopAllCoroutines();

			this.source = source;
			this.damage = damage;
			this.frequency = frequency;
			this.radius = radius;
			this.duration = duration;
			this.vfxPrefab = vfxPrefab;
			
			// A 2 s duration with a 1 s frequency gives 2 ticks. A total of -1 then applies -0.5
			// per tick.
			occurences = Mathf.RoundToInt(duration / frequency);
			damagePerOccurence = damage / occurences;
			
			StartCoroutine(Run());
		}

		private IEnumerator Run()
		{
			while (occurences > 0)
			{
				// The wait comes before each tick, so the first hit lands one frequency after
				// applying.
				yield return new WaitForSeconds(frequency);

				foreach (var collider in Physics.OverlapSphere(transform.position, radius))
				{
					if (collider.transform == transform)
						continue;
					
					// VFX is spawned only on colliders whose health actually changed.
					if (!Health.Modify(collider, damagePerOccurence, transform))
						continue;
					
					if (vfxPrefab == null)
						continue;

					var target = collider.GetComponent<Target>();

					if (target == null)
						continue;

					var vfx = Instantiate(vfxPrefab, target.position, Quaternion.identity);
					vfx.SetParent(target.transform, true);
				}
				
				occurences--;
			}

			// Removes just this component once all ticks are spent.
			Destroy(this);
		}

		public float GetDamageLeft()
		{
			// Total not yet applied, e.g. 1 tick left × -0.5 gives -0.5.
			return occurences * damagePerOccurence;
		}

		public void OnDestroy()
		{
			StopAllCoroutines();
		}

		public static bool Apply(Component target, float duration, float frequency, float radius, float damage, 
		                         Transform source = null, Transform vfxPrefab = null)
		{
			if (target == null)
				return false;

			var component = target.GetComponent<StinkEffect>();

			if (component == null)
			{
				component = target.gameObject.AddComponent<StinkEffect>();
			}
			else 
			{
				// Amounts are negative for damage, so pending -4 against a new -2 rejects the new
				// effect, while pending -2 against a new -4 replaces it.
				if (component.GetDamageLeft() < damage)
					return false;
			}
			
			component.Refresh(duration, frequency, radius, damage, source, vfxPrefab);
			
			// Raised only after a successful apply.
			onEnemyApply.Invoke(target.transform, source);
			
			return true;
		}
	}
}
