/*
 * Result of one filler draw. items keeps every draw including repeats, and uniqueItems lists each
 * item once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App {

	[System.Serializable]
	public class PackContents {

		public PackTier tier;

		[Header("Resources")]
		public int soft;
		public int hard;

		[Header("Items")]
		public int itemCount;
		public List<ScriptableObject> items = new List<ScriptableObject>();
		public List<ScriptableObject> uniqueItems = new List<ScriptableObject>();
		/// <summary>
		/// Holds per-item counts. Unity does not serialize Dictionary fields.
		/// </summary>
		public Dictionary<ScriptableObject,int> uniqueItemsCount = new Dictionary<ScriptableObject, int>();

	}

}
