/*
 * Handles the server's reply to a promo code. Init reads the rewards, a result code and the code's
 * signature. On result code 0, Perfom queues a text notice, plays reward animations, and adds
 * credits, scrap and boosters to the shared user state. It then shows the prizes popup and reports
 * the code to analytics. Any other code shows the incorrect-promocode popup instead, and both
 * branches take their text from a localized string chosen by the code.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.DataManagers;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.UserStateModification;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;
using UnityEngine;

namespace Assets.Scripts.Game.Data
{
    public class UsePromoCode : BaseResponse
    {
        private RewardCollection _rewardsCollection;
        private int _rc;
        private string _promocode;

        public UsePromoCode()
        {
        }

        public override IResponse Init(JSONObject json)
        {
            _rewardsCollection = new RewardCollection(json[TYPE_KEY_REWARDS]);
            // A missing result code falls back to 0, which Perfom treats as success.
            json.GetField(ref _rc, "rc", delegate { _rc = 0; });
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate { _type = null; });
            json.GetField(ref _promocode, "signature", delegate { _promocode = string.Empty; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new UsePromoCode();
        }

        /// <summary>
        /// The string key is built by appending the code, e.g. result code 3 looks up
        /// "promo_codes_rc3".
        /// </summary>
        public string GetPopupText()
        {
            return SimpleSingleton<Strings>.Instance.GetString("promo_codes_rc" + _rc);
        }

        public override void Perfom()
        {
            if (_rc == 0)
            {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.AddItem(
                    new TextModificationItem(GetPopupText()));
                _rewardsCollection.AddRewardsAnimations();

                var _userdata = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];

                // Each balance is read and then written back with the reward added, so rewards add
                // to the existing budget rather than replacing it.
                _userdata.SetMoneyBudget("credits",
                    _userdata.GetMoneyBudget("credits") + _rewardsCollection.GetCreditsReward());
                _userdata.SetMoneyBudget("scrap",
                    _userdata.GetMoneyBudget("scrap") + _rewardsCollection.GetScrapReward());
                _userdata.BoostersCount += _rewardsCollection.GetBoostersReward();

                GameObject popuppanel = SimpleSingleton<PopupController>.Instance.ShowPrizesPopup();
                // The returned popup object must carry a PrizesPopup component, whose overlay
                // canvas settings are applied right after it is shown.
                popuppanel.GetComponent<PrizesPopup>().SetOverlayCanvasSettings();

                ConcreteAnalyticsEvents.UsePromoCode(_promocode);
            }
            else
            {
                SimpleSingleton<PopupController>.Instance.ShowIncorrectPromocodePopup(GetPopupText());
            }
        }
    }
}
