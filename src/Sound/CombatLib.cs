/*
 * Asset holding combat sound clips, with arrays for projectile launch and hit sounds.
 */
using UnityEngine;

namespace Sound
{
	public class CombatLib : ScriptableObject
	{
		public AudioClip drop;
		public AudioClip recycle;
		public AudioClip upgrade;

		public AudioClip[] projectileLaunch;
		public AudioClip[] projectileHit;
	}
}
