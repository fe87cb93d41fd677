/*
 * Holds the player's tower and hero picks as fixed-size slot lists and saves them as id arrays
 * under the "loadout" key. Load turns stored ids back into unit assets, and Save turns slots back
 * into ids. A mission can mark the loadout temporary so its imposed picks are never saved; Revert
 * then reloads the last stored data. LoadoutList is the slot container for both towers and heroes.
 */
using System;
using System.Collections;
using UnityEngine;
using LorvaTor;
using LorvaTor.Injection;
using System.Collections.Generic;

namespace App
{
	[Serializable]
	public class LoadoutData
	{
		public string[] towers = new string[Loadout.towerCount];
		public string[] heroes = new string[Loadout.heroCount];
	}

	public class Loadout : BaseManager
	{
		public const int towerCount = 4;
		public const int heroCount = 2;
		public const string STORAGE_KEY = "loadout";

		/// <summary>
		/// Last data loaded or saved; Revert rebuilds the slots from it.
		/// </summary>
		[ReadOnly]
		public LoadoutData data;
		[ReadOnly]
		public bool forceAvailable = false;

		[Header("Data source")]
		public TowerList allTowers;
		public HeroList allHeroes;

		public LoadoutList<TowerType> towers = new LoadoutList<TowerType>();
		public LoadoutList<HeroType> heroes = new LoadoutList<HeroType>();

		private bool temporary = false;

		/// <summary>
		/// Slot counts come from towerCount and heroCount, so the lists have 4 and 2 slots,
		/// matching LoadoutData's arrays.
		/// </summary>
		private void Awake()
		{
			this.storageKey = STORAGE_KEY;
			towers.Init (towerCount, allTowers);
			heroes.Init (heroCount, allHeroes);

			this.temporary = false;
			this.forceAvailable = false;
		}
			
		// Load ------------------------------------
		override protected void Load () {
			base.Load ();

			data = storage.Get<LoadoutData> (STORAGE_KEY);
			Load (data);

			LoadComplete ();
		}

		private void Load (LoadoutData data)
		{
			// Missing save data leaves every slot empty.
			if (data == null) {
				towers.Clear ();
				heroes.Clear ();
				return;
			}
			this.towers.Load (data.towers);
			this.heroes.Load (data.heroes);
		}
			
		// Save ------------------------------------
		override public void Save() {
			if (temporary) {
				Debug.LogError ("Cannot save a temporary loadout");
				return;
			}
			this.data = GetLoadoutData ();
			storage.Set<LoadoutData> (STORAGE_KEY, this.data);
		}
		
		private LoadoutData GetLoadoutData ()
		{
			var data = new LoadoutData ();
			towers.Save (data.towers);
			heroes.Save (data.heroes);
			return data;
		}
			
		// Check ------------------------------------
		public bool HasHero ()
		{
			foreach (HeroType hero in this.heroes) {
				if (hero != null) return true;
			}
			return false;
		}
			
		public void SetTemporary ()
		{
			temporary = true;
		}
		public bool IsTemporary ()
		{
			return temporary;
		}
		public void Revert ()
		{
			forceAvailable = false;
			temporary = false;
			Load (data);
		}
	}

	public class LoadoutList<T> : IEnumerable where T : UnitType
	{
		private List<T> list;
		private BaseUnitList<T> all;
		private int size;

		IEnumerator IEnumerable.GetEnumerator(){
			return list.GetEnumerator();
		}

		public void Init (int size, BaseUnitList<T> allUnits)
		{
			this.size = size;
			this.all = allUnits;
			// Pre-filled with nulls so every index below size exists and Set can write by index.
			list = new List<T> (size);
			while(size-- > 0) list.Add (null);
		}

		/// <summary>
		/// ids must hold at least size entries; each id is resolved through the unit list's GetById
		/// into slot i.
		/// </summary>
		public void Load (string[] ids)
		{
			string id;
			for(var i = 0; i < size; i++)
			{
				id = ids[i];
				Set (i, all.GetById (id));
			}
		}

		public void Save (string[] ids)
		{
			T unit;
			for(var i = 0; i < size; i++)
			{
				unit = list [i];
				if (unit == null) {
					ids [i] = null;
					continue;
				}
				ids [i] = unit.id;
			}
		}

		public void Clear() {
			int i = size;
			while(i-- > 0) list[i] = null;
		}

		public bool IsEmpty ()
		{
			foreach (T unit in list) {
				if (unit != null) {
					return false;
				}
			}
			return true;
		}

		public T Set(int index, T unit) {
			list[index] = unit;
			return unit;
		}

		/// <summary>
		/// Clears first, then copies items in order up to size; extra items are ignored and null
		/// leaves all slots empty.
		/// </summary>
		public void Set(List<T> items) {
			Clear ();
			if (items == null)
				return;
			var count = 0;
			foreach (T u in items) {
				if (count >= size)
					break;
				Set (count, u);
				count++;
			}
		}

		/// <summary>
		/// Fills empty slots in order from selections, defaulting to the unlocked units the unit
		/// list returns for the current picks. Each used unit is marked new and removed from
		/// selections. It iterates a copy because Set writes into the list during the loop; e.g.
		/// slots [A, empty, B, empty] with [C, D, E] become [A, C, B, D].
		/// </summary>
		public void Fill(List<T> selections = null) {
			if (selections == null) selections = all.GetUnlocked(list);
			var index = 0;
			foreach (T unit in list.ToArray()) {
				if (selections.Count == 0) break;
				if (unit == null) {
					selections[0].state.isNew = true;
					Set (index, selections[0]);
					selections.Remove (list[index]);
				}
				index++;
			}
		}

		public List<T> GetList () {
			return list;
		}

		public T this[int index] { 
			get { return list[index]; }
			set { Set(index, value); }
		}
	}
}
