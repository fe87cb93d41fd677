/*
 * Alternates shots between several barrels on one tower. Start clones the tower's animator
 * override so changes stay local, and builds a clip table for each barrel that swaps clips
 * containing "shoot" for that barrel's animation. Each created projectile plays the current
 * barrel's VFX, advances to the next barrel round-robin, and points the cannon's output and the
 * animator clips at it.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace App
{
	[System.Serializable]
	public class CannonParameters
	{
		public Transform output;
		public ParticleSystem vfx;
		public AnimationClip animation;
		/// <summary>
		/// Filled in by Start from the cloned controller's clip list.
		/// </summary>
		[HideInInspector] public AnimationClipPair[] animationClipPairs;
	}

	
	public class StaplerCannonBaseAbility : CannonAbility
	{
		public TowerState state;
		public CannonParameters[] cannons;

		private AnimatorOverrideController animatorOverride;

		private int cannonIndex;

		protected new void Start()
		{
			// Cloning keeps the clip swaps in OnProjectileCreated from touching the shared
			// controller asset.
			state.towerAnimator.runtimeAnimatorController = animatorOverride =
				Instantiate(state.towerAnimator.runtimeAnimatorController as AnimatorOverrideController);

			foreach (var parameters in cannons)
			{
				var count = animatorOverride.clips.Length;
				parameters.animationClipPairs = new AnimationClipPair[count];

				for (int i = 0; i < count; i++)
				{
					AnimationClipPair pair = new AnimationClipPair();
					AnimationClip clip = animatorOverride.clips[i].overrideClip;
					pair.originalClip = animatorOverride.clips[i].originalClip;
					// Only clips whose name contains "shoot" are replaced. All other slots keep
					// their current override, so every clip must be assigned.
					pair.overrideClip = clip.name.IndexOf("shoot") != -1 ? parameters.animation : clip;
					parameters.animationClipPairs[i] = pair;
				}
			}
		}

		public override void OnProjectileCreated(Projectile projectile)
		{
			cannons[cannonIndex].vfx.Play();
			// With two barrels, the index cycles 0, 1, 0. The VFX plays on the barrel that just
			// fired before the switch.
			cannonIndex = (cannonIndex + 1) % cannons.Length;
			var parameters = cannons[cannonIndex];
			cannon.output = parameters.output;
			animatorOverride.clips = parameters.animationClipPairs;
		}
	}
}
