/*
 * Drives the notification badge from the manager's TotalNotificationsCount, polled every frame.
 */
using Assets.Scripts.Engine;

using UnityEngine;

using UnityEngine.UI;

namespace Assets.Scripts.Game.Notifications
{
    public class NotificationButton : MonoBehaviour
    {
        #region public fields

        public Text NotificationsCount;

        #endregion

        #region private fields

        /// <summary>
        /// Count last written to NotificationsCount; it starts at 0, so the text is first set when
        /// the total differs from 0.
        /// </summary>
        private int _notifCount;

        #endregion

        #region public fields

        public GameObject NotificationsCountNode;
        #endregion

        #region Mono Methods
        /// <summary>
        /// Прячем или показываем красный кружок с количеством не прочитанных уведомлений.
        /// Выводим в текстовый объект форматированную строку с количеством не прочитанных уведомлений.
        /// </summary>
        void Update()
        {
            // The badge node is hidden whenever the total is 0.
            NotificationsCountNode.SetActive(SimpleSingleton<NotificationCenterManager>.Instance.TotalNotificationsCount != 0);
            if (_notifCount != SimpleSingleton<NotificationCenterManager>.Instance.TotalNotificationsCount)
            {
                NotificationsCount.text = SimpleSingleton<NotificationCenterManager>.Instance.TotalNotificationsCount + string.Empty;
                _notifCount = SimpleSingleton<NotificationCenterManager>.Instance.TotalNotificationsCount;
            }
        }
        #endregion
    }
}
