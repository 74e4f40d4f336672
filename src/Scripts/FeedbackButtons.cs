/*
 * Binds two buttons to popup commands through a supplied binder. It also shows or hides an arrows
 * object every frame, depending on whether a WelcomePopup instance exists.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Popups;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.ButtonCommands;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
	public class FeedbackButtons : MonoBehaviour
	{
		[SerializeField] private Button _sendFeedbackButton;
		[SerializeField] private Button _reportBugButton;
		[SerializeField] private GameObject _arrows;

		/// <summary>
		/// Binds a press on each button to its popup-opening command type through the binder.
		/// </summary>
		public void Init(IUserActionsBinder userActionsBinder)
		{
			userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_sendFeedbackButton),
				ButtonCommandTypes.OpenFeedbackPopup);
			userActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_reportBugButton),
				ButtonCommandTypes.OpenReportBugPopup);
		}

		public void Update()
		{
			// Polled every frame, so the arrows follow the welcome popup without any event wiring.
			_arrows.gameObject.SetActive(NoSingleton<WelcomePopup>.HasInstance());
		}
	}
}
