/*
 * Scene decoration that removes itself after a delay. On enable it restarts its countdown and, for
 * the animation type, plays "Action". When autoDestroyDelay runs out it either destroys itself or,
 * if sinking is allowed, slides downward until it has travelled sinkDistance and then destroys
 * itself.
 */
using UnityEngine;

namespace App
{
	public class LevelAsset : MonoBehaviour
	{
		public enum LevelAssetType
		{
			ANIMATION,
			PARTICLE_FX
		}

		public LevelAssetType levelAssetType;
		public float autoDestroyDelay = 30;

		public bool allowSink;
		public float sinkDistance;
		public float sinkDuration;

		[SerializeField, Space(4)]
		private Transform transform = null;
		[SerializeField]
		private Animator animator = null;
		[SerializeField]
		private ParticleSystem particles = null;

		private bool isSinking = false;
		private Vector3 originPos;
		private float timer;

		/// <summary>
		/// Serialized references left empty in the inspector are looked up on this object; only the
		/// component matching levelAssetType is fetched.
		/// </summary>
		private void Awake ()
		{
			if (transform == null)
			{
				transform = GetComponent<Transform>();
			}
			
			if (levelAssetType == LevelAssetType.ANIMATION && animator == null)
			{
				animator = GetComponent<Animator>();
			}

			if (levelAssetType == LevelAssetType.PARTICLE_FX && particles == null)
			{
				particles = GetComponent<ParticleSystem>();
			}
		}

		private void OnEnable ()
		{
			// Re-enabling restarts the countdown and takes the sink origin from the current
			// position.
			timer = autoDestroyDelay;
			originPos = transform.position;

			if (levelAssetType == LevelAssetType.ANIMATION) animator.Play ("Action");
		}

		private void OnDisable ()
		{
			if (levelAssetType == LevelAssetType.ANIMATION) animator.Stop ();
			if (levelAssetType == LevelAssetType.PARTICLE_FX) particles.Stop (true);
		}

		private void Update ()
		{
			if (isSinking)
			{
				Sink ();
			}
			else
			{
				timer -= Time.deltaTime;

				if (timer <= 0.0f)
				{
					if (allowSink)
					{
						isSinking = true;
					}
					else
					{
						AutoDestroy ();
					}
				}
			}
		}

		private void Sink ()
		{
			// Constant speed, so the drop takes sinkDuration seconds; e.g. 2 units over 4 seconds
			// moves 0.5 units per second.
			float velocity = sinkDistance / sinkDuration;

			transform.Translate (0, -velocity * Time.deltaTime, 0);

			if (Vector3.Distance(transform.position, originPos) > sinkDistance)
			{
				AutoDestroy ();
			}
		}

		private void AutoDestroy ()
		{
			Destroy (gameObject);
		}
	}
}
