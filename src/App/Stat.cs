using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace App
{
    /// <summary>
    /// A number of a unit (damage, range, rate, health, speed...) made of a base value and the
    /// modifiers that upgrades, auras and effects put on it. The value is computed again each time
    /// a modifier is added or removed; in between its owner may spend it (health, ammo).
    /// </summary>
    [Serializable]
    public class Stat
    {
        public StatType type;
        [Tooltip("Value before any modifier")]
        public float baseValue;
        [SerializeField]
        List<StatModifier> modifiers = new List<StatModifier>();

        [NonSerialized]
        float current;
        [NonSerialized]
        bool computed;

        public Stat(float value)
        {
            baseValue = value;
        }

        public float value
        {
            get
            {
                if (!computed)
                {
                    UpdateValue();
                }
                return current;
            }
            set
            {
                current = value;
                computed = true;
            }
        }

        public void AddModifier(StatModifier modifier)
        {
            Modifiers.Add(modifier);
            UpdateValue();
        }

        public void RemoveModifier(StatModifier modifier)
        {
            Modifiers.Remove(modifier);
            UpdateValue();
        }

        // Base modifiers count on the base value, Modified ones on the value the base modifiers give,
        // Total (or All) ones on everything before them
        public void UpdateValue()
        {
            float total = baseValue;
            foreach (var modifier in Modifiers)
            {
                if (modifier != null && modifier.target == StatModifierTarget.Base)
                {
                    total += modifier.mode == StatModifierMode.Percent ? baseValue * modifier.value : modifier.value;
                }
            }

            float modified = total;
            foreach (var modifier in Modifiers)
            {
                if (modifier != null && modifier.target == StatModifierTarget.Modified)
                {
                    total += modifier.mode == StatModifierMode.Percent ? modified * modifier.value : modifier.value;
                }
            }

            foreach (var modifier in Modifiers)
            {
                if (modifier == null || (modifier.target != StatModifierTarget.Total && modifier.target != StatModifierTarget.All))
                {
                    continue;
                }

                if (modifier.mode == StatModifierMode.Percent)
                {
                    total *= 1 + modifier.value;
                }
                else
                {
                    total += modifier.value;
                }
            }

            value = total;
        }

        List<StatModifier> Modifiers
        {
            get
            {
                if (modifiers == null)
                {
                    modifiers = new List<StatModifier>();
                }
                return modifiers;
            }
        }

        // The stat of that type on the unit's components, null when it has none
        public static Stat GetStat(Transform unit, StatType type)
        {
            if (unit == null || type == null)
            {
                return null;
            }

            foreach (var stat in GetStats(unit, true))
            {
                if (stat.type == type)
                {
                    return stat;
                }
            }
            return null;
        }

        // The typed stats held by the unit's components (and by its children's, active or not, as in
        // a prefab)
        public static List<Stat> GetStats(Transform unit, bool includeChildren = false)
        {
            var stats = new List<Stat>();
            var components = includeChildren ? unit.GetComponentsInChildren<MonoBehaviour>(true) : unit.GetComponents<MonoBehaviour>();
            foreach (var component in components)
            {
                for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.FieldType != typeof(Stat))
                        {
                            continue;
                        }

                        var stat = field.GetValue(component) as Stat;
                        if (stat != null && stat.type != null)
                        {
                            stats.Add(stat);
                        }
                    }
                }
            }
            return stats;
        }

        public static class ListManipulation
        {
            // The stats in the order of the types; a null type is kept as a null separator (none
            // first, last or twice in a row), a type the unit has no stat for is left out
            public static List<Stat> CleanList(List<Stat> stats, List<StatType> order)
            {
                var result = new List<Stat>();
                foreach (var type in order)
                {
                    if (type == null)
                    {
                        if (result.Count > 0 && result[result.Count - 1] != null)
                        {
                            result.Add(null);
                        }
                        continue;
                    }

                    var stat = stats.Find(s => s.type == type);
                    if (stat != null)
                    {
                        result.Add(stat);
                    }
                }

                if (result.Count > 0 && result[result.Count - 1] == null)
                {
                    result.RemoveAt(result.Count - 1);
                }
                return result;
            }

            // The stats in the order of the types, then, when addOthers, the ones of other types
            public static List<Stat> OrderListByType(List<Stat> stats, List<StatType> order, bool addOthers)
            {
                var result = new List<Stat>();
                foreach (var type in order)
                {
                    var stat = type != null ? stats.Find(s => s.type == type) : null;
                    if (stat != null)
                    {
                        result.Add(stat);
                    }
                }

                if (addOthers)
                {
                    foreach (var stat in stats)
                    {
                        if (!result.Contains(stat))
                        {
                            result.Add(stat);
                        }
                    }
                }
                return result;
            }
        }
    }
}
