/*
 * Maps a store resource to the sprite shown for it; any resource without a case here (soft and
 * pack included), or whose matching sprite field is empty, gets the soft sprite.
 */
using UnityEngine;

namespace App
{
	[System.Serializable]
	public class ResourceIcons : ScriptableObject
	{
		public Sprite soft;
		public Sprite hard;
		public Sprite game;
		public Sprite lives;
		public Sprite money;

		public Sprite GetIcon(Store.Resource resource)
		{
			Sprite icon = soft;

			switch (resource)
			{
				case Store.Resource.hard:

					if (hard != null)
					{
						icon = hard;
					}

				break;

				case Store.Resource.game:

					if (game != null)
					{
						icon = game;
					}

				break;

				case Store.Resource.lives:

					if (lives != null)
					{
						icon = lives;
					}

				break;

				case Store.Resource.money:

					if (money != null)
					{
						icon = money;
					}

				break;
			}

			return icon;
		}
	}
}
