using UnityEngine;

namespace App
{
    public static class UnitHelper
    {
        // The type of the tower or hero on unit, null when it is neither
        public static UnitType GetUnitType(Transform unit)
        {
            if (unit == null)
            {
                return null;
            }

            var tower = unit.GetComponent<Tower>();
            if (tower != null)
            {
                return tower.type;
            }

            var hero = unit.GetComponent<Hero>();
            return hero != null ? hero.type : null;
        }
    }
}
