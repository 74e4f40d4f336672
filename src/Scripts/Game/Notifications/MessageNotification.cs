/*
 * Chat-message entry in the notification center: it shows who sent messages and a live count taken
 * from its BaseNotification, and opens the chat with that friend when pressed.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;

using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Game.Notifications
{
    public class MessageNotification : NotificationItem
    {
        #region public fields

        public UserState Friend;

        /// <summary>
        /// When false, the counter shows only the number in brackets, e.g. "(3)"; when true, the
        /// localized "new_messages" caption comes first.
        /// </summary>
        [SerializeField]
        bool _showNewMessagesCaption = true;

        public Text CounterMessage;

        #endregion

        #region private fields

        /// <summary>
        /// Last count written to CounterMessage, so the text is rebuilt only when ChatMessageCount
        /// changes.
        /// </summary>
        int _count;

        #endregion
        #region public functions

        /// <summary>
        /// Инициализация класса.
        /// </summary>
        public void Init(UserState friend)
        {
            Friend = friend;
            Message.text = friend.Name + " " + LocalizationHelper.GetString("sent_you_a_message");

			// BaseNotification must be set before Init, since the count is read from it here.
			CounterMessage.text = (_showNewMessagesCaption ? LocalizationHelper.GetString("new_messages", CaseTranslator.Case.MakeFirstLetterUpper) + " " : string.Empty) + "(" + BaseNotification.ChatMessageCount + ")";
            _count = BaseNotification.ChatMessageCount;
        }

        /// <summary>
        /// Обновляет счётчик новых сообщений.
        /// </summary>
        public void Update()
        {
            if(_count != BaseNotification.ChatMessageCount)
            {
                CounterMessage.text = (_showNewMessagesCaption ? LocalizationHelper.GetString("new_messages", CaseTranslator.Case.MakeFirstLetterUpper) + " " : string.Empty) + "(" + BaseNotification.ChatMessageCount + ")";
                _count = BaseNotification.ChatMessageCount;
            }
        }

        /// <summary>
        /// Инициализирует окно чатов, Вызывается по нажатию в уведомлении
       /// </summary>
        public void ShowChat()
        {
            UnitySingleton<MainMenuManager>.Instance.CurrentChatUser = Friend;

            // Resets the shared count before the chat opens, so the messages count as seen.
            BaseNotification.ChatMessageCount = 0;

            UnitySingleton<ChatController>.Instance.ShowFriendsPopup();
            UnitySingleton<ChatController>.Instance.ShowChatPopup();
            // The notification center closes last, after the friends and chat popups are opened.
            SimpleSingleton<PopupController>.Instance.CloseNotificationCenterWindow();
        }
        #endregion
    }
}
