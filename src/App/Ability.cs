using UnityEngine;

namespace App
{
    // An action of a unit: an attack, a movement, a teleport...
    public abstract class Ability : MonoBehaviour
    {
        // Reach, in world units
        public virtual float GetRange()
        {
            return 0;
        }

        // Speed of the unit's animation while it uses the ability
        public virtual float GetSpeed()
        {
            return 1;
        }

        // True when an attack on the target started now (the unit then plays its attack)
        public virtual bool UseOnTarget(Target target)
        {
            return false;
        }

        // True when the ability started towards that point
        public virtual bool UseAt(Vector3 to)
        {
            return false;
        }
    }
}
