/*
 * Parses the reply to a search request and turns its result code into menu state: Init reads rc
 * and the signature, and Perfom either keeps the looking-for-game status on or switches it off and
 * shows a popup.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Localization;
using Assets.Scripts.Popups;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Reply to a ranked or casual search. rc 0 means the player is queued and waits for the
    /// "battle" push; any other rc ends the search with the same popups as the bot search.
    /// </summary>
    public class NormalSearchGameResponse : BaseResponse
    {
        private int _rc;
        private string _signature;

        public NormalSearchGameResponse()
        {
        }

        public int Rc
        {
            get { return _rc; }
        }

        public string Signature
        {
            get { return _signature; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A reply without "rc" counts as 0, so Perfom treats it as a successful queueing
            // rather than a failure.
            json.GetField(ref _rc, "rc", s => _rc = 0);
            json.GetField(ref _signature, TYPE_KEY_SIGNATURE, s => _signature = null);
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new NormalSearchGameResponse();
        }

        public override void Perfom()
        {
            if (_rc == 0)
            {
                // The search status stays on; the match itself arrives later through the battle
                // push.
                UnitySingleton<MainMenuManager>.Instance.SetLookingForGameStatus(true, false);
                return;
            }

            // The search status is switched off before either popup opens.
            UnitySingleton<MainMenuManager>.Instance.SetLookingForGameStatus(false, true, false);
            // Codes 4, 5 and 404 lead to the deck editing popup; any other nonzero code, rc 7 for
            // example, falls through to the generic error popup.
            if (_rc == 4 || _rc == 5 || _rc == 404)
            {
                SimpleSingleton<PopupController>.Instance.ShowEditDeckPopup();
            }
            else
            {
                InformationPopup popup = SimpleSingleton<PopupController>.Instance.ShowInformationPopup(SimpleSingleton<Strings>.Instance.GetString("search_failed_unknown")).GetComponent<InformationPopup>();
                popup.IsError = true;
            }
        }
    }
}
