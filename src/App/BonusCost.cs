using System;

namespace App
{
	/// <summary>
	/// The price of a bonus level: unit items and soft currency.
	/// </summary>
	[Serializable]
	public class BonusCost
	{
		public int items;
		public int soft;
	}
}
