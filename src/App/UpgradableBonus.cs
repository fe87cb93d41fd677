namespace App
{
    // A unit whose workshop bonus can be raised by one step
    public interface UpgradableBonus
    {
        bool UpgradeBonus();
    }
}
