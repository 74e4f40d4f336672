using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game.Notifications
{
    /// <summary>
    /// Notification item for an incoming friend request, with accept and decline actions.
    /// </summary>
    public class FriendRequestNotification : NotificationItem
    {
        #region public fields

        public UserState Friend;

        #endregion

        #region public functions

        public void Init(UserState friend)
        {
            Friend = friend;
            Message.text = friend.Name + " " + LocalizationHelper.GetString("wants_to_add_you");
        }

        /// <summary>
        /// Вызывается при нажатии на кнопку "Принять" в уведомлении в центре уведомлений.
        /// </summary>
        public void AcceptFriend()
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.AcceptFriend(Friend.Uid);
            // Dropping it from the manager lets the popup remove the matching item on its next
            // update.
            SimpleSingleton<NotificationCenterManager>.Instance.RemoveNotification(BaseNotification);
        }

        /// <summary>
        /// Вызывается при нажатии на кнопку "Отказаться" в уведомлении в центре уведомлений.
        /// </summary>
        public void DeclineFriend()
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.DeclineFriend(Friend.Uid);
            SimpleSingleton<NotificationCenterManager>.Instance.RemoveNotification(BaseNotification);
        }

        #endregion
    }
}
