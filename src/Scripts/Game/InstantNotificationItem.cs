/*
 * Carries one queued notification: its text, extra display seconds and colours, with a yellow
 * background by default and red for System notifications. NotificationTime holds only the extra
 * seconds; the message view adds its own base time.
 */
using Assets.Scripts.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class InstantNotificationItem
    {
        public Color32 BackColor = new Color32(254, 223, 73, 255);
        public Color32 TextColor = new Color32(0, 0, 0, 255);

        public string Message;

        public float NotificationTime;

        public InstantNotificationItem(){}

        public void Init(string message, InstantNotificationMessageCenter.InstantNotificationType type, float additionalTime = 0)
        {
            Message = message;
            NotificationTime = additionalTime;

            if (type == InstantNotificationMessageCenter.InstantNotificationType.System)
            {
                BackColor = new Color32(255,0,0,255);
            }
        }
    }
}
