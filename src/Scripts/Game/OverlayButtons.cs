/*
 * Handlers for the overlay's options and chat buttons.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Friends;
using Assets.Scripts.Popups;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class OverlayButtons : MonoBehaviour
    {
        public void OptionsClick()
        {
            // Options opens only when no popup is already open.
            if (SimpleSingleton<PopupController>.Instance.Count > 0) return;
            SimpleSingleton<PopupController>.Instance.ShowOptionsPopup();
        }

        public void ChatClick()
        {
            UnitySingleton<ChatController>.Instance.SocialButtonPress();
        }
    }
}
