/*
 * Keeps the notification center popup in step with the shared notification manager and lays out
 * its items. Each frame, Update zeroes the manager's counter. ManageNotifications then creates
 * items for notifications that have none, removes an item whose notification left the manager, and
 * moves items flagged as new to the front. Every change goes through ShowFilteredList, which hides
 * all items, collects those matching the current filter, puts unread ones first and hands them to
 * RefreshList for vertical layout. The filter toggles use the same path, and _currentFilter
 * carries the last choice between rebuilds.
 */
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Engine;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Popups;

using UnityEngine;

namespace Assets.Scripts.Game
{
    public class NotificationCenterPopupController : MonoBehaviour, IClosablePopup
    {
        #region public fields

        public GameObject ContentNode;

        public UnityEngine.UI.Toggle FilterAll;
        public UnityEngine.UI.Toggle FilterSocial;
        public UnityEngine.UI.Toggle FilterPurchase;
        public UnityEngine.UI.Toggle FilterSystem;

        #endregion

        #region private fields

        /// <summary>
        /// When true, each item keeps its own RectTransform height; otherwise heights come from the
        /// message text and are written back to the items.
        /// </summary>
        [SerializeField]
        private bool _useNotificationsRectTransformHeight;

        /// <summary>
        /// All items under ContentNode, one per manager notification; _filteredNotificationList is
        /// rebuilt from it on every ShowFilteredList call.
        /// </summary>
        private List<NotificationItem> _notificationPrefabList = new List<NotificationItem>();
        private List<NotificationItem> _filteredNotificationList = new List<NotificationItem>();

        private string _currentFilter = "all";

        #endregion

        #region public actions

        /// <summary>
        /// Each toggle handler acts only when its toggle is on, so a toggle switching off does not
        /// rebuild the list.
        /// </summary>
        public void ShowAllNotificationFilter()
        {
            if (FilterAll.isOn)
                ShowFilteredList("all");
        }

        public void ShowSocialNotificationFilter()
        {
            if (FilterSocial.isOn)
                ShowFilteredList("social");
        }

        public void ShowPurchaseNotificationFilter()
        {
            if (FilterPurchase.isOn)
                ShowFilteredList("purchase");
        }

        public void ShowSystemNotificationFilter()
        {
            if (FilterSystem.isOn)
                ShowFilteredList("system");
        }

        public void UpdateList()
        {
            ShowFilteredList(_currentFilter);
        }

        #endregion

        #region private functions

        private void ShowFilteredList(string filter)
        {
            _currentFilter = filter;

            // Hides every item and empties the filtered list, so only the items added below become
            // visible and none is listed twice.
            HideAllFilter();

            // The filter "all" matches every item, whatever its NotificationType.
            foreach (NotificationItem item in _notificationPrefabList)
                if (item.NotificationType == filter || _currentFilter == "all")
                    _filteredNotificationList.Add(item);

            // OrderBy is stable: items with no Content or with unread Content get key 0 and come
            // first, read ones follow, and each group keeps its previous order.
            _filteredNotificationList = _filteredNotificationList.OrderBy(n => n.Content == null || !n.Content.Read ? 0 : 1).ToList();

            RefreshList();
        }

        public void HideAllFilter()
        {
            foreach (NotificationItem item in _notificationPrefabList)
                item.gameObject.SetActive(false);

            _filteredNotificationList.Clear();
        }

        private void RefreshList()
        {
            float contentHeight = 0;

            foreach (NotificationItem item in _filteredNotificationList)
                item.gameObject.SetActive(true);

            for (int i = 0; i < _filteredNotificationList.Count; i++)
            {
                // Worked example without RectTransform heights: a preferredHeight of 40 gives
                // messageHeight 90. contentHeight goes from 0 to -65, and the item is anchored at
                // y -65, its centre, 20 below the previous bottom. contentHeight then goes to
                // -110, and the item's height becomes max(70, 90) = 90.
                float messageHeight = _useNotificationsRectTransformHeight
                    ? _filteredNotificationList[i].GetComponent<RectTransform>().sizeDelta.y
                    : _filteredNotificationList[i].Message.preferredHeight + 50;
                contentHeight -= messageHeight / 2 + 20;
                _filteredNotificationList[i].gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, contentHeight, 0);
                contentHeight -= messageHeight / 2;
                if (!_useNotificationsRectTransformHeight)
                    _filteredNotificationList[i].GetComponent<RectTransform>().sizeDelta = new Vector2(_filteredNotificationList[i].GetComponent<RectTransform>().sizeDelta.x, Mathf.Max(70, messageHeight));
            }

