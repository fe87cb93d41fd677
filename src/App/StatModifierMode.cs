namespace App
{
    public enum StatModifierMode
    {
        Value,   // adds the value
        Percent  // adds the value times the stage's value (0.2 = +20%)
    }
}
