/*
 * Saved progress for one level difficulty: the current and previous star counts, plus
 * first-completion and unseen flags.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using LorvaTor;
using LorvaTor.Injection;
using LorvaTor.Achievements;

namespace App
{
	[Serializable]
	public class LevelDifficultyState
	{
		public int stars = 0;
		public int pastStars = 0;

		public bool firstCompleteLevel = false;
		public bool neverSeenBefore = true;
	}
}
