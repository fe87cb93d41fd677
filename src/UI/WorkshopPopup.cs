using App;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The scene "WorkshopPopup": one unit, its card, its stats (with a preview of the next level's
	/// gains when there is one) and the price of the next level in soft currency. The upgrade button
	/// works once the unit holds the items the next level asks: it pays the soft price, unlocks the
	/// level (Workshop.UnlockNextBonus), plays the upgrade overlay and shows the unit again.
	/// </summary>
	public class WorkshopPopup : BasePopupScene
	{
		public const string SCENE = "WorkshopPopup";

		[Header("Unit")]
		public WorkshopListItem card;
		public I2.Loc.Localize description;
		public StatsBox stats;

		[Header("Upgrade")]
		public Button upgradeButton;
		public ResourceCounter price;
		public UpgradeOverlay upgradeOverlay;

		[Inject(false)]
		private Workshop workshop;
		[Inject(false)]
		private Wallet wallet;

		[ReadOnly]
		public UnitType unitType;

		private Transform holder;

		protected override void Awake()
		{
			base.Awake();
			visibility.showOnStart = false;

			upgradeButton.onClick.AddListener(Upgrade);
		}

		public void SetUnit(UnitType unitType)
		{
			if (workshop == null)
				Injector.Inject(this);

			this.unitType = unitType;
			UnitType.UnitState state = workshop.UpdateState(unitType);

			card.SetUnit(unitType, state);
			if (description != null)
				description.SetTerm(App.Localization.GetUnitDesc(unitType));

			int softCost = workshop.GetBonusSoftCost(unitType);
			if (price != null)
			{
				price.gameObject.SetActive(softCost > 0);
				price.value = softCost;
			}
			upgradeButton.interactable = state.CanUpgrade();

			ShowStats(state.max >= 0);
			visibility.Show();
		}

		/// <summary>
		/// The stats are read from a copy of the unit's prefab, kept inactive, with the unit's
		/// bonuses applied.
		/// </summary>
		void ShowStats(bool preview)
		{
			if (holder != null)
				Destroy(holder.gameObject);
			stats.Clear();

			holder = new GameObject("WorkshopUnit").transform;
			holder.gameObject.SetActive(false);
			holder.SetParent(transform, false);

			Transform unit = Instantiate(unitType.prefab, holder).GetComponent<Transform>();
			UpgradableBonus bonus = unit.GetComponent<UpgradableBonus>();
			int level = workshop.GetBonus(unitType);
			for (int i = 0; i < level; i++)
				bonus.UpgradeBonus();

			stats.Show(unit, unitType);
			if (preview)
				stats.PreviewUpgrade();
		}

		void Upgrade()
		{
			if (unitType == null || !workshop.UpdateState(unitType).CanUpgrade())
				return;

			int softCost = workshop.GetBonusSoftCost(unitType);
			if (softCost > 0 && !wallet.Debit(softCost, Store.Currency.soft, new Wallet.UpdateReason("unit_upgrade", unitType.id)))
				return;

			upgradeButton.interactable = false;
			workshop.UnlockNextBonus(unitType);

			if (upgradeOverlay != null)
				upgradeOverlay.Init(unitType, OnUpgradeComplete);
			else
				OnUpgradeComplete();
		}

		void OnUpgradeComplete()
		{
			SetUnit(unitType);
		}
	}
}
