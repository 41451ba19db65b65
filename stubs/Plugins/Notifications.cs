// Stand-in for the notifications plug-in: keeps and prints the scheduled notifications.
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ScheduledNotification
    {
        public int TriggerInSeconds, Id, BadgeNumber;
        public string Title, Text, Profile;
        public IDictionary<string, string> UserData;
    }

    public class Manager
    {
        private static Manager instance;
        static Manager() => UnityEngine.Engine.Resetting += () => instance = null;
        public static Manager Instance => instance ??= new Manager();

        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
        public int Badge { get; private set; }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false) => true;

        public void SetBadge(int badgeNumber) => Badge = badgeNumber;

        public void CancelAllNotifications() => Scheduled.Clear();

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id,
            IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            Scheduled.RemoveAll(n => n.Id == id);
            Scheduled.Add(new ScheduledNotification { TriggerInSeconds = triggerInSeconds, Title = title, Text = text, Id = id,
                UserData = userData, Profile = notificationProfile, BadgeNumber = badgeNumber });
            Debug.Log("Notification " + id + " in " + triggerInSeconds + " s: " + title + ": " + text);
        }
    }
}
