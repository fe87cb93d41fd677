namespace App
{
	/// <summary>
	/// Each name is the name of a Tapjoy placement: TapjoyPlacements creates one for every value.
	/// </summary>
	public enum TapjoyPlacementType
	{
		ShopFreeVideo,
		DailyDoubleReward,
		LevelWinFreePack,
		LevelCompletedInterstitial,
		LevelLoseExtendPlay
	}
}
