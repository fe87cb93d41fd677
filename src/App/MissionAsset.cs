/*
 * Mission definition asset: MissionProperties stores the title, level, difficulty, player-level
 * range, gameplay parameters and reward. GetDifficultyParams derives the tuning the mission
 * actually plays with. It clones the level's difficulty entry, then adjusts lives, resources and
 * wave count from the mission parameters; the mission commands read the result.
 */
using UnityEngine;
using System;
using LorvaTor;

namespace App
{
	[Serializable]
	public class MissionAsset : ScriptableObject
	{
		[Serializable]
		public class MissionProperties
		{
			[SerializeField, HideInInspector]
			public bool ShowMissionInfos;
			[SerializeField]
			public int MissionId;
			[SerializeField]
			public string MissionTitle;
			[SerializeField]
			public string MissionBody;
			[SerializeField]
			public Sprite MissionIcon;
			[SerializeField]
			public Level MissionLevel;
			[SerializeField]
			public Level.Difficulty MissionDifficuty;
			[SerializeField]
			public int MissionMinPlayerLevel;
			[SerializeField]
			public int MissionMaxPlayerLevel;
			[SerializeField, HideInInspector]
			public bool ShowMissionParameters;
			[SerializeField]
			public MissionParameter Parameters;
			[SerializeField, HideInInspector]
			public bool ShowMissionReward;
			[SerializeField]
			public GameReward Reward;
		}

		[SerializeField]
		public MissionProperties Properties;

		/// <summary>
		/// Editor foldout flags for up to 50 waves; they are private and lack SerializeField, so
		/// Unity does not save them.
		/// </summary>
		private bool[] waveAddFoldouts = new bool[50];
		private bool[] waveAddSpawnsFoldouts = new bool[50];

		public MissionAsset ()
		{
			Properties = new MissionProperties ();
		}

		// -----------------
		// --    Public
		// -----------------
		#region Public
		// Methods ---
		public bool[] WaveAddFoldouts
		{
			get
			{ 
				return waveAddFoldouts; 
			}
			set
			{
				waveAddFoldouts = value; 
			}
		}
		public bool[] WaveAddSpawnFoldouts
		{
			get
			{
				return waveAddSpawnsFoldouts; 
			}
			set
			{ 
				waveAddSpawnsFoldouts = value; 
			}
		}

		public DifficultyParameters GetDifficultyParams ()
		{
			var difficultyParams = this.Properties.MissionLevel.difficulties [(int)this.Properties.MissionDifficuty];
			var missionParams = this.Properties.Parameters;
			// Cloned so the level asset's own values stay unchanged, though the clone still shares
			// the progress state.
			var newParams = difficultyParams.Clone ();

			if (missionParams.UseMissionLives) {
				newParams.life = Modify (newParams.life, missionParams.MissionLives, missionParams.LivesModifierType);
			}

			if (missionParams.UseMissionResources) {
				newParams.resources = Modify (newParams.resources, missionParams.MissionResources, missionParams.ResourcesModifierType);
			}

			// Extends the reported wave count by the extra stream's length; e.g. 10 waves plus a
			// 3-wave stream reports 13.
			if (missionParams.UseWaveAddStream) {
				newParams.SetWavesCount(newParams.WavesCount() + missionParams.WaveAdd_StreamToAdd.waves.Length);
			}

			return newParams;
		}

		public void ClearMissionInfos()
		{
			Properties.MissionId = 0;
			Properties.MissionTitle = string.Empty;
			Properties.MissionBody = string.Empty;
		}
		public void ClearMissionParameters()
		{
			Properties.Parameters.Reset ();
		}
		public void ClearMissionReward()
		{
			Properties.Reward = null;
		}
		#endregion

		/// <summary>
		/// ADD and SUBSTRACT offset the base value, and anything else replaces it; with base life
		/// 20 and mission value 5 they give 25, 15 and 5.
		/// </summary>
		static int Modify (int value, int missionValue, MissionParameter.ResourcesModifierTypeEnum type)
		{
			switch (type) {
			case MissionParameter.ResourcesModifierTypeEnum.ADD:
				return value + missionValue;
			case MissionParameter.ResourcesModifierTypeEnum.SUBSTRACT:
				return value - missionValue;
			default:
				return missionValue;
			}
		}
	}
}
