/*
 * Data for a tower kind: purchase price, level and bonus upgraders, achievements and stat display
 * order. The cost helpers add up level upgrade costs. GetMaxAfterBonus folds every bonus upgrade
 * for one stat into the best value the tower can reach.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App
{
	public class TowerType : UnitType
    {
        public int price = 10;
        public TowerAchievements achievements = new TowerAchievements();
        [HideInInspector] public StatUpgrader[] levelUpgraders = new StatUpgrader[0];
        [HideInInspector] public StatUpgrader[] bonusUpgraders = new StatUpgrader[0];
        public List<StatType> statsOrder = new List<StatType>();

        /// <summary>
        /// Adds the price to the first level upgrader costs; for example, price 10 with costs 5, 8
        /// and 12 gives 23 at level 2. Level 0 gives the price alone, and a level past the array
        /// length adds every upgrader.
        /// </summary>
        public float GetTotalCostForLevel(int level = 0)
        {
            float cost = price;
            int i = 0;
            foreach (StatUpgrader upgrader in levelUpgraders)
            {
                if (i++ >= level)
                {
                    break;
                }
                cost += upgrader.cost;
            }
            return cost;
        }
        
        /// <summary>
        /// Cost of the step into the given level; level 0 costs 0, and the level must not exceed
        /// levelUpgraders.Length.
        /// </summary>
        public float GetCostForLevel(int level = 0)
        {
            return (level == 0) ? 0 : levelUpgraders[level - 1].cost;
        }

        /// <summary>
        /// Applies matching modifiers in upgrader order, so order matters: base 10 with +5 and then
        /// a 20% total modifier gives 18, while the reverse order gives 17.
        /// </summary>
        public float GetMaxAfterBonus(StatType statType, bool isADisplayedValue = false)
        {
            var stat = Stat.GetStat(this.prefab, statType);
            float baseValue = stat.value;
            float maximum = stat.value;

            foreach (StatUpgrader upgrade in this.bonusUpgraders)
            {
                foreach (StatUpgrade stat_upgrade in upgrade.upgrades)
                {
                    if (stat_upgrade.statType != statType)
                    {
                        continue;
                    }

                    switch (stat_upgrade.statModifier.mode)
                    {
                        // Unknown modes fall through to this case and count as flat additions.
                        case StatModifierMode.Value:
                        default:
                            maximum += stat_upgrade.statModifier.value;
                            break;
                        case StatModifierMode.Percent:
                            // Percent modifiers aimed at any target other than Base or Total leave
                            // the maximum unchanged.
                            if (stat_upgrade.statModifier.target == StatModifierTarget.Base)
                            {
                                maximum += baseValue * stat_upgrade.statModifier.value;
                            }
                            else if (stat_upgrade.statModifier.target == StatModifierTarget.Total)
                            {
                                maximum *= (1f + stat_upgrade.statModifier.value);
                            }
                            break;
                    }
                }
            }
            
            // The display conversion belongs to the stat's own type.
            return isADisplayedValue ? stat.type.GetDisplayValue(maximum) : maximum;
        }
    }
}
