namespace App
{
    public enum TeleportAbilityPhase
    {
        NONE, // idle
        IN,   // gone, waiting to come out at the destination
        OUT   // coming out at the destination
    }
}
