/*
 * Describes one store offer as an asset: what it costs, in which currency, and what it grants.
 * Once Store attaches a live Product, price and granted value come from the store's localized
 * metadata instead of the serialized fields.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;

namespace App
{
	public class StoreItem : ScriptableObject
	{

		public string id;
		public string description;
		public Sprite icon;

		[Header("Store")]
		public Store.Currency input;

		[SerializeField]
		private float price;

		[SerializeField]
		private int value;

		public int index;
		public Store.Resource output;

		public Pack packRef;

		[HideInInspector]
		public bool isClone = false;

		[Header("Online Product")]

		[Tooltip("Product Id use for OnlineStore retrival and Localization")]
		public string productId;
		public Product product;

		public float iconScale = 1;

		public float GetPrice()
		{
			if (product == null)
			{
				return price;
			}

			// Commas become dots, then everything except digits and dots is dropped before an
			// invariant parse. For example, "1,99 €" becomes "1.99" and returns 1.99. A string
			// with no digits throws FormatException.
			string txt = Regex.Replace(product.metadata.localizedPriceString, "[,]", ".");
			return float.Parse(Regex.Replace(txt, @"[^.0-9]", string.Empty), CultureInfo.InvariantCulture);

		}

		public int GetValue()
		{
			if (product == null)
			{
				return value;
			}

			// localizedTitle looks like '4270 (Game Title)' 4270 is what we need here.

			var words = product.metadata.localizedTitle.Split(' ');

			// The first word that parses as an int wins; if none does, the serialized value is
			// returned.
			foreach (var word in words)
			{
				if (int.TryParse(word, out int result))
				{
					return result;
				}
			}

			return value;
		}

		public string GetLocale()
		{
			if (string.IsNullOrEmpty(id))
			{
				string name = this.name;

				name = name.Replace("(Clone)", string.Empty);

				// With no id, a clone named "gems_small(Clone)" gives "store_gems_small".
				return "store_" + name;
			}

			return id;
		}

		public StoreItem Clone()
		{
			var item = Object.Instantiate(this);
			item.product = product;
			item.isClone = true;
			return item;
		}

	}
}
