/*
 * Asset holding UI interaction sound clips: confirm, button click and error, plus drop, recycle
 * and upgrade sounds.
 */
using UnityEngine;

namespace Sound
{
	public class InteractionLib : ScriptableObject
	{
		public AudioClip confirmSound;
		public AudioClip buttonClickSound;
		public AudioClip buttonErrorSound;

		public AudioClip dropSound;
		public AudioClip recycleSound;
		public AudioClip upgradeSound;
		public AudioClip upgradeHQSound;
	}
}
