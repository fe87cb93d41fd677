using System;
using UnityEngine;

namespace App
{
    /// <summary>
    /// One level (or workshop bonus) of a unit type: its price and the modifiers it puts on the
    /// unit's stats.
    /// </summary>
    [Serializable]
    public class StatUpgrader
    {
        [Tooltip("Price of the level, in game resources")]
        public float cost;
        public StatUpgrade[] upgrades = new StatUpgrade[0];

        public void Upgrade(Transform unit)
        {
            foreach (var upgrade in upgrades)
            {
                var stat = Stat.GetStat(unit, upgrade.statType);
                if (stat != null)
                {
                    stat.AddModifier(upgrade.statModifier);
                }
            }
        }

        public StatUpgrade GetUpgradeByType(StatType type)
        {
            foreach (var upgrade in upgrades)
            {
                if (upgrade.statType == type)
                {
                    return upgrade;
                }
            }
            return null;
        }
    }
}
