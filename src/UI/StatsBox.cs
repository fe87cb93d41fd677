/*
 * Builds a vertical list of stat rows for one unit and can overlay the values that unit would have
 * after an upgrade. Show clears any previous rows, records the unit and its type, and calls
 * UpdateStats. UpdateStats reads the stats, orders them by the Tower's or Hero's statsOrder,
 * creates or refreshes one row per stat through Build and Add, and resizes the scroll content.
 * PreviewUpgrade then gets the stats of an upgraded copy, or of the unit upgraded in place, and
 * adds preview values to those rows while filling statDiffs. Rows live in itemMap, keyed by stat
 * type id, or by "null" plus a running counter for divider rows.
 */
namespace UI
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.SceneManagement;
	using LorvaTor;
	using LorvaTor.Injection;
	using App;
	using I2.Loc;
	
	
	public class StatsBox : MonoBehaviour
	{
		[ReadOnly]
		public List<Stat> stats;
	
		[Tooltip("If the unit instances received are gameplay units, for UI screens should be false")]
		public bool gameplayUnits = false;
		[ReadOnly]
		public Transform unitInstance;
		[ReadOnly]
		public UnitType unitType;
		public float itemSeparationSizeRatio = .5f;
		public RectTransform rectTransform;
		
		public StatsBoxItem itemPrefab;
		public VerticalLayoutGroup container;
		[Tooltip("Controls the scrollable area")]
		public RectTransform content;
		public Image bg;
		
		/// <summary>
		/// Running counter that names divider rows "null0", "null1" and so on. It is reset to zero
		/// at the start of each Build and PreviewUpgrade pass, so the same divider gets the same
		/// key each time.
		/// </summary>
		private int whiteSpaceCount;
		[ReadOnly]
		public Dictionary<Stat, float> statDiffs = new Dictionary<Stat, float>();
		/// <summary>
		/// Workshop bonus level read in UpdateStats; PreviewUpgrade uses it as the index into the
		/// type's bonusUpgraders.
		/// </summary>
		private int bonusLevel;
		private List<Stat> orderedStats;
		
		private Dictionary<string, StatsBoxItem> itemMap = new Dictionary<string, StatsBoxItem>();
		[Inject(false)]
		private Workshop workshop;
		
		
		protected virtual void Awake ()
		{
			rectTransform = GetComponent<RectTransform>();
		}
		
		
		protected virtual void Start ()
		{
			Injector.Inject(this);
			
			// The prefab is only a template for Instantiate in Add, so it is hidden; Add activates
			// each clone.
			itemPrefab.gameObject.SetActive(false);
		}
		
		
		// Show the stats of a unit
		public void Show (Transform unitInstance, UnitType type)
		{
			// Showing the same transform again keeps the current rows. Clear sets unitInstance to
			// null, so after a Clear the same unit is rebuilt.
			if (unitInstance == this.unitInstance) return;
			
			// Show can run before Start has injected the workshop, which UpdateStats needs.
			if (workshop == null)
				Injector.Inject(this);
			
			Clear();
		
			unitType = type;
			
			this.unitInstance = unitInstance;
			UpdateStats();
		}
	
		
		// Remove all
		public void Clear ()
		{
			// stats is null until UpdateStats runs and again after a Clear, so in that state there
			// are no rows to destroy.
			if (stats == null) return;
			
			foreach (var item in itemMap.Values) {
				Destroy(item.gameObject);
			}
			
			itemMap.Clear();
			statDiffs.Clear();
			stats = null;
			unitInstance = null;
		}
		
		
		// Show the stats of the selected instance
		public void UpdateStats ()
		{
			// Needs unitInstance and unitType set first, as Show does.
			bonusLevel = workshop.GetBonus(unitType);
			
			stats = Stat.GetStats(unitInstance);
			
			// A unit without a Tower component is expected to have a Hero component. Its type's
			// statsOrder decides the row order and where null divider entries sit.
			if (unitInstance.GetComponent<Tower>() != null)
			   orderedStats = Stat.ListManipulation.CleanList(stats, unitInstance.GetComponent<Tower>().type.statsOrder);
			else
			   orderedStats = Stat.ListManipulation.CleanList(stats, unitInstance.GetComponent<Hero>().type.statsOrder);
			
			Build(orderedStats);
			UpdateSize();
			
			// Emptied so the next PreviewUpgrade, which adds each stat with Add, starts from an
			// empty map.
			statDiffs = new Dictionary<Stat, float>();
		}
		
		
		// Show the stats of the unit when upgraded
		public Transform PreviewUpgrade ()
		{
			if (unitInstance == null) return null;
			
			Transform upgradedInstance = UpgradeUnit();
			List<Stat> newStats = Stat.GetStats(upgradedInstance);
			if (this.unitInstance.GetComponent<Tower>() != null)
			   orderedStats = Stat.ListManipulation.CleanList(newStats, this.unitInstance.GetComponent<Tower>().type.statsOrder);
			else
			   orderedStats = Stat.ListManipulation.CleanList(newStats, this.unitInstance.GetComponent<Hero>().type.statsOrder);
			
			// Rows are placed by sibling position. index starts at 1 and advances past dividers,
			// existing rows and added rows. A new stat with value 0 adds no row and does not
			// advance it.
			whiteSpaceCount = 0;
			int index = 1;
			for (int i = 0; i < orderedStats.Count; i++) {
				Stat stat = orderedStats[i];
				
				if (stat == null) {
					if (!itemMap.ContainsKey("null" + whiteSpaceCount)) {
						Add (null, index);
					}
					whiteSpaceCount++;
					index++;
					continue;
				}
				
				if (itemMap.ContainsKey(stat.type.id)) {
					if (stat.value == 0) {
						index++;
						continue;
					}
					
					StatsBoxItem item = itemMap[stat.type.id];
					
					bool isPercentage = false;
					StatUpgrade statMod = null;
					// A HeroType reads its upgrade from the hero bonus table, and any other
					// unitType is cast to TowerType. Only stats with an upgrade entry at this
					// bonus level get a preview and a diff.
					if (unitType is HeroType) {
						statMod = (unitType as HeroType).bonusUpgraders[bonusLevel].GetUpgradeByType(stat.type);
					}
					else {
						statMod = (unitType as TowerType).bonusUpgraders[bonusLevel].GetUpgradeByType(stat.type);
					}

					if (statMod != null && statMod.statModifier.mode == StatModifierMode.Percent)
						isPercentage = true;
					
					if (statMod != null) {
						// The row shows the modifier, as a percent when the mode is Percent, and
						// returns the amount recorded as this stat's diff.
						float statModValue = item.AddPreview(statMod.statModifier.value, isPercentage);
						statDiffs.Add(stat, statModValue);
					}
				}
				else {
					if (stat.value == 0) continue;
					
					// A stat the current unit lacks gets a whole preview row, and its full value
					// counts as the diff.
					Add (stat, index, true);
					statDiffs.Add(stat, stat.value);
				}
				
				index++;
			}
			
			// Only gameplay units were cloned by UpgradeUnit. UI units were upgraded in place and
			// stay alive.
			if (gameplayUnits)
				Destroy(upgradedInstance.gameObject);
			
			UpdateSize();
			
			return upgradedInstance;
		}
		
		
		private Transform UpgradeUnit ()
		{
			// For UI units the shown instance itself has its bonus raised and is returned, so the
			// preview changes that object. Gameplay units are copied first, so the live unit keeps
			// its level.
			Transform rtn = unitInstance;
			
			if (gameplayUnits) {
				rtn = Instantiate(unitInstance.gameObject).GetComponent<Transform>();
				rtn.transform.position = new Vector3(0, 20, 0);
				
				// Upgrade tower levels
				Tower tower = rtn.gameObject.GetComponent<Tower>();
				if (tower != null) {
					tower.UpgradeLevel();
				}
			}
			else {
				UpgradableBonus ups = rtn.gameObject.GetComponent<UpgradableBonus>();
				ups.UpgradeBonus();
			}
			
			return rtn;
		}
		
		
		/// <summary>
		/// Stats with a value of zero or less get no row. Existing rows are refreshed in place
		/// rather than recreated.
		/// </summary>
		private void Build (List<Stat> stats)
		{
			whiteSpaceCount = 0;
			foreach (Stat stat in stats) {
				if (stat == null) {
					string key = "null" + whiteSpaceCount;
					if (!itemMap.ContainsKey(key)) {
						Add (null);
					}
					
					whiteSpaceCount++;
					continue;
				}
				if (stat.value <= 0) continue;
				
				if (itemMap.ContainsKey(stat.type.id)) {
					itemMap[stat.type.id].UpdateInfo(stat);
				}
				else {
					Add (stat);
				}
			}
		}
		
		
		// returns height
		private float Add (Stat stat, int siblingIndex = -1, bool isPreview = false) {
			
			StatsBoxItem rtn = Instantiate(itemPrefab.gameObject).GetComponent<StatsBoxItem>();
			LayoutElement layout = rtn.GetComponent<LayoutElement>();
			rtn.transform.SetParent(container.transform, false);
			rtn.gameObject.SetActive(true);
			
			if (stat == null) {
				// Add must run before whiteSpaceCount is incremented, because the divider's name
				// and key use the current value.
				rtn.gameObject.name = "null" + whiteSpaceCount;
				rtn.SetAsDivision(true);
				
				if (layout != null)
					layout.minHeight *= itemSeparationSizeRatio;
				
				itemMap.Add("null" + whiteSpaceCount, rtn);
			}
			else {
				rtn.UpdateInfo(stat, isPreview);
				itemMap.Add(stat.type.id, rtn);
			}
			
			if (siblingIndex >= 0) {
				rtn.transform.SetSiblingIndex(siblingIndex);
			}
			
			if (layout != null) {
				return layout.minHeight;
			}

			return 0;
		}
		
		
		private void UpdateSize ()
		{
			if (content == null) return;
			
			// Height is 70, plus the container's downward offset, plus one row height per row. A
			// row height is the prefab's minHeight (or 65 without a LayoutElement) plus spacing,
			// and a divider counts as itemSeparationSizeRatio of a row. For example, container y
			// -20, minHeight 65, spacing 10, four stats and one divider at .5 give 90 + 75 * 4.5 =
			// 427.5.
			float additionalHeight = 70;
			if (container != null) {
				additionalHeight += -container.transform.localPosition.y;
			}
			
			content.sizeDelta = new Vector2(content.sizeDelta.x, additionalHeight);
			
			LayoutElement layout = itemPrefab.GetComponent<LayoutElement>();
			float itemHeight = 65;
			if (layout != null) {
				itemHeight = layout.minHeight;
			}
			
			itemHeight += container.spacing;
			
			float perc = 0;
			foreach (var item in itemMap) {
				if (item.Key.Contains("null")) {
					perc += itemSeparationSizeRatio;
				}
				else {
					perc += 1;
				}
			}
			
			content.sizeDelta += new Vector2(0, itemHeight * perc);
		}
	}
}
