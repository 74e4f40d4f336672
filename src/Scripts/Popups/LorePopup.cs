/*
 * Popup with three buttons whose presses are routed through UserActionsBinder. The wiki and
 * history buttons each close this popup and then ask PopupController to open the matching popup,
 * and the close button only closes it.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.Core.UiInfluenceBinder;
using Assets.Scripts.UI.SceneContollers.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
	public class LorePopup : PopupSceneRoot
	{
		[SerializeField]
		private Button _wikiButton;
		[SerializeField]
		private Button _historyButton;
		[SerializeField]
		private Button _closeButton;

		protected override void RegisterUiInfluences()
		{
			base.RegisterUiInfluences();
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_wikiButton), WikiButtonClicked);
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_historyButton), HistoryButtonClicked);
			UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_closeButton), Close);
		}

		private void HistoryButtonClicked()
		{
			// Closes first, so the history popup opens after this one has been closed.
			Close();
			SimpleSingleton<PopupController>.Instance.ShowHistoryPopup();
		}

		private void WikiButtonClicked()
		{
			Close();
			SimpleSingleton<PopupController>.Instance.ShowWikiPopup();
		}
	}
}
