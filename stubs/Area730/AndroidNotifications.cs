// Stand-in for the Area730 Android notifications plugin (Area730.Notifications.AndroidNotifications):
// scheduled notifications are kept in a list that can be read; one with the same id replaces the older one.
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
    public static class AndroidNotifications
    {
        private static readonly List<Notification> _scheduled = new List<Notification>();

        public static IReadOnlyList<Notification> Scheduled
        {
            get { return _scheduled; }
        }

        public static void scheduleNotification(Notification notification)
        {
            Debug.Log("Notification " + notification.Id + " in " + notification.Delay + " ms: " + notification.Title);
            _scheduled.RemoveAll(n => n.Id == notification.Id);
            _scheduled.Add(notification);
        }

        public static void cancelNotification(int id)
        {
            Debug.Log("Notification " + id + " cancelled");
            _scheduled.RemoveAll(n => n.Id == id);
        }

        /// <summary>
        /// Dismisses the notifications shown in the status bar; there are none here, and the scheduled
        /// ones stay (the game schedules the day reminders just before it calls this).
        /// </summary>
        public static void clearAll()
        {
            Debug.Log("Shown notifications cleared");
        }
    }
}
