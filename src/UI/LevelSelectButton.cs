using LorvaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The button of one level on the map: its number, its stars out of the most it can give, and a
	/// lock while the stars it requires are missing. A click raises onSelect, which the map sets.
	/// </summary>
	public class LevelSelectButton : MonoBehaviour
	{
		public Button button;
		public Text number;
		public Text stars;
		public GameObject lockIcon;

		[ReadOnly]
		public int levelIndex;
		[ReadOnly]
		public int starCount;
		[ReadOnly]
		public bool locked;

		public UnityAction<LevelSelectButton> onSelect;

		void Awake()
		{
			button.onClick.AddListener(OnClick);
		}

		void OnClick()
		{
			if (onSelect != null)
				onSelect(this);
		}

		public void Set(int levelIndex, int starCount, int maxStars, bool locked)
		{
			this.levelIndex = levelIndex;
			this.starCount = starCount;
			this.locked = locked;

			if (number != null)
				number.text = (levelIndex + 1).ToString();

			if (stars != null)
				stars.text = starCount + "/" + maxStars;

			if (lockIcon != null)
				lockIcon.SetActive(locked);
		}
	}
}
