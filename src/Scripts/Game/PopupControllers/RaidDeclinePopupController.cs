/*
 * Confirmation popup for leaving a raid. Accept stops the raid through RaidManager, destroys this
 * popup and closes the options popup if one is open. Decline only destroys this popup.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Popups;
using Assets.Scripts.Raid;
using UnityEngine;

namespace Assets.Scripts.Game.PopupControllers
{
    public class RaidDeclinePopupController : MonoBehaviour
    {
        public void Accept()
        {
            SimpleSingleton<RaidManager>.Instance.StopRaid();  
            Close();
            //close options popup
            if (SimpleSingleton<PopupController>.Instance.HasPopup<OptionsPopupController>())
            {
                 SimpleSingleton<PopupController>.Instance.Get<OptionsPopupController>().CloseRequest();
            }
        }

        public void Decline()
        {
            Close();
        }

        private void Close()
        {
            DestroyImmediate(gameObject);
        }
    }
}
