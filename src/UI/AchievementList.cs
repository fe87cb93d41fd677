using System.Collections.Generic;
using App;
using DG.Tweening;
using LorvaTor.Achievements;
using LorvaTor.Injection;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The list of the Achievements section: one AchievementListItem per achievement of the
	/// AchievementManager. Its collect button collects the reward through GameRewards.Collect, and
	/// currencies fly to the hub's counters. The items' notification changes (rewards to collect) are
	/// relayed through onNotificationAdd.
	/// </summary>
	public class AchievementList : MonoBehaviour
	{
		[Header("List")]
		[Tooltip("Template of an item, cloned once per achievement")]
		public AchievementListItem itemPrefab;
		public ScrollRect scroll;

		[Header("Events")]
		public AchievementListItem.NotificationEvent onNotificationAdd = new AchievementListItem.NotificationEvent();

		[Inject(false)]
		private AchievementManager achievementManager;
		[Inject(false)]
		private GameRewards gameRewards;
		[Inject(false)]
		private Wallet wallet;

		private List<AchievementListItem> items = new List<AchievementListItem>();
		private int lastCollectable = -1;

		void Start()
		{
			Injector.Inject(this);
			achievementManager.WhenLoaded(Build);
		}

		void OnDestroy()
		{
			if (achievementManager != null)
				achievementManager.onLoad.RemoveListener(Build);
		}

		void Build()
		{
			if (items.Count > 0)
				return;

			itemPrefab.gameObject.SetActive(false);

			foreach (Achievement achievement in achievementManager.achievements.achievements)
			{
				if (achievement == null)
					continue;

				var item = Instantiate(itemPrefab.gameObject).GetComponent<AchievementListItem>();
				item.transform.SetParent(itemPrefab.transform.parent, false);
				item.name = achievement.name;
				item.gameObject.SetActive(true);

				item.achievement = achievement;
				item.index = items.Count;
				item.onNotificationAdd.AddListener(onNotificationAdd.Invoke);
				item.onClick.AddListener(Collect);
				item.Init();
				items.Add(item);
			}
		}

		void Collect(AchievementListItem item)
		{
			if (item.reward == null)
				return;

			item.collectButton.interactable = false;

			MainResources resources = Hub.main != null ? Hub.main.resources : null;
			bool animate = resources != null && resources.resourceFxPrefab != null &&
				(item.output == Store.Resource.soft || item.output == Store.Resource.hard);

			// The counter waits for the flying currency instead of counting at once
			if (animate)
				resources.Lock(item.output, true);

			int amount = item.value;
			var reward = gameRewards.Collect(item.reward, item.achievement, item.rewardStep, item.iconHolder);

			if (reward == null)
			{
				if (animate)
					resources.Lock(item.output, false);
				item.collectButton.interactable = true;
				return;
			}

			if (animate)
				resources.Animate(item.output, amount, (int)wallet.Get(item.output), item.iconHolder.transform);

			item.RefreshContent(item.achievement);
		}

		/// <summary>
		/// Scrolls to the next item, after the last one scrolled to, whose reward can be collected.
		/// False when there is none.
		/// </summary>
		public bool ScrollToNextCollectable()
		{
			for (int i = 1; i <= items.Count; i++)
			{
				int index = (lastCollectable + i) % items.Count;
				AchievementListItem item = items[index];

				if (item.currentFooter != null && item.currentFooter == item.progressFooters.collect)
				{
					lastCollectable = index;
					LevelSelectMap.MapScroll.To(scroll, item.transform as RectTransform, 0.6f, Ease.InOutQuint);
					return true;
				}
			}

			return false;
		}
	}
}
