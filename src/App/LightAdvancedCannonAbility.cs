/*
 * Runs a continuous beam that damages its target every frame while it stays locked. A time
 * accumulator ramps a percent bonus on damage along a curve. Starting an attack resets the ramp
 * and applies a slow with no time limit. Stopping reports how long the beam lasted through a
 * static event, then removes the target's speed changer.
 */
using UnityEngine;
using UnityEngine.Events;

namespace App
{
	public class LightAdvancedCannonAbility : BeamCannonAbility
	{

		public static SlowEndEvent onSlowEnd = new SlowEndEvent();
		
		public AnimationCurve accumulatorCurve;
		public Transform slowVFXPrefab;
		
		public Stat damage = new Stat(1f);
		public Stat slow = new Stat(0.5f);
		public Stat accumulatorMax = new Stat(0f);
		public Stat accumulatorMaxTime = new Stat(3f);
		
		/// <summary>
		/// Attached to the damage stat at Start. Its value is rewritten each frame while the ramp
		/// runs.
		/// </summary>
		public StatModifier accumulatorDamageModifier = new StatModifier(0f, StatModifierMode.Percent, StatModifierTarget.Base);

		private float accumulator;
		
		private float currentDuration;
		
		private void Start()
		{
			base.Start();
			// Adding the modifier after base setup lets Update change its value without re-adding
			// it.
			damage.AddModifier(accumulatorDamageModifier);
		}
		
		private void Update()
		{
			if (target == null)
				return;
			
			// The damage is read before the ramp updates, so this frame's bonus takes effect from
			// the next frame.
			float value = damage.value;
			
			if (accumulatorMax.value > 0 && accumulator < accumulatorMaxTime.value)
			{
				accumulator += Time.deltaTime;
				// With a max time of 3 s and 1.5 s elapsed, the bonus is curve(0.5) ×
				// accumulatorMax. It stops changing once the accumulator reaches the max time.
				accumulatorDamageModifier.value = accumulatorCurve.Evaluate(Mathf.Min(accumulator, accumulatorMaxTime.value) / accumulatorMaxTime.value) * accumulatorMax.value;
				damage.UpdateValue();
			}
			
			// Scaling by deltaTime makes damage a per-second rate.
			Health.Modify(target, -value * Time.deltaTime, transform, true);
			
			currentDuration += Time.deltaTime;
		}

		protected override void OnStartAttack()
		{
			if (target == null)
				return;
			
			accumulator = 0f;
			StatModifier modifier = new StatModifier(-slow.value, StatModifierMode.Percent, StatModifierTarget.Base);
			// An infinite duration keeps the slow until OnStopAttack destroys the speed changer.
			LaneFollowerSpeedChanger.Apply(target, modifier, Mathf.Infinity, transform, slowVFXPrefab);
		}

		protected override void OnStopAttack()
		{
			// Fires even without a target, then clears the timer for the next attack.
			onSlowEnd.Invoke(currentDuration);
			currentDuration = 0;
			
			if (target == null)
				return;
			
			LaneFollowerSpeedChanger lfsc = target.GetComponent<LaneFollowerSpeedChanger>();
			if (lfsc != null)
				lfsc.Destroy();
		}
	}
	
	/// <summary>
	/// Carries the beam's active duration in seconds to listeners.
	/// </summary>
	public class SlowEndEvent : UnityEvent<float>
	{
		
	}
}
