/*
 * Spends one raid key when the popup appears and shows the remaining count. On OK or a close
 * request it starts a raid. Awake lowers RaidKeysCount on the shared "userstate" request object,
 * so each time this popup is instantiated one key is used up.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;
using Assets.Scripts.Raid;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    public class TicketRaidPopup : MonoBehaviour, IClosablePopup
    {
        [SerializeField]
        private Text _ticketsCount;

        [SerializeField]
        private Text _ticketsLeftCount;

        private void Awake()
        {
            var userState = (UserState)GlobalManager.Instance.Requests["userstate"];

            userState.RaidKeysCount -= 1;

            _ticketsCount.text = "x" + userState.RaidKeysCount;
            _ticketsLeftCount.text = string.Format(Strings.Instance.GetString("raid_pass_text"), userState.RaidKeysCount);
        }

        private void Close()
        {
            var store = (StoreContent)GlobalManager.Instance.Requests["out.getstore"];

            // Takes the first raid_keys product charged in credits and starts a raid with its name
            // passed as both arguments. If no product matches, nothing starts.
            foreach (var storeProduct in store.GetProductsWithType("raid_keys"))
            {
                if (storeProduct.ChargeType == "credits")
                {
                    RaidManager.Instance.StartRaid(storeProduct.Name, storeProduct.Name);
                    break;
                }
            }
        }

        public void CloseRequest()
        {
            Close();
        }

        public void OnOkClicked()
        {
            Close();
        }
    }
}
