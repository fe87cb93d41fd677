/*
 * Holds a mission's optional rule overrides as serialized pairs. Each pair is a Use flag that
 * switches the rule on, plus the data that rule needs. The groups cover resources and lives with a
 * modifier mode, imposed or restricted towers and heroes, slot limits, prebuilt towers, enemy stat
 * modifiers and wave edits. Reset puts every flag back to off and every value back to a neutral
 * default. It builds new lists instead of clearing the old ones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App
{
	[System.Serializable]
	public class MissionParameter
	{

		public enum ResourcesModifierTypeEnum
		{
			/// <summary>
			/// Selects one of three ways that MissionResources or MissionLives is applied. Reset
			/// defaults both to ADD.
			/// </summary>
			ADD,SUBSTRACT,REPLACE
		}

		public enum ModifierTargetEnum
		{
			/// <summary>
			/// Scope for the wave delay change. Reset picks NONE.
			/// </summary>
			NONE,WAVE,GROUP,ALL
		}

		[SerializeField]
		public bool UseMissionResources;
		[SerializeField]
		public ResourcesModifierTypeEnum ResourcesModifierType;
		[SerializeField]
		public int MissionResources;

		[SerializeField]
		public bool UseMissionLives;
		[SerializeField]
		public ResourcesModifierTypeEnum LivesModifierType;
		[SerializeField]
		public int MissionLives;

		[SerializeField]
		public bool UseImposedTowers;
		[SerializeField]
		public List<TowerType> ImposedTowers;

		[SerializeField]
		public bool UseImposedHeroes;
		[SerializeField]
		public List<HeroType> ImposedHeroes;

		[SerializeField]
		public bool UseRestrictedTowers;
		[SerializeField]
		public List<TowerType> RestrictedTowers;

		[SerializeField]
		public bool UseRestrictedHeroes;
		[SerializeField]
		public List<HeroType> RestrictedHeroes;

		[SerializeField]
		public bool UseLimitedSlotsTowers;
		[SerializeField]
		public int LimitedSlotsTowers;

		[SerializeField]
		public bool UseLimitedSlotsHeroes;
		[SerializeField]
		public int LimitedSlotsHeroes;

		[SerializeField]
		public bool UsePrebuiltTowers;
		/// <summary>
		/// Stored as a single string. Reset sets it to null rather than empty, so readers must
		/// handle null.
		/// </summary>
		[SerializeField]
		public string PrebuiltTowers;

		[SerializeField]
		public bool UseHpModifier;
		[SerializeField]
		public StatModifier Enemy_HpModifier = new StatModifier(0,StatModifierMode.Value,StatModifierTarget.Modified);

		[SerializeField]
		public bool UseSpeedModifier;
		[SerializeField]
		public StatModifier Enemy_SpeedModifier = new StatModifier(0,StatModifierMode.Value,StatModifierTarget.Modified);

		[SerializeField]
		public bool UseDropModifier;
		[SerializeField]
		public StatModifier Enemy_DropModifier = new StatModifier(0,StatModifierMode.Value,StatModifierTarget.Modified);

		[SerializeField]
		public bool UseWaveAddStream;
		[SerializeField]
		public WaveStream WaveAdd_StreamToAdd;

		[SerializeField]
		public bool UseWaveAddSpawns;
		[SerializeField]
		public List<WaveSpawn> WaveAdd_SpawnsToAdd;

		[SerializeField]
		public bool UseWaveReplaceType;
		[SerializeField]
		public List<MissionParameter_ReplaceTypePair> WaveReplace_Pairs = new List<MissionParameter_ReplaceTypePair>();

		[SerializeField]
		public bool UseWaveDelayModifier;
		[SerializeField]
		public float WaveDelayModifier_NewDelay;
		/// <summary>
		/// Scope that WaveDelayModifier_NewDelay applies to.
		/// </summary>
		[SerializeField]
		public ModifierTargetEnum WaveDelayModifier_ModifierTarget;

		/// <summary>
		/// A property rather than a field, so Unity does not serialize it and it is not restored on
		/// load.
		/// </summary>
		public bool EditorShowParameter { get; set; }

		public void Reset()
		{
			UseMissionResources = false;
			ResourcesModifierType = ResourcesModifierTypeEnum.ADD;
			MissionResources = 0;

			UseMissionLives = false;
			LivesModifierType = ResourcesModifierTypeEnum.ADD;
			MissionLives = 0;

			UseImposedTowers = false;
			// New list instances are created, so any list handed out earlier keeps its old
			// contents.
			ImposedTowers = new List<TowerType>();

			UseImposedHeroes = false;
			ImposedHeroes = new List<HeroType>();

			UseRestrictedTowers = false;
			RestrictedTowers = new List<TowerType>();

			UseRestrictedHeroes = false;
			RestrictedHeroes = new List<HeroType>();

			UseLimitedSlotsTowers = false;
			LimitedSlotsTowers = 0;

			UseLimitedSlotsHeroes = false;
			LimitedSlotsHeroes = 0;

			UsePrebuiltTowers = false;
			PrebuiltTowers = null;

			UseHpModifier = false;
			Enemy_HpModifier = new StatModifier(0, StatModifierMode.Value, StatModifierTarget.Modified);

			UseSpeedModifier = false;
			Enemy_SpeedModifier = new StatModifier(0, StatModifierMode.Value, StatModifierTarget.Modified);

			UseDropModifier = false;
			Enemy_DropModifier = new StatModifier(0, StatModifierMode.Value, StatModifierTarget.Modified);

			UseWaveAddStream = false;
			WaveAdd_StreamToAdd = null;

			UseWaveAddSpawns = false;
			WaveAdd_SpawnsToAdd = new List<WaveSpawn>();

			UseWaveReplaceType = false;
			WaveReplace_Pairs = new List<MissionParameter_ReplaceTypePair>();

			UseWaveDelayModifier = false;
			WaveDelayModifier_NewDelay = 0;
			WaveDelayModifier_ModifierTarget = ModifierTargetEnum.NONE;
		}
		
	}
}
