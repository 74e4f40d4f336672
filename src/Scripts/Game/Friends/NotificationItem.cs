/*
 * Shows one news notification as a list row. Init stores the content, fits its description into
 * the Text and sets the read styling, and Unity's per-frame Update keeps that styling in step with
 * Content.Read. A click opens a popup with the description and URL, marks the item read and
 * reloads the NewsWindow if one exists.
 */
using Assets.Scripts.Notifications;
using Assets.Scripts.Engine;
using Assets.Scripts.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Friends
{
	public class NotificationItem : MonoBehaviour
	{
		public Notification BaseNotification;

		public string NotificationType;

		public Text Message;

		public GameObject Line;

		public GameObject IsRead;

		public CanvasGroup Group;

		private NotificationContent _content;

		public NotificationContent Content
		{
			get
			{
				return _content;
			}
			set
			{
				_content = value;
			}
		}

		/// <summary>
		/// Binary search for the longest prefix that fits maxWidth, measured by setting
		/// Message.text and reading preferredWidth. For a 10-character text it tries 5, then 7 or
		/// 2, and so on until min and max are adjacent; it then keeps max if that fits, else min.
		/// </summary>
		private void UpdateText(string text, int minPos, int maxPos, float maxWidth)
		{
			if (Mathf.Abs(minPos - maxPos) <= 1)
			{
				Message.text = text.Substring(0, maxPos);
				if (Message.preferredWidth > maxWidth)
				{
					Message.text = text.Substring(0, minPos);
				}
			}
			else
			{
				string text2 = (Message.text = text.Substring(0, (minPos + maxPos) / 2));
				if (Message.preferredWidth < maxWidth)
				{
					UpdateText(text, (minPos + maxPos) / 2, maxPos, maxWidth);
				}
				else
				{
					UpdateText(text, minPos, (minPos + maxPos) / 2, maxWidth);
				}
			}
		}

		/// <summary>
		/// Only the first line is fitted, and the ellipsis marks text dropped either by the newline
		/// cut or by the width limit.
		/// </summary>
		private void UpdateDescription(string description)
		{
			string text = description;
			if (text.Contains("\n"))
			{
				text = text.Substring(0, text.IndexOf('\n'));
			}
			UpdateText(text, 0, text.Length, 890f);
			if (Message.text.Length < description.Length)
			{
				Text message = Message;
				message.text += "...";
			}
		}

		public void Init(NotificationContent content)
		{
			Content = content;
			UpdateDescription(Content.Description);
			Update();
		}

		public void Update()
		{
			if (IsRead != null && Content != null)
			{
				IsRead.gameObject.SetActive(!Content.Read);
			}
			if (Content != null && Group != null)
			{
				// Read items are dimmed to 60% opacity.
				Group.alpha = (Content.Read ? 0.6f : 1f);
			}
		}

		public void OnClick()
		{
			if (Content != null)
			{
				SimpleSingleton<PopupController>.Instance.ShowNotificationPopup(Content.Description, Content.Url);
				Content.MarkAsRead();
				if (UnitySingleton<NewsWindow>.HasInstance())
				{
					UnitySingleton<NewsWindow>.Instance.LoadNews();
				}
			}
		}
	}
}
