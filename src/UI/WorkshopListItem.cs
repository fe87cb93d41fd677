using App;
using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The card of a unit: its icon, name, level (bonus + 1), items held against the price of the
	/// next level, whether it is locked and whether it can be upgraded. Without a unit it is an empty
	/// card. Its button raises onSelect.
	/// </summary>
	public class WorkshopListItem : MonoBehaviour
	{
		[Header("Layout")]
		public Button button;
		public Image icon;
		public I2.Loc.Localize title;
		public Text level;
		public Text count;
		public GameObject locked;
		public GameObject upgradeable;

		[ReadOnly]
		public UnitType unitType;

		public UnityAction<WorkshopListItem> onSelect;

		void Awake()
		{
			if (button != null)
				button.onClick.AddListener(OnClick);
		}

		void OnClick()
		{
			if (onSelect != null)
				onSelect(this);
		}

		public void SetUnit(UnitType unitType, UnitType.UnitState state)
		{
			this.unitType = unitType;
			bool hasUnit = unitType != null && state != null;

			if (icon != null)
			{
				icon.enabled = hasUnit;
				if (hasUnit)
					icon.sprite = unitType.icon;
			}

			if (title != null && hasUnit)
				title.SetTerm(App.Localization.GetUnit(unitType));

			if (level != null)
				level.text = hasUnit ? (state.level + 1).ToString() : string.Empty;

			if (count != null)
				count.text = !hasUnit ? string.Empty : state.max >= 0 ? state.count + "/" + state.max : state.count.ToString();

			if (locked != null)
				locked.SetActive(hasUnit && state.IsLocked());

			if (upgradeable != null)
				upgradeable.SetActive(hasUnit && state.CanUpgrade());
		}
	}
}
