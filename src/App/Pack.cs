/*
 * A pack definition asset with a store item, unlock time and fillers ordered by tier.
 */
using System.Collections.Generic;
using LorvaTor;
using UnityEngine;

namespace App {

	public class Pack : ScriptableObject {

		/// <summary>
		/// Static, so every pack shares one price, which PackItem uses for acceleration.
		/// </summary>
		public static float acceleratePricePerMinute = 0;

		[ReadOnly]
		public string id;
		public Sprite icon;

		[Tooltip("The related store/shop item to buy this pack")]
		public StoreItem storeItem;

		[Tooltip("Pack will always be the best tier, for special packs ie: large, epic.")]
		public bool alwaysBestTier;

		[Tooltip("How much time to unlock this pack")]
		public float unlockMinutes = 10;

		[Header("Fillers (Ordered by tier)")]
		public List<PackFiller> fillers = new List<PackFiller>();

	}

}
