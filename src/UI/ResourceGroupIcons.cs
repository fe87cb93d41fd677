/*
 * Shows one of several icon groups chosen by amount. Each resource has ascending thresholds, and
 * Set activates the first group whose threshold is at least the amount. It then puts a sprite on
 * all of that group's Images and hides the rest. UpdateImage later swaps the sprite on the group
 * Set chose.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class ResourceGroupIcons : MonoBehaviour
	{
		[Header("Layout")]
		public RectTransform[] group = new RectTransform[4];

		[Header("Soft Currency")]
		public float[] softLevels = new float[4];
		public Sprite[] softSprites = new Sprite[4];
		
		[Header("Hard Currency")]
		public float[] hardLevels = new float[4];
		public Sprite[] hardSprites = new Sprite[4];
		
		[Header("Packs")]
		public float[] packLevels = new float[4];
		public Sprite[] packSprites = new Sprite[4];

		int groupIndex = -1;

		protected void Awake()
		{
			for (int i = 0; i < group.Length; i++)
			{
				group[i].gameObject.SetActive(false);
			}
		}

		public RectTransform Set(App.Store.Resource resource, int amount, Sprite sprite = null)
		{
			groupIndex = GetGroupIndex(amount, resource);
			if (groupIndex < 0)
			{
				return null;
			}
			
			group[groupIndex].gameObject.SetActive(true);

			if (sprite == null)
			{
				switch (resource)
				{
					// Resources without sprites of their own use the soft sprites.
					default:
					case App.Store.Resource.soft:
						sprite = softSprites[groupIndex];
						break;
					case App.Store.Resource.hard:
						sprite = hardSprites[groupIndex];
						break;
					case App.Store.Resource.pack:
						sprite = packSprites[groupIndex];
						break;
				}
			}

			// The group is activated before this lookup because GetComponentsInChildren skips
			// inactive objects by default.
			var images = group[groupIndex].GetComponentsInChildren<Image>();

			foreach (var image in images)
			{
				image.sprite = sprite;
			}

			for (int i = 0; i < group.Length; i++)
			{
				if (i != groupIndex)
				{
					group[i].gameObject.SetActive(false);
				}
			}

			return group[groupIndex];
		}

		private int GetGroupIndex(int amount, App.Store.Resource resource)
		{
			// Packs return -1 here, so Set returns null for them and leaves every group as it was.
			if (resource == App.Store.Resource.pack)
			{
				return -1;
			}

			int len = group.Length;
			float[] list = null;
			
			switch (resource)
			{
				case App.Store.Resource.soft:
					list = softLevels;
					break;
				case App.Store.Resource.hard:
					list = hardLevels;
					break;
				case App.Store.Resource.pack:
					list = packLevels;
					break;
			}

			// Example: softLevels {100, 500, 1000, 5000} with amount 700 gives index 2. An amount
			// above every threshold falls through to 0. If the level list is shorter than group,
			// the last level's index is returned once i reaches its length.
			for (int i = 0; i < len; i++)
			{
				if (i >= list.Length)
				{
					return list.Length - 1;
				}

				if (amount <= list[i])
				{
					return i;
				}
			}

			return 0;
		}

		public void UpdateImage(Sprite sprite)
		{
			// Nothing is updated until a Set call has picked a group.
			if (groupIndex < 0)
			{
				return;
			}

			var images = group[groupIndex].GetComponentsInChildren<Image>();

			foreach (var image in images)
			{
				image.sprite = sprite;
			}
		}
	}	
}
