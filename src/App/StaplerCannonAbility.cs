/*
 * Speeds up the fire rate the longer the cannon stays on one target. Start attaches a rate
 * modifier. UseOnTarget resets the clock when the target changes and, when overdrive is enabled,
 * sets the modifier from a curve of time on target. Hits deal flat damage.
 */
using UnityEngine;
using UnityEngine.Events;

namespace App
{
	public class StaplerCannonAbility : StaplerCannonBaseAbility
	{
		public AnimationCurve overdriveCurve;
		
		public Stat damage = new Stat(1f);
		public Stat overdriveMax = new Stat(0f);
		public float overdriveMaxTime = 2f;
		
		/// <summary>
		/// Time when the current target was first engaged.
		/// </summary>
		private float lastTargetTime = -1f;
		private StatModifier overdriveRateModifier = new StatModifier(0, StatModifierMode.Value, StatModifierTarget.Base);

		protected new void Start()
		{
			base.Start();
			cannon.rate.AddModifier(overdriveRateModifier);
		}

		public override void OnProjectileExplode(Projectile projectile)
		{
			Health.Modify(projectile.target, -damage.value, transform);
		}

		/// <summary>
		/// A new target restarts the overdrive ramp from zero.
		/// </summary>
		private Target lastTarget;
		public override bool UseOnTarget(Target target)
		{
			if (!base.UseOnTarget(target))
				return false;
			
			if (lastTarget != target)
			{
				lastTarget = target;
				lastTargetTime = Time.time;
			}

			if (overdriveMax.value != 0)
			{
				// With a max time of 2 s and 1 s on target, the bonus is curve(0.5) ×
				// overdriveMax. It plateaus after 2 s.
				overdriveRateModifier.value =
					overdriveCurve.Evaluate(Mathf.Min(Time.time - lastTargetTime, overdriveMaxTime) / overdriveMaxTime) *
					overdriveMax.value;
				cannon.rate.UpdateValue();
				// Resetting the cooldown lets the recomputed rate apply to the next shot
				// immediately.
				cannon.ResetCooldDown();
			}
			
			return true;
		}
	}
}
