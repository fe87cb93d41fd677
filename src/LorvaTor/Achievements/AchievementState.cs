/*
 * Holds the fields kept in the save; Copy overwrites them from another state.
 */
using System;

namespace LorvaTor.Achievements
{
	/// <summary>
	/// The saved part of an achievement.
	/// </summary>
	[Serializable]
	public class AchievementState
	{
		public float progress;
		public bool active = true;
		public bool collected;
		public string collectedReward;

		/// <summary>
		/// Writes into this object, so anyone holding it sees the new values.
		/// </summary>
		public void Copy(AchievementState other)
		{
			progress = other.progress;
			active = other.active;
			collected = other.collected;
			collectedReward = other.collectedReward;
		}
	}
}
