namespace App
{
    public enum StatModifierTarget
    {
        Base,     // on the base value
        Modified, // on the value after the Base modifiers
        Total,    // on the value after every other modifier
        All       // as Total
    }
}
