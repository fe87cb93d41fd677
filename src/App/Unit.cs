using UnityEngine;

namespace App
{
    // A tower or hero in a level, with the asset of its kind
    public abstract class Unit<T> : MonoBehaviour where T : UnitType
    {
        public T type;
    }
}
