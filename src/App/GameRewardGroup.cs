/*
 * Tags a reward group with a category, which defaults to group.
 */
using UnityEngine;

using LorvaTor;
using LorvaTor.Achievements;

namespace App {
	public class GameRewardGroup : RewardGroup {

		[Header("Game")]
		public GameReward.Categories category = GameReward.Categories.group;

	}
}
