/*
 * Server push of new system notifications, parsed the same way as NotificationsList but applied
 * differently. Each one goes into NotificationCenterManager and, while the notification center
 * popup is closed, also shows as an instant system message. After all of them are added, an
 * existing news window reloads its news.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Popups;

namespace Assets.Scripts.Notifications
{
    public class UpdateNotificationsList : BaseResponse
    {
        private List<NotificationContent> _notifications = new List<NotificationContent>();

        public override IResponse CreateInstance()
        {
            return new UpdateNotificationsList();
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
            foreach (var notif in _notifications)
            {
                SimpleSingleton<NotificationCenterManager>.Instance.AddNotification(new Notification(Notification.NotificationTypes.SystemMessage, null, notif), true, true);
                // The check runs per notification, so an open notification center suppresses the
                // instant message for every item in the batch.
                if (!PopupController.Instance.HasPopup<NotificationCenterPopupController>())
                    SimpleSingleton<InstantNotificationMessageCenter>.Instance.AddNotification(notif.Description, InstantNotificationMessageCenter.InstantNotificationType.System);
            }

            // The reload happens once per reply, and only when a NewsWindow singleton already
            // exists.
            if (UnitySingleton<NewsWindow>.HasInstance())
                UnitySingleton<NewsWindow>.Instance.LoadNews();
        }
    }
}
