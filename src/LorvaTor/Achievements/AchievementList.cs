/*
 * An asset listing achievements; AchievementManager skips its null entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorvaTor.Achievements
{
	public class AchievementList : ScriptableObject
	{
		public List<Achievement> achievements = new List<Achievement>();
	}
}
