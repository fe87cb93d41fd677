using System;
using System.Collections;
using System.Collections.Generic;
using App;
using DG.Tweening;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// One map of levels, each with its button, joined by a path of dots. Setup shows every level's
	/// stars as last seen (pastStars) and locks the levels whose star requirement is above the stars
	/// won (stars); nextUnlockable is the first locked level, -1 when none is. The stars won since the
	/// last visit are then added one by one, onAddStar each, and saved as seen; onSetupComplete ends
	/// the setup. A level's stars are those of all its difficulties, three at most each.
	/// </summary>
	public class LevelSelectMap : MonoBehaviour
	{
		private const int STARS_PER_DIFFICULTY = 3;

		[Serializable]
		public class MapLevel
		{
			public Level level;
			public LevelSelectButton levelButton;
		}

		/// <summary>
		/// The vertical scroll of the map.
		/// </summary>
		[Serializable]
		public class MapScroll
		{
			public ScrollRect scrollRect;
			public float time = 0.6f;

			public void ScrollTo(RectTransform target)
			{
				To(scrollRect, target, time, Ease.InOutQuad);
			}

			/// <summary>
			/// Scrolls a vertical ScrollRect so that target comes to the middle of its view, as far
			/// as the content allows.
			/// </summary>
			public static Tweener To(ScrollRect scroll, RectTransform target, float time, Ease ease)
			{
				if (scroll == null || target == null)
					return null;

				RectTransform content = scroll.content;
				float view = (scroll.transform as RectTransform).rect.height;
				float scrollable = content.rect.height - view;
				if (scrollable <= 0)
					return null;

				float fromBottom = content.InverseTransformPoint(target.position).y - content.rect.yMin;
				float position = Mathf.Clamp01((fromBottom - view * 0.5f) / scrollable);

				return DOTween.To(() => scroll.verticalNormalizedPosition, x => scroll.verticalNormalizedPosition = x, position, time).SetEase(ease);
			}
		}

		public class LevelEvent : UnityEvent<Level> { }

		[Header("Levels")]
		public List<MapLevel> levels = new List<MapLevel>();
		public MapScroll mapScroll = new MapScroll();

		[Header("Path")]
		[Tooltip("Template of a path dot, cloned between each unlocked level and the one before")]
		public LevelPathItem pathItemPrefab;
		public int pathItemsPerLevel = 3;

		[Header("Stars")]
		[Tooltip("Seconds before each star won since the last visit is added")]
		public float starDelay = 0.3f;

		[ReadOnly]
		public bool setupDone;
		[ReadOnly]
		public int nextUnlockable = -1;

		[Inject(false)]
		private LevelManager levelManager;

		private List<LevelPathItem> pathItems = new List<LevelPathItem>();
		private Coroutine addingStars;

		[Header("Events")]
		public LevelEvent onLevelSelect = new LevelEvent();
		public UnityEvent onAddStar = new UnityEvent();
		public UnityEvent onSetupComplete = new UnityEvent();

		public void Setup()
		{
			Injector.Inject(this);
			if (addingStars != null)
				StopCoroutine(addingStars);
			setupDone = false;
			ClearPath();

			int presentStars = GetPresentStars();
			nextUnlockable = -1;

			for (int i = 0; i < levels.Count; i++)
			{
				MapLevel mapLevel = levels[i];
				bool locked = mapLevel.level.starsRequired > presentStars;

				if (locked && nextUnlockable < 0)
					nextUnlockable = i;

				mapLevel.levelButton.onSelect = OnButtonSelect;
				UpdateButton(i, locked);

				if (!locked && i > 0)
					AddPath(i, mapLevel.level.difficulties[0].state.neverSeenBefore);
			}

			addingStars = StartCoroutine(AddNewStars());
		}

		IEnumerator AddNewStars()
		{
			// The stars already seen are counted by the caller of Setup before any is added.
			yield return null;

			for (int i = 0; i < levels.Count; i++)
			{
				Level level = levels[i].level;
				bool locked = levels[i].levelButton.locked;

				foreach (DifficultyParameters difficulty in level.difficulties)
				{
					LevelDifficultyState state = difficulty.state;
					if (state.pastStars > state.stars)
						state.pastStars = state.stars;

					while (state.pastStars < state.stars)
					{
						yield return new WaitForSeconds(starDelay);

						state.pastStars++;
						UpdateButton(i, locked);
						onAddStar.Invoke();
					}
				}

				if (!locked)
					level.difficulties[0].state.neverSeenBefore = false;
			}

			levelManager.Save();

			addingStars = null;
			setupDone = true;
			onSetupComplete.Invoke();
		}

		void UpdateButton(int index, bool locked)
		{
			Level level = levels[index].level;
			levels[index].levelButton.Set(index, GetStars(level, true), level.difficulties.Count * STARS_PER_DIFFICULTY, locked);
		}

		void AddPath(int index, bool animated)
		{
			if (pathItemPrefab == null)
				return;

			pathItemPrefab.gameObject.SetActive(false);
			Vector3 from = levels[index - 1].levelButton.transform.position;
			Vector3 to = levels[index].levelButton.transform.position;

			for (int k = 1; k <= pathItemsPerLevel; k++)
			{
				float progress = (float)k / (pathItemsPerLevel + 1);

				var item = Instantiate(pathItemPrefab.gameObject).GetComponent<LevelPathItem>();
				item.transform.SetParent(pathItemPrefab.transform.parent, false);
				item.transform.position = Vector3.Lerp(from, to, progress);
				item.gameObject.SetActive(true);
				item.Init(index, progress, animated);
				pathItems.Add(item);
			}
		}

		void ClearPath()
		{
			foreach (LevelPathItem item in pathItems)
				Destroy(item.gameObject);

			pathItems.Clear();
		}

		void OnButtonSelect(LevelSelectButton button)
		{
			foreach (MapLevel mapLevel in levels)
			{
				if (mapLevel.levelButton == button)
					onLevelSelect.Invoke(mapLevel.level);
			}
		}

		public int GetTotalStars()
		{
			int stars = 0;

			foreach (MapLevel mapLevel in levels)
				stars += mapLevel.level.difficulties.Count * STARS_PER_DIFFICULTY;

			return stars;
		}

		public int GetPastStars()
		{
			int stars = 0;

			foreach (MapLevel mapLevel in levels)
				stars += GetStars(mapLevel.level, true);

			return stars;
		}

		public int GetPresentStars()
		{
			int stars = 0;

			foreach (MapLevel mapLevel in levels)
				stars += GetStars(mapLevel.level, false);

			return stars;
		}

		static int GetStars(Level level, bool past)
		{
			int stars = 0;

			foreach (DifficultyParameters difficulty in level.difficulties)
				stars += past ? difficulty.state.pastStars : difficulty.state.stars;

			return stars;
		}
	}
}
