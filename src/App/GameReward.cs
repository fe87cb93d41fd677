/*
 * Gives a shared reward definition a category and, for pack rewards, the pack to give.
 */
using UnityEngine;

using LorvaTor;
using LorvaTor.Achievements;


namespace App {
	public class GameReward : Reward {
		
		[Header("Game")]
		public Categories category = Categories.soft;
		public enum Categories {
			soft,
			hard,
			pack,
			group=10,
			random=11
		}

		[Header("Pack")]
		public Pack pack;

	}


}
