/*
 * Turns game outcomes into rewards. A match adds one pack, taken from a circular win sequence or
 * the loser pack. Missions and achievements credit soft or hard currency or add packs through the
 * shared ApplyReward path. Collect marks an achievement or one of its steps as collected, and
 * saves, only when a reward was applied.
 */
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.Achievements;
using LorvaTor.Injection;
using UnityEngine;

namespace App {
	public class GameRewards : MonoBehaviour {

		/// <summary>
		/// Each character is read as an index into PackManager.packs; the position moves on by one
		/// per match and wraps back to the start.
		/// </summary>
		public const string winDropSequence = "111112111111113111111111121111";

		public Pack allSlotsFullPack;
		public Pack loserPack;

		#region services

		[Inject(false)]
		private PackManager packs;
		
		[Inject(false)]
		private Wallet wallet;
		
		[Inject(false)]
		private Scenes scenes;
		
		[Inject(false)]
		private AchievementManager achievements;

		#endregion


		#region events

		[Header("Events")]
		public AchievementRewardEvent onAchievementReward = new AchievementRewardEvent();
		public StepRewardEvent onStepReward = new StepRewardEvent();

		public class AchievementRewardEvent : UnityEngine.Events.UnityEvent<Achievement> { }
		public class StepRewardEvent : UnityEngine.Events.UnityEvent<AchievementSteps, AchievementSteps.Step> { }

		#endregion

		#region init

		void Start() {
			Injector.Inject(this);
		}

		#endregion

		#region collect

		UnityEngine.UI.Image achievementIcon;
		/// <summary>
		/// An achievement that is already collected returns null and is left untouched. The icon is
		/// kept in a field so the pack popup opened by ApplyReward can show it. When a step is
		/// given, only the step is marked; otherwise the whole achievement is marked and the reward
		/// name is recorded.
		/// </summary>
		public Reward Collect(GameReward reward, Achievement achievement, AchievementSteps.Step step, UnityEngine.UI.Image icon) {
			if(achievement.state.collected)
				return null;
			achievementIcon = icon;
			reward = ApplyReward(reward, new Wallet.UpdateReason("achievement_reward", achievement.title), true);
			if(reward != null) {
				if(step != null) {
					step.state.collected = true;
					onStepReward.Invoke(achievement as AchievementSteps, step);
				} else {
					achievement.state.collected = true;
					achievement.state.collectedReward = reward.name;
					onAchievementReward.Invoke(achievement);
				}
				achievements.Save();
			}
			return reward;
		}

		#endregion

		public Pack Give(GameResult result, Gameplay gameplay) {
			// packs are provided in a circuler sequence
			List<Pack> packList = packs.packs;
			PackManager.SaveState packSaveState = packs.state;
			// Example: a fresh state holds -1, so the first match reads position 0; after the last
			// character the index wraps to 0.
			int index = packSaveState.winSequenceIndex >= 0 ? packSaveState.winSequenceIndex : -1;
			index++;
			if(index >= winDropSequence.Length)
				index = 0;

			int packIndex = 1;
			// TryParse leaves packIndex at 0 when the character is not a digit.
			int.TryParse(winDropSequence[index].ToString(), out packIndex);

			Pack pack = packList[packIndex];
			if(pack == null) {
				Debug.LogError("Unkown pack index: " + packIndex);
				pack = packList[1];
			}
			// A loss still moves the sequence position forward but gives loserPack instead.
			if(!result.won) {
				pack = loserPack;
			}
			PackTier tier = gameplay.difficultyParameters.packTier;

			// save last position
			packSaveState.winSequenceIndex = index;

			// Nothing is added when loserPack is unset, and Add itself refuses when all slots are
			// full.
			if(pack != null) {
				packs.Add(pack, tier);
			}
			return pack;
		}

		/// <summary>
		/// Uses the mission's own reward unless one is passed in. When neither exists, a warning is
		/// logged and nothing is given.
		/// </summary>
		public GameReward Give(MissionAsset mission, GameReward reward=null) {
			if(reward == null)
				reward = mission.Properties.Reward;

			if(reward == null) {
				Debug.LogWarning("Mission has no reward: " + mission);
				return null;
			}

			Wallet.UpdateReason reason = new Wallet.UpdateReason("mission_reward", mission.Properties.MissionTitle);

			ApplyReward(reward, reason);

			return reward;

		}

		/// <summary>
		/// value is the currency amount or the pack count. With openPack, one pack is opened at
		/// once and shown in PackPopup with the stored achievement icon. Otherwise value packs are
		/// added to slots at the best tier. The group and random categories fall to the default
		/// branch.
		/// </summary>
		GameReward ApplyReward(GameReward reward, Wallet.UpdateReason reason, bool openPack=false) {
			switch(reward.category) {

			case GameReward.Categories.soft:
				wallet.Add(Store.Currency.soft, reward.value, reason);
				break;

			case GameReward.Categories.hard:
				wallet.Add(Store.Currency.hard, reward.value, reason);
				break;

			case GameReward.Categories.pack:
				if(openPack) {
					PackItem packItem = packs.GiveAndOpen(reward.pack, (int)reward.value, reward);
					if(packItem == null)
						return null;

					// register to scene manager to show a big popup with item content
					scenes.Push("PackPopup", (result)=>{
						UI.PackPopup packPopup = result.controller as UI.PackPopup;
						packPopup.SetPack(packItem, achievementIcon);
					});
				} else {
					for(int i=0; i<reward.value; i++)
						packs.Add(reward.pack, packs.GetBestTier());
				}
				break;

			default:
				Debug.LogError("Unsupported category: " + reward.category);
				break;
			}
			return reward;
		}

	}
}
