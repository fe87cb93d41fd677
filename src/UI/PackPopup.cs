/*
 * Awake keeps the popup hidden until SetPack has filled it: the pack icon and title, one counter
 * per currency shown only when its amount is positive, and one card per unit among the pack's
 * unique items. SetPack then brings the image in and shows the popup. OnHide runs the pack's
 * completion once, then starts the currency flights from this popup's counter icons, using the
 * amounts SetPack stored.
 */
using App;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The scene "PackPopup": the contents of a pack just opened, its currencies and its unit cards.
	/// When it closes the pack's opening is complete, and its currencies fly to the resource counters.
	/// </summary>
	public class PackPopup : BasePopupScene
	{
		public const string SCENE = "PackPopup";

		[Header("Pack")]
		public Image packImage;
		public I2.Loc.Localize title;
		public ResourceCounter soft;
		public ResourceCounter hard;
		[Tooltip("Card of a unit, cloned once per unit the pack gave")]
		public WorkshopListItem itemPrefab;

		[Inject(false)]
		private Wallet wallet;
		[Inject(false)]
		private Workshop workshop;

		private PackItem packItem;
		private int softAmount;
		private int hardAmount;

		protected override void Awake()
		{
			base.Awake();
			// Only SetPack shows the popup, so it never appears before its pack is set.
			visibility.showOnStart = false;

			if (itemPrefab != null)
				itemPrefab.gameObject.SetActive(false);
		}

		/// <summary>
		/// flyFromSource: the pack image comes from the place of from instead of popping in place.
		/// </summary>
		public void SetPack(PackItem packItem, Image from, bool flyFromSource = false, PopupBackground.BGColor color = PopupBackground.BGColor.autoDetect)
		{
			// A null workshop is taken to mean injection has not run yet; AddItem needs workshop,
			// and OnHide needs wallet.
			if (workshop == null)
				Injector.Inject(this);

			this.packItem = packItem;
			PackContents contents = packItem.contents;

			if (background != null && background.window != null)
				background.SetColor(color);

			packImage.sprite = packItem.packRef.icon;
			if (title != null)
				title.SetTerm(App.Localization.GetPack(packItem.packRef));

			// A pack without contents shows both counters hidden and no unit cards.
			softAmount = contents != null ? contents.soft : 0;
			hardAmount = contents != null ? contents.hard : 0;
			SetCounter(soft, softAmount);
			SetCounter(hard, hardAmount);

			if (contents != null && itemPrefab != null)
			{
				foreach (ScriptableObject unique in contents.uniqueItems)
				{
					UnitType unit = unique as UnitType;
					// Only unique items that are units get a card; their count comes from
					// uniqueItemsCount, so a unit given three times shows "x3".
					if (unit != null)
						AddItem(unit, contents.uniqueItemsCount[unique]);
				}
			}

			if (flyFromSource && from != null)
			{
				// The laid-out position is saved before the image jumps to the source, then the
				// image moves back to it over 0.6 s on unscaled time.
				Vector3 target = packImage.transform.position;
				packImage.transform.position = from.transform.position;
				packImage.transform.DOMove(target, 0.6f).SetEase(Ease.OutQuint).SetUpdate(true);
			}
			else
			{
				Animations.pop.PopIn(packImage.transform);
			}

			visibility.Show();
		}

		void SetCounter(ResourceCounter counter, int amount)
		{
			if (counter == null)
				return;

			counter.gameObject.SetActive(amount > 0);
			counter.value = amount;
		}

		void AddItem(UnitType unit, int count)
		{
			var item = Instantiate(itemPrefab.gameObject).GetComponent<WorkshopListItem>();
			item.transform.SetParent(itemPrefab.transform.parent, false);
			item.gameObject.SetActive(true);
			item.SetUnit(unit, workshop.UpdateState(unit));

			if (item.count != null)
				item.count.text = "x" + count;
		}

		protected override void OnHide()
		{
			base.OnHide();

			if (packItem == null)
				return;

			// packItem is cleared so a later hide neither completes the opening again nor replays
			// the flights.
			packItem.OpenComplete();
			packItem = null;

			MainResources resources = Hub.main != null ? Hub.main.resources : FindObjectOfType<MainResources>();
			if (resources == null || resources.resourceFxPrefab == null)
				return;

			// The flight passes the wallet's current amount, truncated to int, and starts at this
			// popup's counter icon.
			if (softAmount > 0 && soft != null)
				resources.Animate(Store.Resource.soft, softAmount, (int)wallet.soft, soft.icon.transform);
			if (hardAmount > 0 && hard != null)
				resources.Animate(Store.Resource.hard, hardAmount, (int)wallet.hard, hard.icon.transform);
		}
	}
}
