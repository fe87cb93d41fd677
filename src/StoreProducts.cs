/*
 * Groups StoreItems into packs, hard, hard-with-video and soft lists; GetAll flattens them in that
 * order for Store registration.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StoreProducts : ScriptableObject
{
	public List<App.StoreItem> packs     = new List<App.StoreItem>();
	public List<App.StoreItem> hard      = new List<App.StoreItem>();
	public List<App.StoreItem> hardWithVideo = new List<App.StoreItem>();
	public List<App.StoreItem> soft      = new List<App.StoreItem>();

	public List<App.StoreItem> GetAll()
	{
		var all = new List<App.StoreItem>();

		// All item need to be there for GooglePlay's purchase.
		Append(packs, all);
		Append(hard , all);
		Append(hardWithVideo , all);
		Append(soft , all);

		return all;
	}

	/// <summary>
	/// An item already in the target list, even one from an earlier list, is skipped, so an asset
	/// listed twice is registered only once.
	/// </summary>
	private void Append(List<App.StoreItem> from, List<App.StoreItem> to)
	{
		foreach (var item in from)
		{
			if (to.Contains(item))
			{
				continue;
			}

			to.Add(item);
		}
	}
}
