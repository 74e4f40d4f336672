using Assets.Scripts.Engine;
using Assets.Scripts.Popups;
using UnityEngine;

namespace Assets.Scripts.UI.SceneContollers.Popups.AlertPopup
{
    /// <summary>
    /// Short notices for the player (e.g. a cancelled duel). They wait in PopupController's queue
    /// and are shown one by one as information popups, each once no other popup is open.
    /// </summary>
    public class UserNotificationController : SimpleSingleton<UserNotificationController>
    {
        public class UserNotification
        {
            public string Description { get; set; }
        }

        public void Enqueue(UserNotification notification)
        {
            SimpleSingleton<PopupController>.Instance.AddPopupToQueue(
                PopupsConsts.InformationPopupName,
                true,
                popup => ShowNotification(popup, notification),
                null,
                notification.Description);
        }

        private static void ShowNotification(GameObject popup, UserNotification notification)
        {
            // The queue hands over null when the popup prefab could not be loaded.
            if (popup == null)
            {
                return;
            }

            var informationPopup = popup.GetComponent<InformationPopup>();
            informationPopup.IsError = false;
            informationPopup.SetContentText(notification.Description);
        }
    }
}
