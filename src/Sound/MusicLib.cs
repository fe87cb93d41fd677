/*
 * Asset holding the title, gameplay and combat music clips.
 */
using UnityEngine;

namespace Sound
{
	public class MusicLib : ScriptableObject
	{
		public AudioClip title;
		public AudioClip gameplay;
		public AudioClip combat;
	}
}
