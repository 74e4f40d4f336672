using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Notifications;
using Assets.Scripts.Popups;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Holds every notification the client knows of and the unread badge count; popups and buttons
    /// read this shared list each frame.
    /// </summary>
    public class NotificationCenterManager : SimpleSingleton<NotificationCenterManager>
    {
        #region public fields

        public bool IsInitComplete;

        #endregion

        #region private fields

        private List<Notification> _notificationList = new List<Notification>();

        #endregion

        #region public properties

        //返回未读消息数
        public int TotalNotificationsCount
        {
            get
            {
                // Sums two separate counters: stored notifications not yet marked read, plus the
                // NotificationCount of new arrivals, so one item can count twice while both apply.
                return _notificationList.Count(n => !n.Read) + NotificationCount;
            }
        }

        public int NotificationCount { get; set; }

        //返回消息列表
        public List<Notification> NotificationList
        {
            get
            {
                return _notificationList;
            }
        }

        /// <summary>
        /// Builds a fresh filtered list on each read; removing from the result leaves the stored
        /// list unchanged.
        /// </summary>
        public List<Notification> News
        {
            get
            {
                return _notificationList.Where(n => n.Content != null && n.Content.IsNews).ToList();
            }
        }
        #endregion

        public NotificationCenterManager()
        {
            NotificationCount = 0;
        }

        /// <summary>
        /// A notification whose Uid matches an existing one replaces it in place and keeps its
        /// position, so atBegin only affects new entries. A null Uid never matches, so such
        /// notifications are always appended.
        /// </summary>
        public void AddNotification(Notification notification, bool isSilent = false, bool atBegin = false)
        {
            var replaced = false;
            for (var i = 0; i < NotificationList.Count; i++)
            {
                if (NotificationList[i].Uid != null && NotificationList[i].Uid == notification.Uid)
                {
                    NotificationList[i] = notification;
                    replaced = true;
                }
            }

            if (!replaced)
            {
                if (atBegin)
                {
                    // Rebuilds the list to put the new item at the front while keeping the
                    // relative order of the rest.
                    var array = NotificationList.ToArray();
                    NotificationList.Clear();

                    NotificationList.Add(notification);

                    for (var i = 0; i < array.Length; i++)
                        NotificationList.Add(array[i]);
                }
                else
                {
                    NotificationList.Add(notification);
                }
            }

            // Silent adds are stored but neither raise the badge count nor set the new flag, so
            // the popup does not move them to the top.
            if (!isSilent)
            {
                NotificationCount++;

                notification.IsNewNotification = true;
            }
        }

        public void RemoveNotification(Notification notification)
        {
            NotificationList.Remove(notification);
        }

        #region real time notifications

        public void UpdateFriendsRequestNotifications()
        {
            // Assumes the friends response is already cached under this key; the cast throws if
            // another request type is stored there.
            GetFriends response = (GetFriends) SimpleSingleton<GlobalManager>.Instance.Requests["out.getfriends"];

            foreach (UserState user in response.RequestsList)
                FriendInviteNotification(user);
            
            // Set after the pending requests have been turned into notifications.
            IsInitComplete = true;
        }
        
        public void FriendInviteNotification(UserState user)
        {
            // Skips users who already have a pending invite notification, so repeated request
            // lists do not duplicate entries.
            foreach (var notif in _notificationList)
                if (notif.Type == Notification.NotificationTypes.FriendInvite)
                    if (notif.Friend.Uid == user.Uid)  
                        return;
            
            var notification = new Notification(Notification.NotificationTypes.FriendInvite, user);
            AddNotification(notification);
        }

        public void RemoveFriendNotification(string uid)
        {
            foreach (var notif in _notificationList)
                if (notif.Type == Notification.NotificationTypes.FriendInvite) 
                    if (notif.Friend.Uid == uid)
                    {
                        // The break is required: continuing to enumerate after Remove would throw
                        // because the list changed.
                        _notificationList.Remove(notif);
                        // Lowers the badge count even when the invite was never counted as new, so
                        // the count can go below zero.
                        NotificationCount--;
                        break;
                    }
        }

        public void SystemNotification(string text)
        {
            var notification = new Notification(Notification.NotificationTypes.SystemMessage, null, new NotificationContent(text));
            AddNotification(notification);
            if(UnitySingleton<NewsWindow>.HasInstance())
            {
                UnitySingleton<NewsWindow>.Instance.LoadNews();
            }
        }

        public void RemoveAllSystemNotifications()
        {
            // Iterates backwards so RemoveAt does not shift entries that have not been checked
            // yet.
            for (var i = _notificationList.Count - 1; i >= 0; i--)
            {
                if(_notificationList[i].Type == Notification.NotificationTypes.SystemMessage)
                {
                    // Only entries still flagged new were counted, so only those lower the badge
                    // count.
                    if(_notificationList[i].IsNewNotification)
                        NotificationCount--;
                    _notificationList.RemoveAt(i);
                }
            }
        }

        public void ChatMessageNotification(UserState user)
        {
            // Keeps one chat notification per friend; a repeat message moves it to the front
            // instead of adding another.
            var notif = _notificationList.Find(n => n.Friend != null && n.Friend.Uid == user.Uid && n.Type == Notification.NotificationTypes.ChatMessage);
            
            if (notif != null)
            {
                _notificationList.Remove(notif);
                _notificationList.Insert(0, notif);

                // Counts the message as unread unless the chat with this very user is open.
                if (!SimpleSingleton<PopupController>.Instance.HasPopup<ChatController>() ||
                     UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid != user.Uid)
                {
                    if (!notif.IsNewNotification)
                    {
                        notif.IsNewNotification = true;
                        NotificationCount++;
                    }
                    // The message count grows on each unseen message, but the badge count only
                    // rises once while the item stays flagged new.
                    notif.ChatMessageCount++;
                }
            }
            else
            {
                notif = new Notification(Notification.NotificationTypes.ChatMessage, user);
                if (!SimpleSingleton<PopupController>.Instance.HasPopup<ChatController>() || UnitySingleton<MainMenuManager>.Instance.CurrentChatUser.Uid != user.Uid)
                {
                    AddNotification(notif);
                }
                else
                {
                    // The chat is already open with this user, so the entry is stored without
                    // raising the badge.
                    AddNotification(notif, true);
                }
            }
        }

        public void FriendRemoved(UserState userState)
        {
            foreach (var notif in _notificationList)
                if (notif.Type == Notification.NotificationTypes.ChatMessage)
                    if (notif.Friend.Uid == userState.Uid)
                    {
                        _notificationList.Remove(notif);
                        break;
                    }
        }
        #endregion
    }
}
