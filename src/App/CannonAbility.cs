/*
 * An ability that fires a Cannon at a Target within range. UseOnTarget checks the cannon and the
 * range, remembers the target and starts the shot. The projectile itself is spawned later, when
 * the animation calls OnAnimationAttackEvent. Subclasses can react to projectile creation and
 * explosion through the two virtual hooks.
 */
using LorvaTor;
using UnityEngine;

namespace App {
	public class CannonAbility : Ability {

		public Cannon cannon;
		public Projectile projectilePrefab;

		protected Target attackTarget = null;
		public Stat range = new Stat(5);

		public override float GetRange() {
			return range.value;
		}

		public override float GetSpeed() {
			// Speed follows fire rate but never drops below 1; for example, rate 5 gives 1.5 and
			// rate 2 gives 1.
			return Mathf.Max(cannon.rate.value*0.3f, 1);
		}

		public override bool UseOnTarget(Target target) {

			if (!cannon.CanShoot (target)) {
				return false;
			}

			if ((target.position - transform.position).magnitude > range.value) {
				return false;
			}

			// A remaining target means the previous shot's animation event has not yet spawned its
			// projectile, and that target is overwritten.
			if (attackTarget!=null) {
				Debug.LogWarning("Rate of fire to high for animations!");
			}
			attackTarget = target;

			cannon.Shoot ();
			return true;
		}

		public void OnAnimationAttackEvent() {
			if (attackTarget==null) {
				return;
			}

			// The projectile aims at the target's position at the moment of the event, not at the
			// time UseOnTarget was called.
			OnProjectileCreated (CreateProjectile (cannon.output.position, attackTarget.position, attackTarget));

			attackTarget = null;
		}
		
		protected Projectile CreateProjectile(Vector3 startPosition, Vector3 targetPosition, Target target = null) {

			// The projectile spawns at the muzzle with the barrel's rotation, parented to this
			// object. It keeps a reference to its prefab.
			var instance = projectilePrefab.FastInstantiate<Projectile>(startPosition, cannon.cannon.rotation, transform);
			instance.prefab = projectilePrefab;
			instance.LaunchAt (targetPosition, target, true);
			instance.onExplode.AddListener (OnProjectileExplode);

			return instance;
		}

		public virtual void OnProjectileCreated(Projectile projectile) {
		}

		public virtual void OnProjectileExplode(Projectile projectile) {
		}
	 

		void OnDrawGizmos() {

			// Range

			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position, range.value); 
		}
	}
}
