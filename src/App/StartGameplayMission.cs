/*
 * Applies the current mission's parameters to the running gameplay. It places prebuilt towers and
 * hooks wave-spawn listeners that add health, speed and drop modifiers to each spawned enemy. It
 * reshapes the wave stream by adding waves, adding spawns, swapping enemy types and overriding
 * delays. Each stream change instantiates a copy of whatever stream is current and installs it, so
 * later steps build on earlier ones.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

using LorvaTor;
using LorvaTor.Injection;

namespace App
{
	public class StartGameplayMission : BaseMissionCommand
	{
		#region Properties
		[Inject(false)]
		private Gameplay gameplay;
		#endregion

		// -----------------
		// --    Public
		// -----------------

		#region Public
		public void Execute()
		{
			Init (null);
		
			if (parameters.UsePrebuiltTowers) {
				gameplay.InitFoundations (parameters.PrebuiltTowers);
			}

			if (parameters.UseHpModifier) {
				// Runs for every spawned group for the rest of the level; each transform in the
				// group must carry a Health component.
				gameplay.waveSpawner.onWaveSpawn.AddListener ((Transform [] group) => {
					foreach (Transform t in group)
					{
						var health = t.GetComponent<Health>();
						health.health.AddModifier (parameters.Enemy_HpModifier);
					}
				});
			}

			if (parameters.UseSpeedModifier) {
				gameplay.waveSpawner.onWaveSpawn.AddListener ((Transform [] group) => {
					foreach (Transform t in group)
					{
						var lane = t.GetComponent<LaneFollower>();
						lane.movementSpeed.AddModifier (parameters.Enemy_SpeedModifier);
					}
				});
			}

			if (parameters.UseDropModifier) {
				gameplay.waveSpawner.onWaveSpawn.AddListener ((Transform [] group) => {
					foreach (Transform t in group)
					{
						var droper = t.GetComponent<ResourceDropper>();
						droper.amount.AddModifier (parameters.Enemy_DropModifier);
					}
				});
				// The drop modifier also scales the early-call bonus, not only enemy drops.
				gameplay.waveSpawner.earlyCallBonus.AddModifier (parameters.Enemy_DropModifier);
			}

			if (parameters.UseWaveAddStream) {
				var previousStream = gameplay.waveSpawner.stream;
				var newStream = UnityEngine.Object.Instantiate(previousStream);
				// Steps chain on copies, so a stream named W changed by two steps ends up named
				// W_modified_modified.
				newStream.name = previousStream.name + "_modified";

				if (parameters.WaveAdd_StreamToAdd != null && parameters.WaveAdd_StreamToAdd.waves != null && parameters.WaveAdd_StreamToAdd.waves.Length > 0) {
					for (int i = 0; i < parameters.WaveAdd_StreamToAdd.waves.Length; i++) {
						if (parameters.WaveAdd_StreamToAdd.waves [i] != null) {
							// Null entries are skipped; the remaining waves are appended after the
							// existing ones, in order.
							ArrayUtils.AddItem<Wave> (ref newStream.waves, parameters.WaveAdd_StreamToAdd.waves [i]);
						}
					}
				}
				gameplay.waveSpawner.stream = newStream;
			}

			if (parameters.UseWaveAddSpawns) {
				var previousStream = gameplay.waveSpawner.stream;
				var newStream = UnityEngine.Object.Instantiate(previousStream);
				newStream.name = previousStream.name + "_modified";

				if (parameters.WaveAdd_SpawnsToAdd != null) {
					if (parameters.WaveAdd_SpawnsToAdd.Count > 0) {
						// Every non-null wave receives all listed spawns; e.g. 3 waves and 2
						// spawns add 2 spawns to each wave.
						for (int i = 0; i < newStream.waves.Length; i++) {
							if (newStream.waves [i] == null) {
								continue;
							}
							for (int j = 0; j < parameters.WaveAdd_SpawnsToAdd.Count; j++) {
								ArrayUtils.AddItem<WaveSpawn> (ref newStream.waves [i].spawns, parameters.WaveAdd_SpawnsToAdd [j]);
							}
						}
					}
				}
				
				gameplay.waveSpawner.stream = newStream;
			}

			if (parameters.UseWaveReplaceType) {
				var previousStream = gameplay.waveSpawner.stream;
				var newStream = UnityEngine.Object.Instantiate(previousStream);
				newStream.name = previousStream.name + "_modified";

				for (int i = 0; i < newStream.waves.Length; i++) {
					for (int j = 0; j < newStream.waves [i].spawns.Length; j++)
					{
						for (int k = 0; k < newStream.waves [i].spawns [j].units.Length; k++)
						{
							var enemy = newStream.waves [i].spawns [j].units[k].GetComponent<Enemy> ();
							if (enemy != null) {
								// Captured before the pair loop, so when two pairs share a
								// reference type, the later pair's replacement wins.
								var currentEnemyType = enemy.type;
								for (int l = 0; l < parameters.WaveReplace_Pairs.Count; l++)
								{
									if(currentEnemyType == parameters.WaveReplace_Pairs[l].ReferenceType) {
										// The replacement unit is the LaneFollower on the pair's
										// ReplaceByType object.
										var replacement = parameters.WaveReplace_Pairs [l].ReplaceByType.GetComponent<LaneFollower>();
										newStream.waves [i].spawns [j].units [k] = replacement;
									}
								}
							}
						}
					}

				}

				gameplay.waveSpawner.stream = newStream;
			}
                
			if (parameters.UseWaveDelayModifier) {
				// Runs after the wave additions, so added waves and spawns also get the new delay.
				// Unknown targets fall through to NONE and only log.
				switch (parameters.WaveDelayModifier_ModifierTarget) {
				default:
				case MissionParameter.ModifierTargetEnum.NONE:
					Debug.LogError ("Cannot apply delay modifier over NONE target.");
					break;
				case MissionParameter.ModifierTargetEnum.WAVE://Uses WaveSpawner time between wave
					gameplay.waveSpawner.timeBetweenWaves = parameters.WaveDelayModifier_NewDelay;
					break;
				// GROUP sets every spawn's time in every wave to the new delay and leaves the time
				// between waves as it is.
				case MissionParameter.ModifierTargetEnum.GROUP://Copy current WaveStream and apply modifiers
					var groupStream = UnityEngine.Object.Instantiate(gameplay.waveSpawner.stream);
					groupStream.name = gameplay.waveSpawner.stream.name + "_modified";
					for (int j = 0; j < groupStream.waves.Length; j++) {
						for (int k = 0; k < groupStream.waves [j].spawns.Length; k++) {
							groupStream.waves [j].spawns [k].time = parameters.WaveDelayModifier_NewDelay;
						}
					}
					gameplay.waveSpawner.stream = groupStream;
					break;
				// ALL combines both: the spawner's time between waves and every spawn's time take
				// the new delay.
				case MissionParameter.ModifierTargetEnum.ALL:
					gameplay.waveSpawner.timeBetweenWaves = parameters.WaveDelayModifier_NewDelay;
					var allStream = UnityEngine.Object.Instantiate(gameplay.waveSpawner.stream);
					allStream.name = gameplay.waveSpawner.stream.name + "_modified";
					for (int j = 0; j < allStream.waves.Length; j++) {
						for (int k = 0; k < allStream.waves [j].spawns.Length; k++) {
							allStream.waves [j].spawns [k].time = parameters.WaveDelayModifier_NewDelay;
						}
					}
					gameplay.waveSpawner.stream = allStream;
					break;
				}
			}
		}
		#endregion
	}
}
