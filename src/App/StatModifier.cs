using System;

namespace App
{
    /// <summary>
    /// One change of a stat: an amount, flat or a percentage, at a stage of the stat's computation.
    /// Stats keep it by reference, so its owner may tune its value and remove it later.
    /// </summary>
    [Serializable]
    public class StatModifier
    {
        public float value;
        public StatModifierMode mode;
        public StatModifierTarget target;

        public StatModifier(float value, StatModifierMode mode, StatModifierTarget target)
        {
            this.value = value;
            this.mode = mode;
            this.target = target;
        }
    }
}
