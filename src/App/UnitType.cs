using System;
using UnityEngine;

namespace App
{
    /// <summary>
    /// The asset of a kind of tower or hero: its id (save key, "Units/unit_" + id), icon and prefab,
    /// and the workshop state that Workshop.UpdateState last copied into it.
    /// </summary>
    public class UnitType : ScriptableObject
    {
        public string id;
        public Sprite icon;
        public Transform prefab;
        [NonSerialized]
        public UnitState state;

        public class UnitState
        {
            public int level;  // workshop bonus
            public int count;  // items held
            public int max;    // items the next bonus costs, -1 when there is none
            public bool isNew; // put in the loadout by itself

            public bool CanUpgrade()
            {
                return max >= 0 && count >= max;
            }

            // A unit is owned once it got an item or a bonus
            public bool IsLocked()
            {
                return level == 0 && count == 0;
            }

            // A copy that reports the unit owned
            public UnitState GetUnlocked()
            {
                var unlocked = (UnitState)MemberwiseClone();
                if (unlocked.IsLocked())
                {
                    unlocked.count = 1;
                }
                return unlocked;
            }
        }
    }
}
