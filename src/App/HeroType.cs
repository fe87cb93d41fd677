/*
 * Hero type data: achievements, the display order of stats, and the bonus upgraders that Hero
 * applies one by one. It can preview a stat's value after all of those bonuses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    public class HeroType : UnitType
    {
        public HeroAchievements achievements;
        public List<StatType> statsOrder = new List<StatType>();

        [HideInInspector]
        public StatUpgrader[] bonusUpgraders = new StatUpgrader[0];

        /// <summary>
        /// Starts from the prefab's current stat value and folds in every matching upgrade, in
        /// order. Percent on Base adds a share of the starting value, percent on All compounds the
        /// running total, and other modes add a flat amount. Base 10 with +2 flat, +10% base and
        /// then +50% all gives (10+2+1)*1.5 = 19.5. Percent modifiers with other targets add
        /// nothing.
        /// </summary>
        public float GetMaxAfterBonus(StatType statType, bool isADisplayedValue = false)
        {
            Stat stat = Stat.GetStat(prefab, statType);
            float oldValue = stat.value;
            float value = stat.value;
            foreach (StatUpgrader u in bonusUpgraders) {
                foreach (StatUpgrade su in u.upgrades) {
                    if (su.statType == statType) {
                        switch (su.statModifier.mode) {
                            case StatModifierMode.Percent:
                                if (su.statModifier.target == StatModifierTarget.Base) {
                                    value += oldValue * su.statModifier.value;
                                } else if (su.statModifier.target == StatModifierTarget.All) {
                                    value *= 1 + su.statModifier.value;
                                }
                                break;
                            case StatModifierMode.Value:
                            default:
                                value += su.statModifier.value;
                                break;
                        }
                    }
                }
            }
            if (isADisplayedValue)
                return stat.type.GetDisplayValue(value);
            return value;
        }

    }
}
