/*
 * A serializable group of five achievements for one tower type, edited in the Unity inspector.
 */
namespace App {
using UnityEngine;
using System;
using LorvaTor.Achievements;

	/// <summary>
	/// Serializable lets Unity show and save this group as a nested field.
	/// </summary>
	[Serializable]
	public class TowerAchievements {

		[Tooltip("Tower kill for a TOWER TYPE (not a single tower)")]
		public Achievement kills;

		[Tooltip("When an enemy has been slowed/DoT/etc. at least once during his lifetime. Cumulative throughout games.")]
		public Achievement enemyAffected;

		[Tooltip("Tower level-up in same level (ex: reach level 4)")]
		public Achievement levelUp;

		[Tooltip("This tower type built in same level (ex: have 4 baseball tower on the map)")]
		public Achievement buildInSameLevel;

		[Tooltip("This tower type built cumulatively over all winning matches.")]
		public Achievement buildTotal;

	}
}
