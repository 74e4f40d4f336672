/*
 * A popup that shows a long message through LinksHandler, with a browser button that opens the
 * link given to SetLink in a web view. When the app loses focus, it restarts the event system and
 * sends an end-of-drag to its scroll view.
 */
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Utils.Links;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
	public class ShowFullMessagePopup: MonoBehaviour
	{
		[SerializeField]
		private LinksHandler _linksHandler;
		[SerializeField]
		private GameObject _browserButton;

		private string _link;

		public void Close()
		{
			DestroyImmediate(gameObject);
		}

		public void SetText(string text)
		{
			_linksHandler.SetText(text);
		}

		public void SetLink(string link)
		{
			// A null or empty link hides the button. The link is stored either way.
			_browserButton.SetActive(!string.IsNullOrEmpty(link));
			_link = link;
		} 

		public void OnApplicationFocus(bool status)
		{
			// Turning the EventSystem off and on resets its pointer state. The OnEndDrag message
			// then ends any drag that was in progress when focus was lost.
			if (!status)
			{
				var es = EventSystem.current.gameObject;
				es.SetActive(false);
				es.SetActive(true);

				var s = gameObject.GetComponentInChildren<ScrollRect>();
				s.SendMessage("OnEndDrag", new PointerEventData(EventSystem.current));
			}
		}

		public void OnBrowserButtonClicked()
		{
			WebViewController.ShowWebPage(_link, null, null);
		}
	}
}
