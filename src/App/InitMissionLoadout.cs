/*
 * Prepares the loadout scene for the current mission. It locks the difficulty and shows the
 * mission-adjusted parameters. When the mission imposes towers or heroes, it writes them into a
 * temporary loadout and flags the scene.
 */
using UI;

using UnityEngine;
using UnityEngine.Events;

using LorvaTor;
using LorvaTor.Injection;

namespace App {
	public class InitMissionLoadout : BaseMissionCommand
	{
		public void Execute(LoadoutScene scene)
		{
			Init (null);

			scene.difficulty.SetFixed (this.properties.MissionDifficuty);
			var difficultyParams = this.mission.GetDifficultyParams ();
			scene.info.UpdateInfos (difficultyParams);

			if (parameters.UseImposedTowers || parameters.UseImposedHeroes) {
				// Temporary makes Loadout.Save refuse to store anything, so the imposed picks
				// never overwrite the player's saved loadout.
				loadout.SetTemporary ();
				loadout.forceAvailable = true;

				if (parameters.UseImposedTowers) {
					loadout.towers.Set(parameters.ImposedTowers);
					scene.imposedTowers = true;
				}

				if (parameters.UseImposedHeroes) {
					loadout.heroes.Set(parameters.ImposedHeroes);
					scene.imposedHeroes = true;
				}
			}

			if (parameters.UseRestrictedTowers || parameters.UseRestrictedHeroes) {
				Debug.LogError ("Loadout restrictions not implemented yet");
			}
		}
	}
}
