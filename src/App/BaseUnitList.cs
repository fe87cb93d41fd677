using System.Collections.Generic;
using UnityEngine;

namespace App
{
    // Every tower or hero type of the game, in order
    public class BaseUnitList<T> : ScriptableObject where T : UnitType
    {
        public List<T> list = new List<T>();

        // null for an unknown or empty id (an empty loadout slot)
        public T GetById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            return list.Find(unit => unit != null && unit.id == id);
        }

        // The owned types (as the workshop last updated their state) that are not in exclude
        public List<T> GetUnlocked(List<T> exclude)
        {
            var unlocked = new List<T>();
            foreach (var unit in list)
            {
                if (unit != null && unit.state != null && !unit.state.IsLocked() && (exclude == null || !exclude.Contains(unit)))
                {
                    unlocked.Add(unit);
                }
            }
            return unlocked;
        }
    }
}
