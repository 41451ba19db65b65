/*
 * On start, sets up the notification manager, clears the badge, cancels pending notifications and
 * schedules one notification whose text depends on tutorial progress and player level.
 */
using UnityEngine;
using System.Collections.Generic;
using Telsafen.Kepler.Client.Storage;

namespace UTNotifications
{
    public class NotificationController : MonoBehaviour
    {
        protected const int LocalNotificationId        = 1;
        protected const int ScheduledNotificationId    = 2;
        protected const int RepeatingNotificationId    = 3;
        protected const int PushNotificationId         = 4;


        void Start()
        {
            Initialize();
            // Runs after Initialize so the manager is set up before anything is cancelled or
            // scheduled.
            CreateScheduledNotifications();
        }


        protected void Initialize()
        {
            Manager manager = Manager.Instance;

            var result = manager.Initialize(true, 0, false);
            Debug.Log("UTNotifications Initialize: " + result);

            manager.SetBadge(0);
        }

        protected void CreateScheduledNotifications()
        {
            // Cancelling first makes each launch replace the earlier schedule instead of adding to
            // it.
            Manager.Instance.CancelAllNotifications();

            Dictionary<string, string> attachements = new Dictionary<string, string>();
            attachements.Add("image_url", "images.example/bg.png");

            // This is checked before any level test, so a player who has not played the tutorial
            // gets the first message whatever their level.
            if(!GameplayStorage.HasPlayedTutorial)
            {
                Manager.Instance.ScheduleNotification(82800, "Towar.io", Localization.Get("demo-notification-1"), 3, attachements, "demo_notification_profile", 1);
                return;
            }

            // The branches differ only in the localized text key, and the first match returns. For
            // example, level 2 gets demo-notification-3.
            if(GameplayStorage.PlayerLevel == 1)
            {
                Manager.Instance.ScheduleNotification(82800, "Towar.io", Localization.Get("demo-notification-2"), 3, attachements, "demo_notification_profile", 1);
                return;
            }

            if(GameplayStorage.PlayerLevel == 2 || GameplayStorage.PlayerLevel == 3)
            {
                Manager.Instance.ScheduleNotification(82800, "Towar.io", Localization.Get("demo-notification-3"), 3, attachements, "demo_notification_profile", 1);
                return;
            } 

            // A level of 0 or below after the tutorial matches no branch, so nothing is scheduled.
            if(GameplayStorage.PlayerLevel > 3)
            {
                Manager.Instance.ScheduleNotification(82800, "Towar.io", Localization.Get("demo-notification-4"), 3, attachements, "demo_notification_profile", 1);
                return;
            } 
        }
    }
}
