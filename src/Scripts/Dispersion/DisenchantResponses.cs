/*
 * Server replies to crafting, bulk disenchanting and single disenchanting, each sharing the same
 * shape. Init reads rc, type, scrap and signature from JSON. Perfom either resyncs the card and
 * skill lists on failure or reports the signature's card ids to analytics on success. It then
 * overwrites the scrap budget with the server value and raises UserCollectionUpdated.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Dispersion
{
    /// <summary>
    /// Reply to a card-crafting request; on success each crafted id goes to SHCraftClient.
    /// </summary>
    public class CreateCardResponse : BaseResponse
    {
        private int    _rc;
        private int    _scrap;
        private string _signature;

        public override IResponse Init(JSONObject json)
        {
            // A missing rc becomes -1, which Perfom treats as a failure. A missing scrap becomes
            // -1, which Perfom skips.
            json.GetField(ref _rc, "rc", s => { _rc = -1; });
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            json.GetField(ref _scrap, "scrap", s => { _scrap = -1; });
            json.GetField(ref _signature, "signature", s => { _signature = null; });
            InProgress = false;
            return this;
        }

        /// <summary>
        /// Returns a fresh, empty reply of the same type; Init fills it from JSON.
        /// </summary>
        public override IResponse CreateInstance()
        {
            return new CreateCardResponse();
        }

        public override void Perfom()
        {
            // On any non-zero rc the client resyncs cards and skills from the server, since local
            // scrap and counts were changed before the reply. The signature entry is still removed
            // so it does not linger.
            if (_rc != 0)
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetMyCards();
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetMySkills();
                SimpleSingleton<DispersionEvents>.Instance.UnassignCardsListToSignature(_signature);
            }
            else
            {
                // The ids registered under this signature come back from the unassign call and are
                // reported one by one.
                foreach (var id in SimpleSingleton<DispersionEvents>.Instance.UnassignCardsListToSignature(_signature))
                    ConcreteAnalyticsEvents.SHCraftClient(id);
            }

            // Scrap is set to the server's absolute value, not added. A reply with scrap 0 or none
            // (-1) leaves the client's budget as it is.
            if (_scrap > 0)
            {
                var state = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                state.SetMoneyBudget("scrap", _scrap);
            }
            
            EventsManager.Notify(EventTypes.UserCollectionUpdated);
        }
    }

    /// <summary>
    /// Reply to the bulk disenchant of all surplus copies; it is handled like CreateCardResponse,
    /// but successful ids go to SHDisenchantClient.
    /// </summary>
    public class DisenchantAllCardsResponse : BaseResponse
    {
        private int _rc;
        private int _scrap;
        private string _signature;

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", s => { _rc = -1; });
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            json.GetField(ref _scrap, "scrap", s => { _scrap = -1; });
            json.GetField(ref _signature, "signature", s => { _signature = null; });
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new DisenchantAllCardsResponse();
        }

        public override void Perfom()
        {
            if (_rc != 0)
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetMyCards();
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetMySkills();
                SimpleSingleton<DispersionEvents>.Instance.UnassignCardsListToSignature(_signature);
            }
            else
            {
                foreach (var id in SimpleSingleton<DispersionEvents>.Instance.UnassignCardsListToSignature(_signature))
                    ConcreteAnalyticsEvents.SHDisenchantClient(id);
            }

            if (_scrap > 0)
            {
                var state = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                state.SetMoneyBudget("scrap", _scrap);
            }
            EventsManager.Notify(EventTypes.UserCollectionUpdated);
        }
    }

    /// <summary>
    /// Reply to disenchanting a single card, handled the same way as DisenchantAllCardsResponse.
    /// </summary>
    public class DisenchantCardResponse : BaseResponse
    {
        private int    _rc;
        private int    _scrap;
        private string _signature;

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", s => { _rc = -1; });
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            json.GetField(ref _scrap, "scrap", s => { _scrap = -1; });
            json.GetField(ref _signature, "signature", s => { _signature = null; });
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new DisenchantCardResponse();
        }

        public override void Perfom()
        {
            if (_rc != 0)
            {
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetMyCards();
                UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetMySkills();
                SimpleSingleton<DispersionEvents>.Instance.UnassignCardsListToSignature(_signature);
            }
            else
            {
                foreach (var id in SimpleSingleton<DispersionEvents>.Instance.UnassignCardsListToSignature(_signature))
                    ConcreteAnalyticsEvents.SHDisenchantClient(id);
            }

            if (_scrap > 0)
            {
                var state = (UserState) SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
                state.SetMoneyBudget("scrap", _scrap);
            }

            EventsManager.Notify(EventTypes.UserCollectionUpdated);
        }
    }
}
