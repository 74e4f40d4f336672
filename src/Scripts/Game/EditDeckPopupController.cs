/*
 * Popup asking whether to go and edit a deck. On the duel screen, Start replaces its message with
 * a duel-specific prompt. Confirm records the selected deck for editing if there is one, cancels
 * any pending duel, and loads the deck builder scene.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Localization;
using Assets.Scripts.UI.SceneContollers.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	public class EditDeckPopupController : MonoBehaviour
	{
		public GameObject ButtonConfirm;
		public Text Message;

		public void Start()
		{
			if(UnitySingleton<MainMenuManager>.Instance.IsDuelScreen)
			{
				// The attached SetStringToTextComponent is destroyed at once, before the duel text
				// is assigned on the next line.
				DestroyImmediate(Message.GetComponent<SetStringToTextComponent>());
				Message.text = LocalizationHelper.GetString("do_you_want_to_edit_duel");
			}
		}

		public void CancelClick()
		{
			DestroyImmediate(gameObject);
		}

		public void ConfirmClick()
		{
			// HasInstance is checked first. With no deck list or no selection, EditCurrentDeck
			// keeps whatever value it had.
			if (NoSingleton<DecksScroll>.HasInstance() && 
			    NoSingleton<DecksScroll>.Instance.SelectedDeckButton != null)
			{
				UnitySingleton<MainMenuManager>.Instance.EditCurrentDeck = NoSingleton<DecksScroll>.Instance.SelectedDeckButton.Deck;
			}

			if (UnitySingleton<MainMenuManager>.Instance.IsDuelScreen)
			{
				// Leaving for the deck builder abandons the duel, so the invited and waiting flags
				// are cleared along with the cancel.
				UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.CancelDuel();
				UnitySingleton<MainMenuManager>.Instance.IsInvitedForDuel = false;
				UnitySingleton<MainMenuManager>.Instance.IsWaitingForDuel = false;
			}
			
			UnitySingleton<SceneLoader>.Instance.GoToNextScene("DeckBuilderScene");
			
			DestroyImmediate(gameObject);
		}
	}
}
