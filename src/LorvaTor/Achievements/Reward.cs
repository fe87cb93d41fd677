/*
 * Reward asset an achievement refers to; RewardGroup derives from it.
 */
using UnityEngine;

namespace LorvaTor.Achievements
{
	public class Reward : ScriptableObject
	{
		[Tooltip("Amount given: currency or number of packs")]
		public float value = 1;
	}
}
