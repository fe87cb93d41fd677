using System;
using System.Collections.Generic;

namespace App
{
	/// <summary>
	/// The workshop's save: item count and bonus level by unit id.
	/// </summary>
	[Serializable]
	public class WorkshopState
	{
		public Dictionary<string, int> items = new Dictionary<string, int>();
		public Dictionary<string, int> bonuses = new Dictionary<string, int>();
	}
}
