/*
 * Unit list specialised for tower types, with all its behaviour coming from BaseUnitList.
 */
using UnityEngine;

public class TowerList : App.BaseUnitList<App.TowerType>
{
}
