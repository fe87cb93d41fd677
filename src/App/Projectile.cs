/*
 * Sets up a projectile flight: LaunchAt stores the destination and target and flags a launch, and
 * the next Update follows the target and calls Launch once. Subclasses move the object and call
 * Explode. Explode spawns the effect, plays the impact sound, notifies listeners, clears them and
 * hands the object to FastDestroy with its prefab.
 */
using UnityEngine;
using UnityEngine.Events;
using LorvaTor.Injection;

namespace App
{
	public class ProjectileEvent : UnityEvent<Projectile> {}
	
	public abstract class Projectile : MonoBehaviour
	{
		public ParticleSystem explodeVFX;
		public AudioClip shootingSound;
		public AudioClip impactSound;
		public float speed = 30;

		public ProjectileEvent onExplode = new ProjectileEvent();

		[HideInInspector]
		public Projectile prefab;
		[HideInInspector]
		public Vector3 destination;
		[HideInInspector]
		public Target target;

		[Inject(required: false)]
		protected Sound.GameSound gameSound;

		private bool readyToLaunch;
		protected bool moving;
				
		protected void Start()
		{
			// This fills gameSound; the injection is optional, so every use checks it for null.
			Injector.Inject(this);
		}
		
		public void LaunchAt(Vector3 destination, Target target = null, bool autoLaunch = true)
		{
			this.destination = destination;
			this.target = target;
		
			if (autoLaunch)
			{
				readyToLaunch = true;
			}
		}
		
		protected virtual void Launch()
		{
			moving = true;
			
			if (shootingSound != null && gameSound != null)
			{
				gameSound.Play(shootingSound, gameObject);
			}
		}
		
		protected void Update()
		{
			// A live target keeps moving the destination to its current position.
			if (target != null)
			{
				destination = target.position;
			}
			
			if (readyToLaunch)
			{
				Launch();
				readyToLaunch = false;
			}
		}

		protected void Explode()
		{
			if (explodeVFX != null)
			{
				Instantiate(explodeVFX, transform.position, Quaternion.identity);
			}
			
			if (impactSound != null && gameSound != null)
			{
				gameSound.Play(impactSound, gameObject);
			}
			
			onExplode.Invoke(this);
			// Listeners are cleared after the single Invoke, so a later Explode on this object
			// reaches only listeners added after this one.
			onExplode.RemoveAllListeners();
			moving = false;
			
			this.FastDestroy(prefab);
		}
	}
}
