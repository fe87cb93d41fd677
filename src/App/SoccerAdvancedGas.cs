/*
 * Tracks a timed armor debuff on an enemy that makes it explode on death. Apply finds or adds one
 * component per source and calls Refresh, which swaps in the new armor modifier, death listener
 * and settings. Update counts the duration down, and LateUpdate removes the debuff when it runs
 * out. If the enemy dies while debuffed, OnDeath spawns the bomb VFX and, after a 0.3 s delay,
 * applies the bomb amount to every other collider in the radius.
 */
using UnityEngine;
using UnityEngine.Events;

namespace App
{
	public class SoccerAdvancedGas : MonoBehaviour
	{

		public StatModifier modifier;
		public float duration = 1f;
		public float bombRadius = 1f;
		public float bombDamage = 1f;

		private Health health;
		private Transform source;
		private Transform vfx;
		private Transform bombVfxPrefab;

		public void Refresh(Health health, StatModifier modifier, float duration, float bombRadius, float bombDamage, Transform source, Transform vfxPrefab = null, Transform bombVfxPrefab = null)
		{
			// On a refresh of an existing debuff, the previous modifier and listener are removed
			// first so they do not stack.
			if (this.modifier != null)
			{
				health.armor.RemoveModifier(this.modifier);
				health.onDeath.RemoveListener(OnDeath);
			}

			this.health = health;
			this.modifier = modifier;
			this.duration = duration;
			this.bombRadius = bombRadius;
			this.bombDamage = bombDamage;
			this.bombVfxPrefab = bombVfxPrefab;
			this.source = source;
			
			health.armor.AddModifier(modifier);
			health.onDeath.AddListener(OnDeath);
			
			// The debuff VFX is spawned only once per component and parented so it follows the
			// enemy.
			if (vfxPrefab != null && vfx == null)
			{
				var position = GetComponent<Target>().position;
				vfx = Instantiate(vfxPrefab, position, Quaternion.identity);
				vfx.SetParent(transform, true);
			}
		}
		
		private void Update()
		{
			duration -= Time.deltaTime;
		}

		private void LateUpdate()
		{
			// The check runs after Update's countdown, so expiry is handled in the same frame.
			if (duration <= 0)
				Destroy();
		}
		
		private void OnDeath(Health health, Transform from)
		{
			// A bomb amount of 0 disables the death explosion.
			if (bombDamage == 0)
				return;
			
			var target = GetComponent<Target>();
			
			if (target == null)
				return;
			
			Instantiate(bombVfxPrefab, target.position, Quaternion.identity);
			
			var selfTransform = transform;
			
			foreach (var collider in Physics.OverlapSphere(transform.position, bombRadius))
			{
				var targetTransform = collider.transform;
				// Skips the dying enemy itself.
				if (targetTransform == selfTransform)
					continue;

				// The amount is applied as given, so callers pass it negated to deal damage. The
				// 0.3 s delay is tied to the target's transform.
				UI.Animations.DelayCallTo(() =>
				{
					Health.Modify(targetTransform, bombDamage, source);
				}, 0.3f, targetTransform);
				
			}
		}

		public void Destroy()
		{
			// Removing the armor modifier first restores the enemy's armor before the component
			// goes away.
			health.armor.RemoveModifier(modifier);

			if (vfx != null)
				Object.Destroy(vfx.gameObject);
			// Destroys only this component, not the enemy's GameObject.
			Object.Destroy(this);
		}

		public static bool Apply(Component target, StatModifier modifier, float duration, float bombRadius, float bombDamage, Transform source, Transform vfxPrefab = null, Transform bombVfxPrefab = null)
		{
			if (target == null)
				return false;

			Health health = target.GetComponent<Health>();
			
			if (health == null)
				return false;

			SoccerAdvancedGas gas = null;
			var gases = target.GetComponents<SoccerAdvancedGas>();
			// One debuff exists per source, so different sources each keep their own component on
			// the same enemy.
			foreach (var otherGas in gases)
			{
				if (otherGas != null && otherGas.source == source)
				{
					gas = otherGas;
					break;
				}
			}
			
			if (gas == null)
			{
				gas = target.gameObject.AddComponent<SoccerAdvancedGas>();
			}
			
			gas.Refresh(health, modifier, duration, bombRadius, bombDamage, source, vfxPrefab, bombVfxPrefab);
			
			return true;
		}
	}
}
