/*
 * Keeps each hero's and tower's item count and bonus level in one WorkshopState, which is read
 * from and written to storage under the workshop key. AddItem adds items, and UnlockNextBonus
 * spends them at the price of the next level. That price is taken from the hero or tower cost
 * table, indexed by the unit's current bonus. UpdateState copies level, item count and next cost
 * into the unit's own state object, and the upgrade check, ranking and player-level methods call
 * it first so they read current values. Load must have run before the other members, since items
 * and bonuses read the state directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTor;
using LorvaTor.Injection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

namespace App {

    public class Workshop : BaseManager {
        public const string STORAGE_KEY = "workshop";
        public const int SECTION_INDEX = 3;
        /// <summary>
        /// Used here only in UnlockAll's default level, (2 + 1) * (2 + 1) = 9.
        /// </summary>
        public const int BONUS_MAX = 2;

        public TowerList towers;
        public HeroList heroes;
        public UnitType[] unlockAtStart;
        public List<BonusCost> towerBonusCosts;
        public List<BonusCost> heroBonusCosts;

        public List<UnitType> units = new List<UnitType>();

        /// <summary>
        /// When not -1, GetBonus returns this value for every tower instead of its saved bonus, so
        /// costs and states derived from the bonus follow it too.
        /// </summary>
        public int overrideTowersBonus = -1;
        /// <summary>
        /// Same as the tower override, but for heroes.
        /// </summary>
        public int overrideHeroesBonus = -1;

        [ReadOnly]
        WorkshopState state;

        [Header("Events")]
        public WorkshopEvent onBonusUpgraded = new WorkshopEvent();
        public WorkshopEvent onItemUpdated = new WorkshopEvent();

        [Inject(false)]
        public GameAnalytics analytic;

        public Dictionary<string, int> items {
            get {
                return state.items;
            }
        }

        public Dictionary<string, int> bonuses {
            get {
                return state.bonuses;
            }
        }

        public class WorkshopEvent : UnityEvent<UnitType> { }

        /// <summary>
        /// Fills units with heroes before towers, and GetUnitWithFullItems and UnlockAll walk it in
        /// that order.
        /// </summary>
        void Awake() {
            storageKey = STORAGE_KEY;
            units.AddRange(heroes.list.ToArray());
            units.AddRange(towers.list.ToArray());
        }

        public UnitType.UnitState UpdateState(UnitType type) {
            if (type.state == null) {
                type.state = new UnitType.UnitState();
            }

            var s = type.state;

            s.level = GetBonus(type);
            s.count = GetItem(type);
            s.max = GetBonusItemCost(type);

            return s;
        }

        public void AddItem(UnitType type, int amount) {
            UpdateItem(type, amount);
        }

        /// <summary>
        /// Adds amount to the stored count, starting from zero when the unit has no entry, and a
        /// negative amount spends items. Callers that make several changes pass save as false and
        /// save once at the end, while the item event fires either way.
        /// </summary>
        void UpdateItem(UnitType type, int amount, bool save = true) {
            int currentCount = 0;
            items.TryGetValue(type.id, out currentCount);
            currentCount += amount;
            items[type.id] = currentCount;
            if (save)
                Save();
            onItemUpdated.Invoke(type);
        }

        public int GetItem(UnitType type) {
            int currentCount = 0;
            items.TryGetValue(type.id, out currentCount);
            return currentCount;
        }

        /// <summary>
        /// The next level's price is the table entry at the current bonus, so bonus 0 reads the
        /// first cost. At or past the end of the table, or for a unit that is neither hero nor
        /// tower, it returns -1.
        /// </summary>
        public int GetBonusItemCost(UnitType type) {
            int currentBonus = GetBonus(type);

            if (type is HeroType && currentBonus < heroBonusCosts.Count) {
                return heroBonusCosts[currentBonus].items;
            } else if (type is TowerType && currentBonus < towerBonusCosts.Count) {
                return towerBonusCosts[currentBonus].items;
            } else {
                return -1;
            }
        }

        public int GetBonusSoftCost(UnitType type) {
            int currentBonus = GetBonus(type);

            if (type is HeroType && currentBonus < heroBonusCosts.Count) {
                return heroBonusCosts[currentBonus].soft;
            } else if (type is TowerType && currentBonus < towerBonusCosts.Count) {
                return towerBonusCosts[currentBonus].soft;
            } else {
                return -1;
            }
        }

        /// <summary>
        /// A cost of -1 means use the table price. If that price is also -1 or is 0, no items are
        /// taken, but the bonus still rises by one. Items change without saving so that one save
        /// follows the stored level.
        /// </summary>
        public void UnlockNextBonus(UnitType type, int cost = -1) {
            if (cost == -1) {
                cost = GetBonusItemCost(type);
            }

            if (cost > 0) {
                UpdateItem(type, -cost, false);
            }

            int currentBonus = 0;
            bonuses.TryGetValue(type.id, out currentBonus);
            currentBonus++;
            bonuses[type.id] = currentBonus;

            onBonusUpgraded.Invoke(type);
            Save();
            // Reports currentBonus + 1, so an upgrade from 0 to 1 reports 2.
            analytic.UnitUpgradeBonus(type, currentBonus + 1);
        }

        /// <summary>
        /// Lowers the saved bonus by one and returns at zero, so the stored level stays at zero or
        /// above.
        /// </summary>
        public void RemoveBonus(UnitType type) {
            int currentBonus = 0;
            bonuses.TryGetValue(type.id, out currentBonus);
            if (currentBonus == 0) {
                return;
            }

            currentBonus--;
            bonuses[type.id] = currentBonus;

            onBonusUpgraded.Invoke(type);
            Save();
        }

        public int GetBonus(UnitType type) {
            if (type is HeroType && overrideHeroesBonus != -1) {
                return overrideHeroesBonus;
            } else if (type is TowerType && overrideTowersBonus != -1) {
                return overrideTowersBonus;
            }

            int currentBonus = 0;
            bonuses.TryGetValue(type.id, out currentBonus);
            return currentBonus;
        }

        /// <summary>
        /// Returns first available type that can be upgraded, or null otherwise
        /// </summary>
        public UnitType GetFirstUpgradeable() {
            UnitType.UnitState state;

            // Heroes are checked before towers, so an upgradeable hero is returned ahead of any
            // tower.
            foreach (var type in heroes.list) {
                state = UpdateState(type);
                if (state.CanUpgrade()) {
                    return type;
                }
            }

            foreach (var type in towers.list) {
                state = UpdateState(type);
                if (state.CanUpgrade()) {
                    return type;
                }
            }

            return null;
        }

        /// <summary>
        /// Picks up to amount unlocked units of kind T, one pass per pick, each pass taking the
        /// highest-level unit not yet chosen. The comparison is strict, so ties go to the earlier
        /// unit in the list. A T other than TowerType or HeroType returns null.
        /// </summary>
        public List<UnitType> GetBestUnits<T>(int amount) where T : UnitType {
            var result = new List<UnitType>();

            // This local hides the units field and holds only one kind of unit.
            List<UnitType> units = null;
            if (typeof(T) == typeof(TowerType)) {
                units = towers.list.Cast<UnitType>().ToList();
            } else if (typeof(T) == typeof(HeroType)) {
                units = heroes.list.Cast<UnitType>().ToList();
            } else {
                return null;
            }

            for (int i = 0; i < amount; i++) {
                if (i >= units.Count)
                    break;

                UnitType unitWithMaxLevel = null;
                foreach (var type in units) {
                    var unitState = UpdateState(type);
                    if (result.Contains(type) || unitState.IsLocked())
                        continue;

                    // UpdateState already filled unitWithMaxLevel.state in this same pass, so its
                    // level is current.
                    if (unitWithMaxLevel == null || unitState.level > unitWithMaxLevel.state.level)
                        unitWithMaxLevel = type;
                }

                if (unitWithMaxLevel != null) {
                    result.Add(unitWithMaxLevel);
                }
            }

            return result;
        }

        /// <summary>
        /// Lists units whose held items already cover every level from their current bonus to the
        /// end of their cost table.
        /// </summary>
        public List<UnitType> GetUnitWithFullItems() {
            var result = new List<UnitType>();

            foreach (var type in units) {
                var remaining = GetTotalRemainingItemCost(type, GetBonus(type));
                if (remaining <= 0) {
                    result.Add(type);
                }
            }

            return result;
        }

        /// <summary>
        /// Sums item costs from index from to the end of the table and subtracts the items held,
        /// using the tower table for anything that is not a hero. Tower costs 5, 10 and 20 with
        /// from 1 and 12 items held give 30 - 12 = 18, and a negative result is a surplus.
        /// </summary>
        public int GetTotalRemainingItemCost(UnitType type, int from) {
            int items = 0;

            List<BonusCost> costs = null;
            if (type is HeroType) {
                costs = heroBonusCosts;
            } else {
                costs = towerBonusCosts;
            }

            for (int i = from; i < costs.Count; i++) {
                items += costs[i].items;
            }

            return items - GetItem(type);
        }

        /// <summary>
        /// Adds level + 1 for each of the two best heroes and four best towers, and locked units
        /// are never picked, so they add nothing. Heroes at bonus 2 and 1 and towers at 2, 1, 0 and
        /// 0 give 3 + 2 + 3 + 2 + 1 + 1 = 12.
        /// </summary>
        public int GetPlayerLevel() {
            var bestHeroes = GetBestUnits<HeroType>(2);
            var bestTowers = GetBestUnits<TowerType>(4);

            int level = 0;
            foreach (var h in bestHeroes) {
                level += h.state.level + 1;
            }

            foreach (var t in bestTowers) {
                level += t.state.level + 1;
            }

            return level;
        }

        public void UpdateStates() {
            foreach (var tower in towers.list) {
                UpdateState(tower);
            }

            foreach (var hero in heroes.list) {
                UpdateState(hero);
            }
        }

        /// <summary>
        /// Moves each unit's saved bonus one step at a time until it matches level, then clears its
        /// items. Passing -1 resets to level 0 and gives one item only to the unlockAtStart units.
        /// Passing 0 gives every unit one item, and any other level leaves all counts at zero.
        /// </summary>
        public void UnlockAll(int level = (BONUS_MAX + 1) * (BONUS_MAX + 1)) {
            var lockOnly = level == -1;
            level = Mathf.Max(0, level);

            foreach (UnitType unit in units) {
                int currentLevel = 0;
                bonuses.TryGetValue(unit.id, out currentLevel);
                
                while (currentLevel != level) {
                    if (currentLevel > level) {
                        RemoveBonus(unit);
                    } else if (currentLevel < level) {
                        // Cost 0 makes the step free, so no items are taken.
                        UnlockNextBonus(unit, 0);
                    }
                    bonuses.TryGetValue(unit.id, out currentLevel);
                }

                // Subtracting the current count sets it to zero without saving, and the one save
                // runs after the loop.
                UpdateItem(unit, -GetItem(unit), false);
                if ((lockOnly && unlockAtStart.Contains(unit)) || (level == 0 && !lockOnly)) {
                    AddItem(unit, 1);
                }
            }

            Save();
        }

        /// <summary>
        /// When storage returns null, a new state is built, each unlockAtStart unit gets one item
        /// and the state is saved at once. LoadComplete runs in both cases.
        /// </summary>
        protected override void Load() {
            state = storage.Get<WorkshopState>(STORAGE_KEY);
            if (state == null) {
                state = new WorkshopState();

                // add what towers & heroes can be unlocked at start
                foreach (UnitType u in unlockAtStart) {
                    state.items.Add(u.id, 1);
                }

                Save();
            }

            LoadComplete();
        }

        public override void Save() {
            storage.Set(storageKey, state);
        }

    }

}
