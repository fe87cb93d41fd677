// Stand-in for the Area730 Android notifications plug-in (the phone is not on this machine): it prints and
// keeps each notification scheduled, and prints each cancellation.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace Area730.Notifications
{
    public class Notification
    {
        public int id;
        public string title, body, smallIcon, largeIcon;
        public TimeSpan delay;
        public bool autoCancel, alertOnlyOnce;

        public override string ToString() =>
            "#" + id + " '" + title + "' in " + delay + ": " + body;
    }

    public class NotificationBuilder
    {
        readonly Notification notification;

        public NotificationBuilder(int id, string title, string body) =>
            notification = new Notification { id = id, title = title, body = body };

        public NotificationBuilder setAutoCancel(bool autoCancel) { notification.autoCancel = autoCancel; return this; }
        public NotificationBuilder setSmallIcon(string icon) { notification.smallIcon = icon; return this; }
        public NotificationBuilder setLargeIcon(string icon) { notification.largeIcon = icon; return this; }
        public NotificationBuilder setDelay(TimeSpan delay) { notification.delay = delay; return this; }
        public NotificationBuilder setAlertOnlyOnce(bool onlyOnce) { notification.alertOnlyOnce = onlyOnce; return this; }

        public Notification build() => notification;
    }

    public static class AndroidNotifications
    {
        static readonly List<Notification> pending = new List<Notification>();

        static AndroidNotifications() => Runtime.onReset += pending.Clear;

        /// <summary>The notifications scheduled since the last cancelAll.</summary>
        public static IReadOnlyList<Notification> scheduled => pending;

        /// <summary>
        /// Nothing is ever posted or shown here once the delay passes, whereas the plug-in hands
        /// the notification to Android to display after its delay.
        /// </summary>
        public static void scheduleNotification(Notification notification)
        {
            pending.Add(notification);
            Debug.Log("Notification scheduled: " + notification);
        }

        public static void cancelAll()
        {
            Debug.Log("Notifications cancelled: " + pending.Count);
            pending.Clear();
        }
    }
}
