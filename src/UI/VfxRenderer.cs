/*
 * Shows an effect that a spawner instantiates on a separate source, which this camera layer
 * displays. Awake keeps the source alive across scene loads, and OnDestroy destroys it. Show
 * chooses the Vfx, hands it to the spawner, and enables the object. Update counts down duration in
 * unscaled time, optionally fades the image out, and then asks the spawner to remove the effect.
 * The spawner's dispose callback disables the renderer when autoDisable is set.
 */
using DG.Tweening;
using LorvaTor;
using LorvaTor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class VfxRenderer : CameraLayer
	{
		//Optional
		public VfxSpawner spawner;

		public Vfx vfx;

		//Will show the effect imediatly?
		public bool showOnStart = false;

		//Current spawned object
		[ReadOnly]
		public GameObject current;

		//Rect transform
		protected RectTransform rectTransform;
		protected CameraLayer layer;


		//How much time to fadeIn
		public float fadeIn = 0;

		//How much time to fadeOut
		public float fadeOut = 0;

		//How much time to remove after fade in
		protected float removeIn = 0;

		public bool autoDisable = true;
		/// <summary>
		/// Copied into removeIn on each Show. The default -1 means the effect never expires by
		/// time.
		/// </summary>
		public float duration = -1;

		protected override void Awake()
		{
			base.Awake();

			rectTransform = GetComponent<RectTransform>();
			layer = GetComponent<CameraLayer>();
			
			// Update only runs while the component is enabled, so it is forced on here.
			enabled = true;

			//If has source, dont destroy to persist FX
			if (source != null)
			{
				// The source survives scene changes, so it has to be destroyed explicitly in
				// OnDestroy.
				DontDestroyOnLoad(source.gameObject);
			}

		}

		protected override void Start()
		{
			base.Start();

			if (showOnStart)
			{
				Show();
			}
			else if (autoDisable)
			{
				Disable();
			}

		}

		protected virtual void Update()
		{
			// Uses unscaled time, so the countdown continues during a pause. With duration 2 and
			// fadeOut 0.5, the fade starts after 2 seconds and Remove is called 0.5 seconds later.
			if (removeIn > 0)
			{
				removeIn -= Time.unscaledDeltaTime;

				if (removeIn <= 0)
				{
					if (fadeOut > 0)
					{

						image.DOKill(false);
						image.DOFade(0, fadeOut).SetEase(Ease.InQuint).OnComplete(FadeoutComplete);
					}
					else
					{
						FadeoutComplete();
					}
				}
			}

		}

		protected virtual void FadeoutComplete()
		{
			spawner.Remove();
		}

		protected virtual void OnDestroy()
		{
			//If has fx, destroy it
			//Hier since is persistent
			if (source != null)
			{
				Destroy(source.gameObject);
			}

			source = null;
		}

		protected void Disable()
		{
			// Deactivating the object alone would leave the source running, so the source is
			// switched off with it.
			gameObject.SetActive(false);

			if (source != null)
			{
				source.enabled = false;
			}
		}

		protected void Enable()
		{
			gameObject.SetActive(true);

			if (source != null)
			{
				source.enabled = true;
			}
		}


		public void ShowIn(Transform from, Vfx vfx = null, bool over = true, Vector3 offset = default(Vector3))
		{
			transform.SetParent(from.transform.parent, false);
			// Puts the renderer under from's parent and takes its sibling index from from's own
			// index, one lower when over is false.
			transform.SetSiblingIndex(from.GetSiblingIndex() + (over ? 0 : -1));

			transform.position = from.position + offset;

			Show(vfx);
		}

		public void ShowAt(Transform from, Vfx vfx = null, Vector3 offset = default(Vector3))
		{
			transform.position = from.position + offset;
			Show(vfx);
		}

        public void ShowAt(Vector3 at, Vfx vfx = null)
        {
            transform.position = at;
            Show(vfx);
        }

		public void Show(Vfx vfx = null)
		{
			// A null argument falls back to the Vfx configured on this renderer.
			if (vfx == null)
			{
				vfx = this.vfx;
			}

			
			// Either prefab is enough to pass this check.
			if (vfx.prefab == null && vfx.mobilePrefab == null)
			{
				Debug.LogError("No VFX prefab on " + gameObject.name);
				return;
			}
		
			//Initial setup
			if (source == null)
			{
				Debug.LogError("Please set RenderScene on " + gameObject.name);
				return;
			}

			// Points this renderer's camera layer at the source before anything is spawned on it.
			layer.source = source;

			if (spawner == null)
			{
				// A spawner that is not assigned is looked up on the source and then kept for
				// later calls.
				spawner = source.GetComponent<VfxSpawner>();
			}

			if (spawner != null)
			{
				spawner.Spawn(vfx, OnSpawnerDisposed);

				// Restarts the expiry countdown on each show.
				removeIn = duration;

				//FadeIn
				if (fadeIn > 0)
				{
					image.DOKill(false);
					image.color = new Color(255, 255, 255, 0);
					image.DOFade(1, fadeIn).SetEase(Ease.OutQuad).OnComplete(FadeinComplete);
				}
			}
			else
			{
				Debug.Log("No spawner found from " + gameObject.name + " or on " + source.gameObject.name);
			}

			// Runs even when no spawner was found, so the object becomes active without a spawned
			// effect.
			Enable();
		}

		protected virtual void FadeinComplete()
		{
		}

		/// <summary>
		/// Callback given to the spawner, and it only disables the renderer when autoDisable is
		/// set.
		/// </summary>
		protected void OnSpawnerDisposed()
		{
			if (autoDisable)
			{
				Disable();
			}
		}
	}
}
