/*
 * An aura that adds stat modifiers to each tower as it enters range and removes them when it
 * leaves. The same modifier objects are shared by every tower, so removal takes out exactly the
 * instances that were added.
 */
using System;
using UnityEngine;

namespace App
{
    public class StatBoostAura : HeroAura
    {
        [Serializable]
        public class StatBoostData
        {
            public StatType type;
            public StatModifier modifier = new StatModifier(0, StatModifierMode.Value, StatModifierTarget.Base);
        }

        public Stat rateBoost = new Stat(0);
        public Stat damageBoost = new Stat(0);
        public Stat rangeBoost = new Stat(0);

        /// <summary>
        /// Filled in slot order rate, damage, range, damage; each entry's type chooses which stat
        /// it modifies.
        /// </summary>
        public StatBoostData[] datas = new StatBoostData[4];

        void UpdateModifiers()
        {
            datas[0].modifier.value = rateBoost.value;
            datas[1].modifier.value = damageBoost.value;
            datas[2].modifier.value = rangeBoost.value;
            datas[3].modifier.value = damageBoost.value;
        }

        protected override void AddTargetEffects(Transform target)
        {
            // Boost values are copied into the modifiers only when a tower enters range.
            UpdateModifiers();
            foreach (StatBoostData d in datas) {
                Stat stat = Stat.GetStat(target, d.type);
                if (stat != null)
                    stat.AddModifier(d.modifier);
            }
        }

        protected override void RemoveTargetEffects(Transform target)
        {
            foreach (StatBoostData d in datas) {
                Stat stat = Stat.GetStat(target, d.type);
                if (stat != null)
                    stat.RemoveModifier(d.modifier);
            }
        }
    }
}
