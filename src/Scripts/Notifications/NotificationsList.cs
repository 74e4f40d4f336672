/*
 * Server reply carrying a list of system notifications. Init turns each element of the
 * notifications array into a NotificationContent, and Perfom adds each one to
 * NotificationCenterManager as a SystemMessage. A missing or non-array field yields an empty list.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Notifications
{
    public class NotificationsList : BaseResponse
    {
        List<NotificationContent> _notifications = new List<NotificationContent>();

        public override IResponse CreateInstance()
        {
            return new NotificationsList();
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);

            var sysNotifs = json[TYPE_KEY_SYS_NOTIFICATIONS];
            if (sysNotifs != null && sysNotifs.IsArray)
            {
                for (var i = 0; i < sysNotifs.Count; i++)
                {
                    _notifications.Add(new NotificationContent(sysNotifs[i]));
                }
            }
            return this;
        }

        public override void Perfom()
        {
            // Passes true, false as the two flags, while UpdateNotificationsList passes true, true
            // for the same call.
            foreach (var notif in _notifications)
                SimpleSingleton<NotificationCenterManager>.Instance.AddNotification(new Notification(Notification.NotificationTypes.SystemMessage, null, notif), true, false);
        }
    }
}
