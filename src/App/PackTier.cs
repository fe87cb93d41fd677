namespace App
{
	/// <summary>
	/// Indexes Pack.fillers, so Tier1 is 0; a higher tier has a higher value. Saved as an int.
	/// </summary>
	public enum PackTier
	{
		Tier1 = 0,
		Tier2 = 1,
		Tier3 = 2
	}
}