            // The content area is at least 780 high; with a single 90-high item, the total of 110
            // is raised to 780.
            ContentNode.GetComponent<RectTransform>().sizeDelta = new Vector2(ContentNode.GetComponent<RectTransform>().sizeDelta.x, Mathf.Max(Mathf.Abs(contentHeight), 780));
        }
        #endregion

        /// <summary>
        /// Удаляет сообение из уведомлений.
        /// </summary>
        public void RemoveNotification(NotificationItem notification)
        {
            // The item is dropped from both lists before DestroyImmediate so no list keeps a
            // destroyed object, and then the view is rebuilt.
            _filteredNotificationList.Remove(notification);
            _notificationPrefabList.Remove(notification);
            GameObject.DestroyImmediate(notification.gameObject);
            ShowFilteredList(_currentFilter);
        }

        #region Mono Methods

        private void Update()
        {
            // While the popup is open, the manager's counter is reset every frame.
            SimpleSingleton<NotificationCenterManager>.Instance.NotificationCount = 0;

            ManageNotifications();
        
            // Outside presses close the popup only when it is the topmost one.
            if(SimpleSingleton<PopupController>.Instance.GetLast() == this.gameObject)
                PopupUpdater.CheckPressOutOfBounds(Close);        
        }

        private void ManageNotifications()
        {
            var needUpdateWindow = false;
            foreach (Notification notification in SimpleSingleton<NotificationCenterManager>.Instance.NotificationList)
            {
                // Items are matched to notifications by reference through BaseNotification.
                if (_notificationPrefabList.Find(p => p.BaseNotification == notification) == null)
                {
                    needUpdateWindow = true;
                    var notif = notification.GetNotificationItem();
                    AddNotification(notif);
                }
            }

            // One rebuild covers all items added in this pass.
            if(needUpdateWindow)
            {
                ShowFilteredList(_currentFilter);
            }

            // At most one stale item is removed per frame; the break is needed because
            // RemoveNotification changes _notificationPrefabList while it is being enumerated.
            foreach (NotificationItem notificationItem in _notificationPrefabList)
            {
                if (SimpleSingleton<NotificationCenterManager>.Instance.NotificationList.Find(n => n == notificationItem.BaseNotification) == null)
                {
                    RemoveNotification(notificationItem);
                    break;
                }
            }

            for (int i = 0; i < _notificationPrefabList.Count; i++)
            {
                // A notification flagged as new is moved to the top of the list and its flag is
                // cleared, so it is moved only once.
                if (_notificationPrefabList[i].BaseNotification.IsNewNotification)
                {
                    var notif = _notificationPrefabList[i];
                    
                    _notificationPrefabList.Remove(notif);
                    _notificationPrefabList.Insert(0, notif);
                    notif.BaseNotification.IsNewNotification = false;
                    ShowFilteredList(_currentFilter);
                }
            }
        }

        public void AddNotification(NotificationItem notificationPrefab)
        {
            // Items are parented to ContentNode with their local layout kept (worldPositionStays
            // false); the next filter pass then hides those that do not match.
            notificationPrefab.gameObject.SetActive(true);
            notificationPrefab.transform.SetParent(ContentNode.transform, false);
            _notificationPrefabList.Add(notificationPrefab);
        }

        public void Close()
        {
            // Destroys the whole popup object at once; CloseRequest and the out-of-bounds press
            // both end here.
            DestroyImmediate(gameObject);
        }

        public void CloseRequest()
        {
            Close();
        }

        #endregion
    }
}
