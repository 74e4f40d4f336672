/*
 * Keeps a pool of NewsElement rows under Content and fills it with the notifications flagged as
 * news. LoadNews hides the window when there is no news, calls ManageNews to grow the pool and
 * reset every row, then initialises rows in list order. Each frame, Update restacks the rows from
 * their current heights and hides any row that passes the content height, has no notification or
 * zero height, or comes after the first when multiple news is disabled.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.UIElements;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	public class NewsWindow : UnitySingleton<NewsWindow>
	{
		public int NewsCount
		{
			get
			{
				// Counts notifications whose content exists and is flagged as news, recomputed on
				// every access.
				return SimpleSingleton<NotificationCenterManager>.Instance.NotificationList.FindAll((Notification f) => f.Content != null && f.Content.IsNews).Count;
			}
		}

		private void Start()
		{
			this._contentRectTransform = this.Content.GetComponent<RectTransform>();
			this.LoadNews();
		}

		private void Update()
		{
			float positionY = 0f;
			for (int i = 0; i < this._elements.Count; i++)
			{
				float y = this._elements[i].RectTransform.sizeDelta.y;
				// Each row's centre sits half its height plus 20 below the previous cursor, and
				// the cursor then moves the other half plus 10; with heights 100 and 60 the
				// centres land at -70 and -180.
				positionY -= y / 2f + 20f;
				this._elements[i].RectTransform.anchoredPosition = new Vector3(0f, positionY, 0f);
				positionY -= y / 2f + 10f;
				// The cursor now marks this row's bottom plus the 10 gap; once that passes the
				// content height the row is hidden.
				float distance = Mathf.Abs(positionY);
				float height = this._contentRectTransform.rect.height;
				if (distance > height || this._elements[i].Notification == null || (i > 0 && !this._allowMultipleNews) || !(0f < y))
				{
					this._elements[i].CanvasGroup.alpha = 0f;
					this._elements[i].CanvasGroup.interactable = false;
				}
				else
				{
					this._elements[i].CanvasGroup.alpha = 1f;
					this._elements[i].CanvasGroup.interactable = true;
				}
			}
		}

		public void LoadNews()
		{
			// With no news the whole window becomes transparent, but the rows are still managed
			// below.
			base.GetComponent<CanvasGroup>().alpha = (float)((this.NewsCount <= 0) ? 0 : 1);
			int elementIndex = 0;
			this.ManageNews();
			foreach (Notification notification in SimpleSingleton<NotificationCenterManager>.Instance.NotificationList)
			{
				if (notification.Content != null)
				{
					if (notification.Content.IsNews)
					{
						if (elementIndex < this._elements.Count)
						{
							this._elements[elementIndex].GetComponent<ContentSizeFitter>().enabled = true;
							// A row uses the taller single-row cap when multiple news is disabled
							// or exactly one news item exists.
							this._elements[elementIndex].Init(notification, !this._allowMultipleNews || this.NewsCount == 1);
							elementIndex++;
						}
					}
				}
			}
		}

		public void ManageNews()
		{
			int newsCount = this.NewsCount;
			float positionY = 0f;
			// The pool only grows: with 3 news items and 5 rows the loop does not run, and the 2
			// spare rows stay hidden because their notifications are cleared below.
			int missingCount = newsCount - this._elements.Count;
			for (int i = 0; i < missingCount; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(SimpleSingleton<ResourceLoader>.Instance.LoadDpiSensitive<GameObject>("NewsPrefab2"));
				gameObject.transform.parent = this.Content.transform;
				gameObject.transform.localScale = Vector3.one;
				this._elements.Add(gameObject.GetComponent<NewsElement>());
			}
			for (int j = 0; j < this._elements.Count; j++)
			{
				positionY -= this._elements[j].RectTransform.sizeDelta.y / 2f + 20f;
				this._elements[j].transform.localPosition = new Vector3(0f, positionY, 0f);
				positionY -= this._elements[j].RectTransform.sizeDelta.y / 2f + 10f;
				this._elements[j].Reset();
				this._elements[j].CanvasGroup.alpha = 0f;
				this._elements[j].CanvasGroup.interactable = false;
			}
		}

		public void OpenFirstNews()
		{
			// Only the first entry of the manager's News list is opened; after it is marked read,
			// the window reloads.
			List<Notification> news = SimpleSingleton<NotificationCenterManager>.Instance.News;
			if (news.Count > 0)
			{
				SimpleSingleton<PopupController>.Instance.ShowNotificationPopup(news[0].Content.Description, news[0].Content.Url);
				news[0].Content.MarkAsRead();
				if (UnitySingleton<NewsWindow>.HasInstance())
				{
					UnitySingleton<NewsWindow>.Instance.LoadNews();
				}
			}
		}

		public GameObject Content;

		public GameObject MissionsWindow;

		private RectTransform _contentRectTransform;

		[SerializeField]
		private bool _allowMultipleNews = true;

		private List<NewsElement> _elements = new List<NewsElement>();
	}
}
