/*
 * Spawns resource pickups when the Health on the same object dies; Start needs that Health to
 * exist. Drop makes one pickup holding the whole quantity, pops it in and makes it jump 1 unit up
 * to a random point spawnDistance away on a circle. With autoPickup it is collected on landing.
 */
using UnityEngine;
using DG.Tweening;

namespace App
{
	public class ResourceDropper : MonoBehaviour
	{
		public ResourcePickup resourcePrefab;
		public Stat amount = new Stat(3);
		public float spawnDistance = 1;
				
		private void Start()
		{
			GetComponent<Health>().onDeath.AddListener(OnDeath);
		}
		
		public void Drop(int quantity, float scale = 1, bool autoPickup = false)
		{
			// A quantity of zero or less spawns nothing, so an amount that rounds to 0 drops no
			// pickup.
			if (quantity <= 0)
				return;
			
			ResourcePickup resource = resourcePrefab.FastInstantiate(transform.position, Quaternion.identity, transform.parent);
			
			resource.StartAutoPick(quantity);
			resource.prefab = resourcePrefab;
			resource.transform.localScale = new Vector3(scale, scale, scale);
			
			float angle = Random.value * Mathf.PI * 2;
			
			Vector3 targetPosition = transform.position + new Vector3(
				Mathf.Cos(angle) * spawnDistance,
				1,
				Mathf.Sin(angle) * spawnDistance
			);
			
			UI.Animations.pop.PopIn(resource.transform);
			
			Sequence jumpSequence = resource.transform.DOJump(targetPosition, 0.8f, 1, 0.5f);
			
			if (autoPickup)
			{
				jumpSequence.OnComplete(() => 
				{
					resource.AutoPick();
				});
			}
		}
		
		private void OnDeath(Health health, Transform from = null)
		{
			Drop(Mathf.RoundToInt(amount.value));
		}
	}
}
