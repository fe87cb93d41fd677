/*
 * Builds a row of stat items for a unit, one per stat with a positive value, ordered by the
 * tower's or hero's statsOrder and keyed by stat type id. PreviewUpgrade reads stats from an
 * upgraded version of the unit. For each stat it either shows the gain on the existing item or
 * adds a new preview item, and it records each change in statDiffs. With gameplayUnits the upgrade
 * runs on a temporary clone; otherwise the unit's UpgradableBonus is upgraded in place. Clear
 * destroys the items and forgets the unit, so the next Show rebuilds them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor.Injection;
using App;
using LorvaTor;

namespace UI
{
    public class GameplayStatsBox : MonoBehaviour
    {
        [Tooltip("If the unit instances received are gameplay units, for UI screens should be false")]
        public bool gameplayUnits = false;
        public RectTransform rectTransform;
        public GameplayStatsBoxItem itemPrefab;
        public RectTransform container;
        public Image bg;
        [ReadOnly] public List<Stat> stats;
        /// <summary>
        /// Count of stats with a positive value; it drives CheckSize and the width UnitInfo gives
        /// its background.
        /// </summary>
        [ReadOnly] public int displayedCount;
        [ReadOnly] public Transform unitInstance;
        [ReadOnly] public Dictionary<Stat, float> statDiffs = new Dictionary<Stat, float>();
        /// <summary>
        /// Items are keyed by stat type id, so each stat type has at most one item.
        /// </summary>
        Dictionary<string, GameplayStatsBoxItem> itemMap = new Dictionary<string, GameplayStatsBoxItem>();
        float bgHeight;

        protected virtual void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            // The height is cached before any CheckSize call, so the extra height never stacks on
            // itself.
            if (bg != null) bgHeight = bg.rectTransform.sizeDelta.y;
        }

        protected virtual void Start()
        {
            Injector.Inject(this);

            // The prefab is a scene template kept inactive; Add activates each clone.
            itemPrefab.gameObject.SetActive(false);
        }

        public void Show(Transform unitInstance)
        {
            // For the same unit the existing items are kept.
            if (unitInstance == this.unitInstance)
            {
                return;
            }

            Clear();
            this.unitInstance = unitInstance;

            UpdateStats();
        }

        public void Clear()
        {
            // stats is null when nothing is built, so a second Clear does nothing.
            if (stats == null)
            {
                return;
            }

            foreach (var item in itemMap.Values)
            {
                Destroy(item.gameObject);
            }
            itemMap.Clear();
            statDiffs.Clear();

            stats = null;
            unitInstance = null;
        }

        public void UpdateStats()
        {
            stats = Stat.GetStats(unitInstance, true);

            List<StatType> statTypes = null;
            // A unit without a Tower component is treated as a hero.
            if (unitInstance.GetComponent<Tower>() != null)
            {
                statTypes = unitInstance.GetComponent<Tower>().type.statsOrder;
            }
            else
            {
                statTypes = unitInstance.GetComponent<Hero>().type.statsOrder;
            }

            stats = Stat.ListManipulation.OrderListByType(stats, statTypes, false);

            displayedCount = 0;
            foreach (var stat in stats)
            {
                if (stat.value <= 0)
                {
                    //hidden stats should not change the count
                    continue;
                }

                displayedCount++;
            }
            // CheckSize can run before Build because the size depends only on the count.
            CheckSize();

            Build(stats);
            // Diffs from an earlier upgrade preview are discarded.
            statDiffs = new Dictionary<Stat, float>();
        }

        // Gameplay units are previewed on a temporary upgraded copy that is destroyed afterwards.
        // -- return the upgraded unit
        public Transform PreviewUpgrade()
        {
            if (unitInstance == null)
            {
                return null;
            }

            // For gameplay units this is a clone; otherwise it is the shown unit itself after its
            // bonus upgrade.
            Transform upgradedUnit = UpgradeUnit();
            List<Stat> previewStats = Stat.GetStats(upgradedUnit, true);
            displayedCount = 0;
            foreach (var stat in previewStats)
            {
                if (stat.value <= 0)
                {
                    //hidden stats should not change the count
                    continue;
                }

                displayedCount++;

                if (itemMap.ContainsKey(stat.type.id))
                {
                    GameplayStatsBoxItem item = itemMap[stat.type.id];
                    // AddPreview returns the gain, or 0 when the stat did not rise, so only gains
                    // are recorded.
                    float statDiff = item.AddPreview(stat.value);
                    if (statDiff != 0)
                    {
                        statDiffs.Add(stat, statDiff);
                    }
                    continue;
                }
                else
                {
                    // A stat that was missing before the upgrade gets a new preview item, with its
                    // whole value as the change.
                    Add(stat, true);
                    statDiffs.Add(stat, stat.value);
                }
            }

            if (gameplayUnits)
            {
                // Unity defers Destroy to the end of the frame, so the caller can still read the
                // returned clone this frame, as TowerMenu does for the range ring.
                Destroy(upgradedUnit.gameObject);
            }

            CheckSize();
            return upgradedUnit;
        }

        Transform UpgradeUnit()
        {
            Transform unitInstance = this.unitInstance;

            if (gameplayUnits)
            {
                unitInstance = Instantiate(this.unitInstance.gameObject).GetComponent<Transform>();
                // Moves the clone to (0, 20, 0), away from the real unit's position.
                unitInstance.transform.position = new Vector3(0, 20, 0);
                Tower tower = unitInstance.GetComponent<Tower>(); // we are assuming that if the unit is not a tower it is a hero

                // The clone gets UpgradeLevel only when it has a Tower component.
                if (tower != null)
                {
                    tower.UpgradeLevel();
                }
            }
            else
            {
                // Non-gameplay units are upgraded in place, so their bonus stays at the new level.
                UpgradableBonus bonus = unitInstance.GetComponent<UpgradableBonus>();
                bonus.UpgradeBonus();
            }

            return unitInstance;
        }

        void Build(List<Stat> stats)
        {
            foreach (var stat in stats)
            {
                if (stat.value <= 0)
                {
                    //hidden stats
                    continue;
                }

                if (itemMap.ContainsKey(stat.type.id))
                {
                    itemMap[stat.type.id].UpdateInfo(stat);
                    continue;
                }

                Add(stat);
            }
        }

        void Add(Stat stat, bool isPreview = false)
        {
            GameplayStatsBoxItem item = Instantiate(itemPrefab.gameObject).GetComponent<GameplayStatsBoxItem>();
            item.transform.SetParent(container, false);
            item.gameObject.SetActive(true);
            item.UpdateInfo(stat, isPreview);
            // Dictionary.Add throws on a duplicate id; both callers check itemMap first.
            itemMap.Add(stat.type.id, item);
        }

        void CheckSize()
        {
            if (bg == null)
            {
                return;
            }

            // More than five displayed stats add 100 to the cached height: 6 stats give bgHeight +
            // 100, and 5 keep bgHeight.
            bg.rectTransform.sizeDelta = new Vector2(bg.rectTransform.sizeDelta.x, displayedCount > 5 ? bgHeight + 100 : bgHeight);
        }
    }
}
