/*
 * Applies a timed movement-speed modifier to a LaneFollower. Apply keeps at most one changer on
 * each object: it adds the component on first use, and otherwise makes it swap its old modifier
 * for the new one and restart the countdown. Update counts the duration down and LateUpdate
 * removes the modifier, the effect object and the component once it reaches zero. The static
 * onEnemyApply event reports the target and the source of every successful application.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace App
{
	public class LaneFollowerSpeedChanger : MonoBehaviour
	{
		public class EnemyEvent : UnityEvent<Transform, Transform> { }

		[HideInInspector]
		public static EnemyEvent onEnemyApply = new EnemyEvent();
		
		public StatModifier modifier;
		public float duration = 1f;

		private LaneFollower laneFollower;
		private Transform vfx;

		public void Refresh(LaneFollower laneFollower, StatModifier modifier, float duration, Transform vfxPrefab = null)
		{
			// The previous modifier is removed first, so repeated applications replace the effect
			// rather than stacking it.
			if (this.modifier != null)
			{
				laneFollower.movementSpeed.RemoveModifier(this.modifier);
			}

			this.laneFollower = laneFollower;
			this.modifier = modifier;
			this.duration = duration;
			
			laneFollower.movementSpeed.AddModifier(modifier);
			
			// Only one effect object is ever created; later prefabs are ignored while one exists.
			if (vfxPrefab != null && vfx == null)
			{
				vfx = Instantiate(vfxPrefab, transform.position, Quaternion.identity);
				vfx.SetParent(transform, true);
			}
		}

		private void Update()
		{
			duration -= Time.deltaTime;
		}

		private void LateUpdate()
		{
			if(duration <= 0)
			{
				Destroy();
			}
		}

		public void Destroy()
		{
			laneFollower.movementSpeed.RemoveModifier(modifier);
			
			if (vfx != null)
			{
				Destroy(vfx.gameObject);
			}
			
			Destroy(this);
		}
		
		public static bool Apply(Component target, StatModifier modifier, float duration, Transform source = null, Transform vfxPrefab = null)
		{
			// Returns false, and does nothing, when the target is null or has no LaneFollower.
			if (target == null)
				return false;
			
			LaneFollower laneFollower = target.GetComponent<LaneFollower>();

			if (laneFollower == null)
				return false;
			
			LaneFollowerSpeedChanger changer = target.GetComponent<LaneFollowerSpeedChanger>();

			if (changer == null)
			{
				changer = target.gameObject.AddComponent<LaneFollowerSpeedChanger>();
			}

			changer.Refresh(laneFollower, modifier, duration, vfxPrefab);
			onEnemyApply.Invoke(target.transform, source);
			
			return true;
		}
	}
}
