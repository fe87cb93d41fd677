/*
 * Each Level asset holds a list of DifficultyParameters indexed by the Difficulty enum value. Each
 * entry carries gameplay tuning plus a runtime LevelDifficultyState that supplies its stars. A
 * difficulty above easy opens only once the difficulty below it has 3 stars.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LorvaTor.Achievements;

namespace App
{
	[Serializable]
	public class DifficultyParameters
	{
		public int life = 20;
		public int resources = 100;
		public int maxTowerLevel = 10;
		public int earlyCallBonus = 20;
		public int timeBetweenWaves = 25;
		public PackTier packTier;

		public WaveStream waves;
		public Sprite previewImg;
		public string foundations = "TowersFoundations";

		[NonSerialized]
		public LevelDifficultyState state = new LevelDifficultyState ();
		/// <summary>
		/// -1 means no override; WavesCount then falls back to the wave stream's length.
		/// </summary>
		private int wavesCount = -1;

		public int stars
		{
			get { return state.stars; }
			set { state.stars = value; }
		}

		/// <summary>
		/// Returns the override when it is positive, otherwise the stream's wave count; e.g. a
		/// 10-wave stream after SetWavesCount(13) reports 13.
		/// </summary>
		public int WavesCount ()
		{
			if (wavesCount > 0)
			{
				return wavesCount;
			}
			return waves.waves.Length;
		}

		public void SetWavesCount (int count)
		{
			wavesCount = count;
		}

		public DifficultyParameters Clone ()
		{
			DifficultyParameters clone = new DifficultyParameters ();
			clone.SetWavesCount (this.wavesCount);
			clone.waves = this.waves;
			clone.previewImg = previewImg;
			clone.life = life;
			clone.resources = resources;
			clone.maxTowerLevel = maxTowerLevel;
			clone.earlyCallBonus = earlyCallBonus;
			clone.timeBetweenWaves = timeBetweenWaves;
			clone.packTier = packTier;
			// state is a reference, so the clone and its source share one progress record and star
			// changes show in both.
			clone.state = state;
			clone.foundations = foundations;

			return clone;
		}
	}

	public class Level : ScriptableObject
	{
		public enum Difficulty {
			easy = 0,
			normal = 1,
			hard = 2
		};

		public string id;
		public int starsRequired;
		public LevelAchievements achievements;
		public string scene;

		public List<DifficultyParameters> difficulties = new List<DifficultyParameters>();

		/// <summary>
		/// Indexes difficulties by the enum's numeric value, so entries must be ordered easy,
		/// normal, hard.
		/// </summary>
		public DifficultyParameters GetParameters (Difficulty difficulty)
		{
			return difficulties [(int)difficulty];
		}

		public bool isDifficultyUnlocked(Difficulty difficulty)
		{
			if (difficulty == Difficulty.easy) return true;
			// difficulty - 1 steps down one enum value: hard checks normal, and normal checks
			// easy.
			var previousDifficulty = GetParameters (difficulty - 1);
			return previousDifficulty.stars == 3;
		}
	}

	[Serializable]
	public class LevelAchievements
	{
		[Tooltip("When a player WINS the level for the first time.")]
		public Achievement winLevel;
		[Tooltip("When a player 3 stars at each difficulty. Each step is a difficulty.")]
		public AchievementSteps passAllDifficulty;
	}
}
