// Stand-in for the notifications plug-in: keeps and prints the scheduled notifications.
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    /// <summary>
    /// Manager only records scheduled notifications, replacing any with the same id, and prints
    /// them, while Initialize always returns true and SetBadge does nothing.
    /// </summary>
    public class ScheduledNotification
    {
        public int TriggerInSeconds, Id;
        public string Text;
    }

    public class Manager
    {
        private static Manager instance;
        static Manager() => UnityEngine.Engine.Resetting += () => instance = null;
        public static Manager Instance => instance ??= new Manager();

        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId) => true;

        public void SetBadge(int badgeNumber) { }

        public void CancelAllNotifications() => Scheduled.Clear();

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id,
            IDictionary<string, string> userData, string notificationProfile, int badgeNumber)
        {
            Scheduled.RemoveAll(n => n.Id == id);
            Scheduled.Add(new ScheduledNotification { TriggerInSeconds = triggerInSeconds, Text = text, Id = id });
            Debug.Log("Notification " + id + " in " + triggerInSeconds + " s: " + title + ": " + text);
        }
    }
}
