/*
 * Schedules local device notifications after a delay and cancels them when the app returns. Each
 * public method sets a fixed id plus localized title and body text, then passes them to
 * NotifyDevice. NotifyDevice turns the minutes and seconds into a TimeSpan and sends it to the
 * branch for the current platform. On Android a notification builder is configured and scheduled.
 * All pending notifications are cancelled at Awake and whenever the app resumes.
 */
using System;
using LorvaTor;
using LorvaTor.Injection;
using UnityEngine;

using Area730;
using Area730.Notifications;

namespace App
{
	public class Notification : MonoBehaviour
	{

		[Inject(false)]
		private Localization localization;

		public bool registerForRemoteNotifications = true;
		private string smallIcon = "ic_stat_rennelia";
		private string largeIcon = "ic_launcher";

		void Start()
		{
			// Dependencies are injected in Start, after Awake has already run.
			Injector.Inject(this);
		}

		private void Awake()
		{
			CancelAll();
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			// Resuming removes alerts scheduled at pause, such as MissionManager's mission alert,
			// so they do not fire during play.
			if (!pauseStatus) CancelAll();
		}

		private void NotifyDevice(int id, string title, string body, bool onlyOnce = false, int minutes = 0, int seconds = 0, int milliseconds = 0)
		{
			// TimeSpan normalizes its parts, so 0 minutes and 90 seconds becomes 1:30.
			TimeSpan delay = new TimeSpan(0, 0, minutes, seconds, milliseconds);

			// Platforms other than Android and iPhone schedule nothing.
			if (Application.platform == RuntimePlatform.Android)
			{
				AndroidFireNotification(id, title, body, delay, onlyOnce);
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				IosFireNotification(id, title, body, delay, onlyOnce);
			}
		}

		private void AndroidFireNotification(int id, string title, string body, TimeSpan delay, bool onlyOnce = false)
		{

			NotificationBuilder builder = new NotificationBuilder(id, title, body);
			builder.setAutoCancel(true);
			builder.setSmallIcon(smallIcon).setLargeIcon(largeIcon);
			builder.setDelay(delay).setAlertOnlyOnce(onlyOnce);

			AndroidNotifications.scheduleNotification(builder.build());

		}

		private void IosFireNotification(int id, string title, string body, TimeSpan delay, bool onlyOnce = false)
		{
		}

		public void playMore()
		{
			// Ids are fixed per kind: 1 here, 3 for missions, 4 for rewards, and 5 plus the slot
			// for packs.
			int id = 1;
			string title = "More play, more fun !";
			string body = "It's been 5 minutes you didn't play sour patch ! We miss you sooo muuuch !";

			NotifyDevice(id, title, body, true, 5);
		}

		public void newMissionAvailable(int timeSeconds)
		{
			int id = 3;
			string title = Localization.Localize("Notification/newMission_title");
			string body = Localization.Localize("Notification/newMission_description");

			NotifyDevice(id, title, body, true, 0, timeSeconds);
		}

		public void newRewardAvailable(int timeSeconds)
		{
			int id = 4;
			string title = Localization.Localize("Notification/newReward_title");
			string body = Localization.Localize("Notification/newReward_description");

			NotifyDevice(id, title, body, true, 0, timeSeconds);
		}

		public void packReady(int id, string packId, int timeSeconds)
		{
			id = id + 5;
			string title = Localization.Localize("Notification/packReady_title");
			// The pack name key is built from packId and placed into the localized description
			// format.
			string body = string.Format(Localization.Localize("Notification/packReady_description"),Localization.Localize("pack_"+packId+"_pack"));

			NotifyDevice(id, title, body, true, 0, timeSeconds);
		}

		public void doTest(string title,string body,int seconds = 0)
		{
			int id = 666;
			NotifyDevice(id, title, body, true, 0, seconds);
		}
		public void CancelAll()
		{

			if (Application.platform == RuntimePlatform.Android)
			{
				AndroidNotifications.cancelAll();
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
			}
		}

	}
}
