/*
 * Confirmation popup for deleting the deck selected in DecksScroll. Cancel only destroys the
 * popup. Confirm deletes the deck only when more than one exists, so the last deck is never
 * removed. It flags the removal and moves to the previous deck, sends the delete to the server,
 * removes the deck locally, then finishes navigation and clears the flag. The popup is destroyed
 * in every case.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.SceneContollers.Common;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class RemoveDeckPopup : MonoBehaviour
    {
        public void CancelClick()
        {
            DestroyImmediate(this.gameObject);
        }

        public void ConfirmClick()
        {
            // Uses the cached response stored in GlobalManager's requests under
            // "out.availablecollections".
            AvailableDecks availableDecks = (AvailableDecks)GlobalManager.Instance.Requests["out.availablecollections"];
            if (availableDecks.Count() > 1)
            {
                if (NoSingleton<DecksScroll>.HasInstance())
                {
                    NoSingleton<DecksScroll>.Instance.RemovingDeckInProgress = true;
                    NoSingleton<DecksScroll>.Instance.FindPreviousDeck();
                }

                // The server delete is sent before the local list is changed. Both calls use the
                // deck of the currently selected button.
                MainMenuManager.Instance.ConnectionHandler.DeleteDeck(NoSingleton<DecksScroll>.Instance.SelectedDeckButton.Deck);
                availableDecks.RemoveDeck(NoSingleton<DecksScroll>.Instance.SelectedDeckButton.Deck);

                if (NoSingleton<DecksScroll>.HasInstance())
                {
                    NoSingleton<DecksScroll>.Instance.GoToPreviousDeck();
                    NoSingleton<DecksScroll>.Instance.RemovingDeckInProgress = false;
                }
            }

            DestroyImmediate(this.gameObject);
        }
    }
}
