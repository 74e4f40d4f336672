/*
 * A notification record pairing a type with an optional user and optional content. Uid and Read
 * come from the content; with no content, Uid is null and Read is true. GetNotificationItem
 * creates the prefab for the type, links it back to this record and initialises it with the friend
 * or the content.
 */
using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Game.Notifications;
using Assets.Scripts.Localization;
using Assets.Scripts.Notifications;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class Notification
	{
		public Notification(Notification.NotificationTypes type, UserState user, NotificationContent content = null)
		{
			this.Type = type;
			this.Friend = user;
			this._content = content;
		}

		public string Uid
		{
			get
			{
				return (this.Content == null) ? null : this.Content.Uid;
			}
		}

		public bool Read
		{
			get
			{
				return (this.Content == null) || this.Content.Read;
			}
		}

		public NotificationContent Content
		{
			get
			{
				return this._content;
			}
		}

		public NotificationItem GetNotificationItem()
		{
			// FriendInvite and ChatMessage are initialised with Friend and SystemMessage with
			// Content; PurchaseMessage and any other value return null, so callers must handle a
			// null item.
			switch (this.Type)
			{
			case Notification.NotificationTypes.FriendInvite:
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(SimpleSingleton<ResourceLoader>.Instance.LoadDpiSensitive<GameObject>("NotificationFriendInvitePrefab"));
				gameObject.GetComponent<FriendRequestNotification>().BaseNotification = this;
				gameObject.GetComponent<FriendRequestNotification>().Init(this.Friend);
				return gameObject.GetComponent<FriendRequestNotification>();
			}
			case Notification.NotificationTypes.ChatMessage:
			{
				GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(SimpleSingleton<ResourceLoader>.Instance.LoadDpiSensitive<GameObject>("NotificationMessagePrefab"));
				gameObject2.GetComponent<MessageNotification>().BaseNotification = this;
				gameObject2.GetComponent<MessageNotification>().Init(this.Friend);
				return gameObject2.GetComponent<MessageNotification>();
			}
			case Notification.NotificationTypes.SystemMessage:
			{
				GameObject gameObject3 = UnityEngine.Object.Instantiate<GameObject>(SimpleSingleton<ResourceLoader>.Instance.LoadDpiSensitive<GameObject>("NotificationSystemPrefab"));
				gameObject3.GetComponent<NotificationItem>().BaseNotification = this;
				gameObject3.GetComponent<NotificationItem>().Init(this.Content);
				return gameObject3.GetComponent<NotificationItem>();
			}
			default:
				return null;
			}
		}

		public Notification.NotificationTypes Type;

		public UserState Friend;

		public int ChatMessageCount = 1;

		public bool IsNewNotification;

		private NotificationContent _content;

		public enum NotificationTypes
		{
			FriendInvite,
			ChatMessage,
			SystemMessage,
			PurchaseMessage
		}
	}
}
