using DG.Tweening;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Resource icons flying from one place to another, one after the other: one icon per unit of
	/// the amount, up to maxItems. onFirstLanded fires when the first icon arrives; the effect removes
	/// itself once the last one has. totalTime and firstLandTime are set by Spawn.
	/// </summary>
	public class ResourceEffect : MonoBehaviour
	{
		public class EffectEvent : UnityEvent<ResourceEffect> { }

		[Header("Layout")]
		public Image itemPrefab;
		public App.ResourceIcons icons;

		[Header("Timing")]
		public int maxItems = 10;
		public float flyTime = 0.7f;
		public float interval = 0.08f;
		[Tooltip("How far from the start each icon may begin")]
		public float spread = 40f;

		[ReadOnly]
		public App.Store.Resource resource;
		[ReadOnly]
		public float totalTime;
		[ReadOnly]
		public float firstLandTime;

		[Header("Events")]
		public EffectEvent onFirstLanded = new EffectEvent();

		private int landed;
		private int count;

		/// <summary>
		/// fromWorld: from is an object of the 3D scene, placed on screen through the main camera.
		/// </summary>
		public static ResourceEffect Spawn(App.Store.Resource resource, int amount, Transform from, Transform to, ResourceEffect prefab, Transform container, bool fromWorld)
		{
			var fx = Instantiate(prefab.gameObject).GetComponent<ResourceEffect>();
			fx.transform.SetParent(container, false);
			fx.gameObject.SetActive(true);

			Vector3 start = fromWorld && Camera.main != null ? Camera.main.WorldToScreenPoint(from.position) : from.position;
			fx.Play(resource, amount, start, to);
			return fx;
		}

		void Play(App.Store.Resource resource, int amount, Vector3 from, Transform to)
		{
			this.resource = resource;
			itemPrefab.gameObject.SetActive(false);

			count = Mathf.Clamp(amount, 1, maxItems);
			landed = 0;
			firstLandTime = flyTime;
			totalTime = flyTime + interval * (count - 1);

			for (int i = 0; i < count; i++)
			{
				var item = Instantiate(itemPrefab.gameObject).GetComponent<Image>();
				item.transform.SetParent(transform, false);
				item.gameObject.SetActive(true);
				if (icons != null)
					item.sprite = icons.GetIcon(resource);

				item.transform.position = from + new Vector3(Random.Range(-spread, spread), Random.Range(-spread, spread), 0);
				item.transform.DOMove(to.position, flyTime)
					.SetDelay(interval * i)
					.SetEase(Ease.InBack)
					.SetUpdate(true)
					.OnComplete(() => OnLanded(item));
			}
		}

		void OnLanded(Image item)
		{
			Destroy(item.gameObject);

			landed++;
			if (landed == 1)
				onFirstLanded.Invoke(this);

			if (landed == count)
				Destroy(gameObject);
		}
	}
}
