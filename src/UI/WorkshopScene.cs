using System;
using System.Collections.Generic;
using App;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// The hub section of the workshop: a card for every hero and every tower, showing its state (see
	/// Workshop.UpdateState) and kept up to date as items and bonuses change. A tap on a card opens the
	/// WorkshopPopup scene for its unit. A double tap on the section's menu button scrolls to the
	/// next unit that can be upgraded, unless cycleUpgradablesOnDoubleTap is off.
	/// </summary>
	public class WorkshopScene : HubSection
	{
		/// <summary>
		/// The cards of one kind of unit, under their container.
		/// </summary>
		[Serializable]
		public class UnitItems
		{
			public RectTransform container;
			[NonSerialized]
			public List<WorkshopListItem> items = new List<WorkshopListItem>();

			public WorkshopListItem GetItem(UnitType unitType)
			{
				foreach (WorkshopListItem item in items)
				{
					if (item.unitType == unitType)
						return item;
				}
				return null;
			}
		}

		[Header("Workshop")]
		[Tooltip("Template of a unit card")]
		public WorkshopListItem itemPrefab;
		public UnitItems heroes = new UnitItems();
		public UnitItems towers = new UnitItems();
		public bool cycleUpgradablesOnDoubleTap = true;

		[Inject(false)]
		private Workshop workshop;

		private List<WorkshopListItem> all = new List<WorkshopListItem>();
		private int lastUpgradable = -1;

		protected override void Start()
		{
			base.Start();

			workshop.WhenLoaded(Build);
			workshop.onItemUpdated.AddListener(UpdateItem);
			workshop.onBonusUpgraded.AddListener(UpdateItem);
		}

		void OnDestroy()
		{
			if (workshop == null)
				return;

			workshop.onLoad.RemoveListener(Build);
			workshop.onItemUpdated.RemoveListener(UpdateItem);
			workshop.onBonusUpgraded.RemoveListener(UpdateItem);
		}

		void Build()
		{
			if (all.Count == 0)
			{
				itemPrefab.gameObject.SetActive(false);

				foreach (HeroType hero in workshop.heroes.list)
					Add(heroes, hero);

				foreach (TowerType tower in workshop.towers.list)
					Add(towers, tower);
			}

			foreach (WorkshopListItem item in all)
				UpdateItem(item.unitType);
		}

		void Add(UnitItems list, UnitType unitType)
		{
			var item = Instantiate(itemPrefab.gameObject).GetComponent<WorkshopListItem>();
			item.transform.SetParent(list.container, false);
			item.name = unitType.id;
			item.gameObject.SetActive(true);
			item.unitType = unitType;
			item.onSelect = OnItemSelect;

			list.items.Add(item);
			all.Add(item);
		}

		void UpdateItem(UnitType unitType)
		{
			WorkshopListItem item = GetItem(unitType);
			if (item != null)
				item.SetUnit(unitType, workshop.UpdateState(unitType));
		}

		void OnItemSelect(WorkshopListItem item)
		{
			scenes.Push(WorkshopPopup.SCENE, delegate(SceneResult result)
			{
				(result.controller as WorkshopPopup).SetUnit(item.unitType);
			});
		}

		public WorkshopListItem GetItem(UnitType unitType)
		{
			WorkshopListItem item = heroes.GetItem(unitType);
			return item != null ? item : towers.GetItem(unitType);
		}

		public void ScrollTo(WorkshopListItem item, float duration, Ease ease)
		{
			LevelSelectMap.MapScroll.To(verticalScroll, item.transform as RectTransform, duration, ease);
		}

		public override void OnDoubleTap()
		{
			if (!cycleUpgradablesOnDoubleTap || all.Count == 0)
				return;

			for (int i = 1; i <= all.Count; i++)
			{
				int index = (lastUpgradable + i) % all.Count;
				if (workshop.UpdateState(all[index].unitType).CanUpgrade())
				{
					lastUpgradable = index;
					ScrollTo(all[index], 0.6f, Ease.InOutQuint);
					return;
				}
			}
		}
	}
}
