using System.Collections.Generic;
using App;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// The hub section of the pack slots: one PackListItem per slot of the pack manager. A tap on an
	/// idle pack starts unlocking it, on a waiting one offers to speed it up for hard currency (the
	/// ShopPopup scene), on a ready one opens it and shows its contents (the PackPopup scene). The
	/// slots follow the manager: packs added, opened, or loaded again.
	/// </summary>
	public class Packs : HubSection
	{
		public const int SECTION_INDEX = 1;

		[Header("Packs")]
		[Tooltip("Template of a slot, cloned once per slot")]
		public PackListItem itemPrefab;
		public ConnectionCallout connectionCalloutPrefab;

		[Inject(false)]
		private PackManager packManager;

		private List<PackListItem> items = new List<PackListItem>();

		protected override void Start()
		{
			base.Start();

			packManager.WhenLoaded(Refresh);
			packManager.onAddPackItem.AddListener(OnPacksChange);
			packManager.onAmountChange.AddListener(OnPacksChange);
		}

		void OnDestroy()
		{
			if (packManager == null)
				return;

			packManager.onLoad.RemoveListener(Refresh);
			packManager.onAddPackItem.RemoveListener(OnPacksChange);
			packManager.onAmountChange.RemoveListener(OnPacksChange);
		}

		/// <summary>
		/// The pack of the highest tier, the first slot on a tie; null when every slot is empty.
		/// </summary>
		public PackListItem GetBestPackItem()
		{
			PackListItem best = null;

			foreach (PackListItem item in items)
			{
				if (item.packItem != null && (best == null || item.packItem.tier > best.packItem.tier))
					best = item;
			}

			return best;
		}

		void OnPacksChange(PackItem packItem)
		{
			Refresh();
		}

		void Refresh()
		{
			if (!packManager.isLoaded)
				return;

			while (items.Count < packManager.packSlots)
				items.Add(AddSlot(items.Count));

			for (int slot = 0; slot < items.Count; slot++)
				items[slot].SetPackItem(packManager.GetPackItemBySlot(slot));
		}

		PackListItem AddSlot(int slot)
		{
			itemPrefab.gameObject.SetActive(false);

			var item = Instantiate(itemPrefab.gameObject).GetComponent<PackListItem>();
			item.transform.SetParent(itemPrefab.transform.parent, false);
			item.name = "PackSlot" + slot;
			item.slot = slot;
			item.onAction = OnItemAction;
			item.gameObject.SetActive(true);
			return item;
		}

		void OnItemAction(BaseListItem listItem)
		{
			PackListItem item = listItem as PackListItem;
			if (item.packItem == null)
				return;

			switch (item.status)
			{
				case BaseListItem.Status.IDLE:
					if (packManager.Unlock(item.packItem) == null)
					{
						if (!packManager.IsInValidState())
							ConnectionCallout.SpawnNoConnection(connectionCalloutPrefab, transform);
						else
							Animations.feedback.Error(item.transform);
					}
					break;

				case BaseListItem.Status.WAITING:
					scenes.Push(ShopPopup.SCENE, delegate(SceneResult result)
					{
						ShopPopup popup = result.controller as ShopPopup;
						popup.SetItem(item, OnConfirmAccelerate);
						popup.SetPrice(item.packItem.GetAcceleratePrice());
					});
					break;

				case BaseListItem.Status.READY:
					Open(item);
					break;
			}

			item.UpdateStatus();
		}

		void OnConfirmAccelerate(BaseListItem listItem)
		{
			PackListItem item = listItem as PackListItem;

			packManager.Accelerate(item.packItem, delegate(PackItem packItem, bool success, StoreTransaction transaction)
			{
				item.UpdateStatus();
				if (success)
					Open(item);
			});
		}

		void Open(PackListItem item)
		{
			if (!packManager.CanOpen(item.packItem, true))
				return;

			if (Hub.main != null)
				Hub.main.resources.LockAll(true);

			PackItem packItem = packManager.Open(item.packItem);

			scenes.Push(PackPopup.SCENE, delegate(SceneResult result)
			{
				PackPopup popup = result.controller as PackPopup;
				popup.SetPack(packItem, item.image, false);
				popup.visibility.onHide += () =>
				{
					if (Hub.main != null)
						Hub.main.resources.LockAll(false);
				};
			});
		}
	}
}
