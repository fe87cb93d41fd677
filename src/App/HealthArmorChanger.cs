/*
 * Adds a timed armor modifier to a Health. Apply keeps one changer per source on the target, so
 * applying again from the same source replaces the modifier and restarts the timer instead of
 * stacking. When the timer runs out, the modifier, any vfx and the component itself are removed.
 */
using UnityEngine;

namespace App
{
	public class HealthArmorChanger : MonoBehaviour
	{
		public StatModifier modifier;
		public float duration = 1;
		Health health;
		Transform source, vfx;

		public void Refresh(Health health, StatModifier modifier, float duration, Transform source, Transform vfxPrefab = null)
		{
			// The old modifier is removed before the new one is added, so this changer has at most
			// one modifier on the armor.
			if (this.modifier != null) { health.armor.RemoveModifier(this.modifier); }
			this.health = health;
			this.modifier = modifier;
			this.duration = duration;
			this.source = source;
			health.armor.AddModifier(modifier);
			// The vfx is created once; later refreshes keep it. It is placed at three times the
			// target's height: a target y of 1 puts it at y 3.
			if (vfxPrefab != null && vfx == null)
			{
				Vector3 pos = GetComponent<Target>().position;
				vfx = GameObject.Instantiate(vfxPrefab, pos + new Vector3(0, pos.y * 2, 0), Quaternion.identity);
				vfx.SetParent(transform, true);
			}
		}

		void Update()
		{
			duration -= Time.deltaTime;
		}

		void LateUpdate()
		{
			// Checked in LateUpdate, after this frame's Update has lowered the timer.
			if (duration <= 0) { Destroy(); }
		}

		public void Destroy()
		{
			health.armor.RemoveModifier(modifier);
			if (vfx != null) { Destroy(vfx.gameObject); }
			Destroy(this);
		}

		public static bool Apply(Component target, StatModifier modifier, float duration, Transform source, Transform vfxPrefab = null)
		{
			if (target == null) { return false; }
			var health = target.GetComponent<Health>();
			if (health == null) { return false; }
			HealthArmorChanger changer = null;
			var changers = target.GetComponents<HealthArmorChanger>();
			foreach (var c in changers)
			{
				if (c != null && c.source == source)
				{
					changer = c;
					break;
				}
			}
			if (changer == null) { changer = target.gameObject.AddComponent<HealthArmorChanger>(); }
			changer.Refresh(health, modifier, duration, source, vfxPrefab);
			return true;
		}
	}
}
