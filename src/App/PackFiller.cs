/*
 * Generates a pack's contents for one tier. Fill rolls currency and an item count within inclusive
 * ranges. Draw splits that count between towers and heroes. For each kind, GetPoolOf first picks a
 * limited set of distinct item types by weight. DrawIn then draws the item count from that set
 * with repeats allowed, and AddItem records each result in the contents.
 */
using System.Collections.Generic;
using Ether.WeightedSelector;
using UnityEngine;
using System;

namespace App {

	[System.Serializable]
	public class PackFiller {

		[Header("Currency")]
		public int minSoft;
		public int maxSoft;
		public int minHard;
		public int maxHard;

		[Header("Items")]
		public int minItems;
		public int maxItems;

		[Header("Draw variables")]
		public int maxTowerTypes = 2;
		public int maxHeroTypes = 1;

		[Range(0f,1f)]
		[Tooltip("Proportion of towers vs heroes from total items to draw, ie: 50% = 0.5, 80% of towers = 0.8f")]
		public float towerPercentage = 0.7f;

		[Tooltip("Selection of possible items/cards to draw with random weighting, see 'Edit FILLER editor to edit'")]
		public List<Selection> itemPool = new List<Selection>();

		public void Fill(Pack pack ,PackContents contents, List<ScriptableObject> exclude = null)
		{

			// The integer Random.Range excludes its maximum, so +1 makes the max inclusive: 10..20
			// can give 20.
			contents.soft = UnityEngine.Random.Range(minSoft, maxSoft + 1);
			contents.hard = UnityEngine.Random.Range(minHard, maxHard + 1);

			contents.itemCount = UnityEngine.Random.Range(minItems, maxItems + 1);
			// A negative minItems could roll below zero, so the count is clamped to 0 or more.
			contents.itemCount = (int)Mathf.Clamp(contents.itemCount, 0, float.PositiveInfinity);

			if (itemPool != null && itemPool.Count > 0)
			{
				Draw(pack, contents, exclude);
			}
			else
			{
				Debug.LogWarning("NO ITEM to draw: filler " + pack.fillers.IndexOf(this) + " in " + pack);
			}
		}

		private void Draw(Pack pack ,PackContents contents, List<ScriptableObject> exclude = null)
		{
			int itemCount = contents.itemCount;
			if (itemCount <= 0)
			{
				Debug.LogWarning("No items do draw");
				return;
			}

			int towerCount = 0;
			int heroCount = 0;

			// The rounding favours whichever kind wins the roll. For 5 items at 0.7, towers get
			// ceil(3.5) = 4 and heroes 1. Otherwise heroes get ceil(1.5) = 2 and towers 3.
			if (UnityEngine.Random.Range(0f, 1f) < towerPercentage)
			{
				towerCount = Mathf.CeilToInt(itemCount * towerPercentage);
				heroCount = itemCount - towerCount;
			}
			else
			{
				heroCount = Mathf.CeilToInt(itemCount * (1 - towerPercentage));
				towerCount = itemCount - heroCount;
			}

			List<Selection> towerPool = GetPoolOf(typeof(TowerType), maxTowerTypes, exclude);
			List<Selection> heroPool = GetPoolOf(typeof(HeroType), maxHeroTypes, exclude);

			// When a kind has no usable pool, its share moves to the other kind so that the item
			// count is still drawn.
			if (towerPool == null && towerPercentage < 1)
			{
				heroCount += towerCount;
			}

			if (heroPool == null && towerPercentage > 0)
			{
				towerCount += heroCount;
			}

			Debug.Log("Drawing "+ itemCount + " items of "+pack.id+" "+contents.tier + " with " + Mathf.RoundToInt(towerPercentage * 100) + "% of towers \nTowers:" + towerCount +
				", tower types:" + (towerPool == null?0:towerPool.Count)+"/"+maxTowerTypes+
				", Heroes:" + heroCount +
				", hero types:" + (heroPool == null?0:heroPool.Count) + "/" + maxHeroTypes);

			if (towerCount > 0 && towerPool != null)
			{
				DrawIn(towerPool, towerCount, contents);
			}

			if (heroCount > 0 && heroPool != null)
			{
				DrawIn(heroPool, heroCount, contents);
			}
		}

		private List<Selection> GetPoolOf(Type type, int uniqueItemLimit, List<ScriptableObject> exclude = null)
		{
			WeightedSelector<Selection> pool = new WeightedSelector<Selection>();

			foreach (var selection in itemPool)
			{
				if (selection.value == null) continue;
				// Matches the exact type only, so subclasses of the type are skipped.
				if (selection.value.GetType() != type) continue;
				if (exclude != null && exclude.Contains(selection.value)) continue;

				pool.Add(selection, selection.weight);
			}

			// Caps the number of distinct types at the items available. If that comes to 0, null
			// is returned and Draw treats the kind as missing.
			int poolLimit = Mathf.Min(uniqueItemLimit, pool.Items.Count);

			if (poolLimit > 0)
			{
				return pool.SelectMultiple(poolLimit);
			}

			return null;
		}

		private void DrawIn(List<Selection> selections, int count, PackContents contents)
		{
			WeightedSelector<ScriptableObject> pool = new WeightedSelector<ScriptableObject>();
			// Repeats are allowed, so 4 towers can be drawn from just 2 tower types.
			pool.Options.AllowDuplicates = true;

			foreach (var selection in selections)
			{
				if (selection.value == null) continue;
				pool.Add(selection.value, selection.weight);
			}

			var drawn = pool.SelectMultiple(count);

			foreach (var item in drawn)
			{
				AddItem(item, contents);
			}
		}

		private void AddItem(ScriptableObject item, PackContents contents)
		{
			if (item == null) return;

			contents.items.Add(item);

			if (!contents.uniqueItems.Contains(item))
			{
				contents.uniqueItems.Add(item);
				// A first occurrence starts the count at 1. Later ones increase it.
				contents.uniqueItemsCount[item] = 1;
			}
			else
			{
				contents.uniqueItemsCount[item] += 1;
			}
		}

		[Serializable]
		public class Selection
		{
			public ScriptableObject value;
			/// <summary>
			/// Relative draw weight, which defaults to 1.
			/// </summary>
			public int weight = 1;

			public Selection(ScriptableObject value = null, int weight = 1)
			{
				this.value = value;
				this.weight = weight;
			}
		}

	}

}
