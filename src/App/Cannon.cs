/*
 * Drives a cannon's firing state with three timers: cooldown spaces shots by 1 / rate, shoot
 * covers the length of a shot, and recharge adds ammo back over time. CanShoot must pass before
 * Shoot is called; Shoot restarts the cooldown, starts the shot and removes ammo. An ammo value of
 * -1 means unlimited and skips all ammo bookkeeping.
 */
using System;
using System.Linq;
using UnityEngine;

namespace App {
	public class Cannon : MonoBehaviour {

		public Transform cannon;  // Cannon used for shooting
		public Transform output;  // Origin of the projectile

		[Tooltip("Duration of a shoot, 0 = Instant, 5 = 5 seconds, -1 = Infinity")]
		public int shootDuration = 0;

		[Tooltip("Rate of fire. Number of shoot per seconds. 1 = 1 shoot / sec. Default 1")]
		public Stat rate = new Stat(1); // Job per seconds

		[Tooltip("Quantity of ammo. -1 = Infinity. Default Infinity")]
		public Stat ammo = new Stat(-1); // Ammo, -1 for unlimited, > 0 for limited ammo yet will recharge

		[Tooltip("Maximum of ammo. -1 = Infinity. Default Infinity")]
		public Stat ammoMaximum = new Stat(-1); // 0 = no ammo, -1 = unlimited

		[Tooltip("Quantity of charges consummed per shoot. Default 1")]
		public Stat ammoPerShoot = new Stat(1); // Number of ammo per shoot

		[Tooltip("Recharge of charge per seconds. Default 1")]
		public Stat ammoRechargeRate = new Stat(0); // Ammo per seconds

		[Tooltip("Angle in degrees between the launcher and the target to allow to shoot. Default 10 degrees")]
		[Range(0, 360)]
		public float angle = 10; // Maximum angle for allowing to shoot

		Timer cooldown = new Timer(1);
		Timer shoot = new Timer(1);
		Timer recharge = new Timer(1);

		void Start() {
			ResetCooldDown ();

			// Fix async ready vs enable
			cooldown.duration = 0;
		}

		public void ResetCooldDown() {
			if (rate.value > 0) {
				// A rate of 2 gives a 0.5 s cooldown. A rate of 0 or below stops the cooldown, and
				// CanShoot then refuses to fire.
				cooldown.duration = 1f / rate.value;
				cooldown.Start ();
			} else {
				cooldown.Stop ();
			}
		}

		void Update() {
			cooldown.Update (Time.deltaTime);
			shoot.Update (Time.deltaTime);
			RechargeAmmo ();
		}

		public bool CanShoot(Target target = null) {
			if (rate.value <= 0) { // No rate
				return false;
			}

			if (cooldown.isRunning ()) {
				return false;
			}

			if (shoot.isRunning ()) {
				return false;
			}

			// Firing is refused only when ammo is limited and below the cost of one shot.
			if (ammo.value != -1 && ammo.value < ammoPerShoot.value) { // No ammo
				return false;
			}

			if (target == null) {
				return false;
			}

			// The angle is measured between the barrel's forward direction and the direction to
			// the target, in degrees.
			if (Vector3.Angle (cannon.forward, target.position - cannon.position) > angle) { // Not in angle to shoot
				return false;
			}

			return true;
		}

		public void Shoot() {
			ResetCooldDown ();
			StartShoot ();
		}

		public void StopShoot() {
			shoot.Stop ();
		}

		void StartShoot() {
			// A negative duration becomes 100000 seconds, so the shot effectively lasts until
			// StopShoot is called.
			shoot.duration = shootDuration>=0 ? shootDuration : 100000;
			shoot.callback = StopShoot;
			shoot.Start ();

			// RemoveAmmo only deducts while the shoot timer reports running, so it must follow
			// shoot.Start.
			RemoveAmmo ();
		}

		public bool isOnCooldown() {
			return cooldown.isRunning ();
		}

		public bool isShooting() {
			return shoot.isRunning ();
		}
		
		void RechargeAmmo() {
			if (ammo.value == -1) { // Infinity
				return;
			}

			recharge.Update (Time.deltaTime);
			if (!recharge.isRunning ()) {

				// Each recharge tick adds one ammo, capped at ammoMaximum unless that is -1.
				ammo.value = Mathf.Min(ammoMaximum.value==-1 ? float.PositiveInfinity : ammoMaximum.value, ammo.value + 1);

				// With the default recharge rate of 0, this float division yields positive
				// infinity.
				recharge.duration = 1f / ammoRechargeRate.value;
				recharge.Start();
			}
		}

		void RemoveAmmo() {
			if (ammo.value == -1) { // Infinity
				return;
			}

			if (!shoot.isRunning ()) {
				return;
			}

			ammo.value -= ammoPerShoot.value;
		}
	}
}
