/*
 * Maps one enemy type to the type that replaces it.
 */
using UnityEngine;

namespace App
{
	[System.Serializable]
	public class MissionParameter_ReplaceTypePair
	{

		public Enemy ReferenceType;

		public Enemy ReplaceByType;

		public MissionParameter_ReplaceTypePair(){}

	}
}
