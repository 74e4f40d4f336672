/*
 * Popup for an incoming duel invitation that lets the player accept, decline or block the sender.
 * Start reads the stored "calltobattle" request and passes its opponent to Init, which keeps it
 * and writes the message text. Accept, Decline and Block all act on that stored opponent. Accept
 * sets the main menu's duel flags and moves to mode selection. Decline tells the server and
 * destroys the popup, and Block does the same plus a ban once the player confirms.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	public class DuelInvitePopupController : MonoBehaviour 
	{
		public Text Message;

		private UserState _friendUserState;


		private void Start () 
		{
			var request = (MatchInvitation)SimpleSingleton<GlobalManager>.Instance.Requests["calltobattle"];

			Init(request.OpponentUserState);
		}

		public void Accept () 
		{
			UnitySingleton<MainMenuManager>.Instance.IsDuelScreen = true;
			UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel = true;
			UnitySingleton<MainMenuManager>.Instance.IsWaitingForDuel = false;
			// The opponent is handed to the main menu manager, which outlives this popup that is
			// destroyed below.
			UnitySingleton<MainMenuManager>.Instance.CurrentDuelOpponent = _friendUserState;
			UnitySingleton<SceneLoader>.Instance.GoToNextScene ("ModeSelectionScene");

			Close ();
		}

		public void Block () 
		{
			var areUSureGo = SimpleSingleton<PopupController>.Instance.ShowAreYouSurePopup ();
			var areUSurePopup = areUSureGo.GetComponent<AreYouSurePopup> ();

			areUSurePopup.CaptionString = LocalizationHelper.GetString("warning", Engine.CaseTranslator.Case.MakeFirstLetterUpper);
			areUSurePopup.ContentString = LocalizationHelper.GetString("are_you_sure_block");
			// Runs only when the player confirms. Decline destroys this popup first, and the ban
			// call then still reads the field captured from this instance.
			areUSurePopup.YesClick = (thisPopup) => 
			{
				Decline ();

				UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.AddToBanList (_friendUserState.Uid);
			};
		}

		public void Decline()
		{
			UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.DeclineDuel(_friendUserState.Uid);
			
			Close();
		}

		public void Init(UserState friend)
		{
			_friendUserState = friend;

			// The name is wrapped in rich-text bold tags, so it renders bold only if rich text is
			// enabled on Message.
			Message.text = "<b>" + _friendUserState.Name + "</b> " + LocalizationHelper.GetString("duel_request_text");
		}


		private void Close()
		{
			DestroyImmediate (gameObject);
		}
	}
}
