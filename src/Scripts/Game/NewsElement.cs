/*
 * One row in the news list. Init stores the notification, puts its description in the title and
 * forces a mesh update so the row can be sized at once. Update then caps the row height at 105 in
 * list mode or 300 when shown alone, disabling the ContentSizeFitter so it does not grow the row
 * back. OpenNews shows the popup, marks the item read and has NewsWindow reload. NewsWindow
 * positions and fades rows through the cached RectTransform and CanvasGroup.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.UIElements;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using Assets.Scripts.SceneControllers;
using DigitalRuby.SoundManagerNamespace;
using Holoville.HOTween;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	public class NewsElement : MonoBehaviour
	{
		public Notification Notification
		{
			get
			{
				return this._notification;
			}
		}

		public RectTransform RectTransform
		{
			get
			{
				return this._rectTransform;
			}
		}

		public CanvasGroup CanvasGroup
		{
			get
			{
				return this._canvasGroup;
			}
		}

		private void Awake()
		{
			this._rectTransform = base.GetComponent<RectTransform>();
			this._canvasGroup = base.GetComponent<CanvasGroup>();
		}

		private void Update()
		{
			// Once a row is capped the fitter stays disabled; NewsWindow.LoadNews re-enables it
			// before each Init so a new title can resize the row.
			if (!this.isSingle && base.GetComponent<RectTransform>().sizeDelta.y > 105f)
			{
				base.GetComponent<ContentSizeFitter>().enabled = false;
				base.GetComponent<RectTransform>().sizeDelta = new Vector2(base.GetComponent<RectTransform>().sizeDelta.x, 105f);
			}
			if (this.isSingle && base.GetComponent<RectTransform>().sizeDelta.y > 300f)
			{
				base.GetComponent<ContentSizeFitter>().enabled = false;
				base.GetComponent<RectTransform>().sizeDelta = new Vector2(base.GetComponent<RectTransform>().sizeDelta.x, 300f);
			}
		}

		public void OpenNews()
		{
			if (this.Notification.Content != null)
			{
				SimpleSingleton<PopupController>.Instance.ShowNotificationPopup(this.Notification.Content.Description, this.Notification.Content.Url);
				this.Notification.Content.MarkAsRead();
				if (UnitySingleton<NewsWindow>.HasInstance())
				{
					UnitySingleton<NewsWindow>.Instance.LoadNews();
				}
			}
		}

		public void Init(Notification notification, bool single = false)
		{
			this._notification = notification;
			// Content is read without a null check, so callers must pass notifications that have
			// content, as LoadNews does.
			this._title = this.Notification.Content.Description;
			this.isSingle = single;
			this.TitleText.text = this._title;
			this.TitleText.ForceMeshUpdate(false);
			// Calling Update directly applies the height cap in the same frame instead of the next
			// one.
			this.Update();
		}

		/// <summary>
		/// With the notification cleared, NewsWindow.Update hides this row until it is initialised
		/// again.
		/// </summary>
		public void Reset()
		{
			this._notification = null;
		}

		public TextMeshProUGUI TitleText;

		private Notification _notification;

		public GameObject Line;

		public bool isSingle;

		private string _title;

		private RectTransform _rectTransform;

		private CanvasGroup _canvasGroup;
	}
}
