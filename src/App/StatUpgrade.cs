/*
 * Pairs a stat type with the modifier StatUpgrader adds to that stat.
 */
using System;

namespace App
{
    [Serializable]
    public class StatUpgrade
    {
        public StatType statType;
        public StatModifier statModifier = new StatModifier(0, StatModifierMode.Value, StatModifierTarget.Base);
    }
}
